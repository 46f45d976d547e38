/*
 * Exposes a file as a read-only connection. Connect opens the file and uses the one stream as both
 * input and output. GetOutputStream opens the file when no output stream is held. When keep-alive
 * is off, ReleaseOutputStream closes the stream after each use, so the next GetOutputStream
 * reopens the file from the start. GetConnectionStatus reports the flag set by GetOutputStream,
 * since Connect itself only returns true.
 */
namespace com.dalrodor.comm
{
    using com.dalrodor.comm.util;
    using System;
    using System.IO;

    public class FileTransport : ConnectionInfo
    {
        private string strFileName = "";
        private bool bConnected = false;
        public FileTransport(enumCommunicationType objEnumCommunicationType,
                            string strFileName,
                            int iRetry,
                            int iReadTimeout,
                            int iWriteTimeout,
                            bool bKeepAlive)
            : base(objEnumCommunicationType,
                   iRetry,
                   iReadTimeout,
                   iWriteTimeout,
                   bKeepAlive)
        {
            this.strFileName = strFileName;
        }
        /// <summary>
        /// Method to open File
        /// </summary>
        public override bool Connect()
        {
            try
            {
                // File.OpenRead opens the file read-only. A missing file or a bad path throws, and
                // the catch rethrows it unchanged, so Connect either returns true or throws.
                objInputStream = File.OpenRead(strFileName);
                // Both fields hold the same stream object, so closing either one closes both.
                objOutputStream = objInputStream;
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }
        public override void DisConnect()
        {
        }
        public override Stream GetInputStream()
        {
            // This is null until Connect has run. After ReleaseOutputStream it still holds the
            // closed stream.
            return objInputStream;
        }
        public override Stream GetOutputStream()
        {
            if (null == objOutputStream)
            {
                // Opens the file on first use, and again after ReleaseOutputStream closed it
                // with keep-alive off.
                bConnected = Connect();
                return objOutputStream;
            }
            else
            {
                // The open stream is reused as is, so its read position stays where the last
                // reader left it.
                TraceService("hello outputstream");
                return objOutputStream;
            }
        }
        public override void ReleaseOutputStream()
        {
            if (!GetKeepAlive())
            {
                // This logs to Aq_Sender.txt rather than the shared MAINSTCPLOG.txt.
                GeneralUtility.TraceService("Aq_Sender.txt", "Relese Output string 2");
                DisConnect();
                // Closing this also closes the input stream, because it is the same object. Only
                // the output field is nulled, and that is what makes the next GetOutputStream
                // reopen the file.
                objOutputStream.Close();
                objOutputStream = null;
            }
        }
        public override void ReleaseConnection()
        {
            DisConnect();
            // Closing is skipped when the stream was never opened or was already released.
            if (objOutputStream != null)
                objOutputStream.Close();
        }
        /// <summary>
        /// If writing the log fails, the error goes to the console; GeneralUtility.TraceService
        /// swallows its own write exceptions, so the catch is normally not reached.
        /// </summary>
        private void TraceService(string content)
        {
            try
            {
                GeneralUtility.TraceService("MAINSTCPLOG.txt", content);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error writing file : " + e.ToString());
            }
        }
        public override bool GetConnectionStatus()
        {
            return bConnected;
        }
    }
}
