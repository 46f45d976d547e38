/*
 * Adds a Socket extension that reports whether the peer still holds the connection.
 */
namespace com.dalrodor.comm.util
{
    using System;
    using System.Net.Sockets;
    

    public static class ExtensionMethods
    {
        public static bool IsConnected(this Socket objSocket)
        {
            try
            {
                // A socket that is readable with zero bytes available means the peer closed. The
                // poll waits 1 microsecond, and any exception counts as disconnected.
                return !(objSocket.Poll(1, SelectMode.SelectRead) && objSocket.Available == 0);
            }
            catch (Exception) { return false; }
        }
    }
}
