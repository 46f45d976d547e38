using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.dalrodor.comm;
using com.dalrodor.modbus;

namespace DorveRix.Tests
{
    // A Modbus TCP peer on 127.0.0.1 for the tests: each request's PDU goes to answer, whose PDU
    // goes back under the request's MBAP header.
    public sealed class ModbusPeer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<byte[], byte[]> answer;

        public ModbusPeer(Func<byte[], byte[]> answer)
        {
            this.answer = answer;
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        // The transport service keeps the first sender it starts, so a test sets the one it needs.
        public static void UseSender(enumCommunicationType type)
        {
            ModbusTransportService.GetInstance(type, 0, 0).FlushInstance();
            ModbusTransportService.GetInstance(type, 0, 0);
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Talk(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Talk(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte[] header = new byte[7];
                while (ReadFully(stream, header))
                {
                    byte[] pdu = new byte[((header[4] << 8) | header[5]) - 1];
                    if (!ReadFully(stream, pdu)) return;
                    byte[] reply = answer(pdu);
                    byte[] frame = new byte[7 + reply.Length];
                    Array.Copy(header, frame, 4);
                    frame[4] = (byte)((reply.Length + 1) >> 8);
                    frame[5] = (byte)(reply.Length + 1);
                    frame[6] = header[6];
                    Array.Copy(reply, 0, frame, 7, reply.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
        }

        private static bool ReadFully(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
