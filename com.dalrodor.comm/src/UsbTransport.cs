/*
 * Connects to a USB HID device chosen by its vendor and product ids, through one
 * usbGenericHidCommunication object built in the constructor. Connect calls findTargetDevice on
 * that object and fills the input and output streams from two getFileStream calls. GetOutputStream
 * connects when no stream is held, and on every call when keep-alive is off. In that mode,
 * ReleaseOutputStream closes both streams afterwards. DisConnect only clears the connection flag.
 * getNumberOfReports maps a command byte to a report count.
 */
namespace com.dalrodor.comm
{
    using com.dalrodor.comm.util;
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Net.Sockets;
    

    public class UsbTransport : ConnectionInfo
    {
        //Class object which will hold the communicative functions related to enumerate and connection with the usb port comport usb device class
        private usbGenericHidCommunications.usbGenericHidCommunication objUsbHID = null;
        private int iVid = 0;
        private int iPid = 0;
        private int iReadTimeout = 10;
        private int iWriteTimeout = 500;
        private string strNewLine = "\r\n";
        private bool bConnected = false;
        private byte[] byteArrReceived = null;
        //Constructor
        public UsbTransport(enumCommunicationType objEnumCommunicationType,
                            int iVid,
                            int iPid, 
                            int iRetry,
                            int iReadTimeout,
                            int iWriteTimeout,
                            bool bKeepAlive) : base(objEnumCommunicationType,iRetry,iReadTimeout,iWriteTimeout,bKeepAlive)
        {
            this.iVid = iVid;
            this.iPid = iPid;
            // The HID object is built once here, so every Connect on this transport reuses it.
            objUsbHID = new usbGenericHidCommunications.usbGenericHidCommunication(this.iVid, this.iPid);
        }

        //Opens the port with the configuration
        public override bool Connect()
        {
            try
            {
                // Exceptions are rethrown unchanged. bConnected becomes true only after
                // findTargetDevice returns without throwing.
                objUsbHID.findTargetDevice();
                bConnected = true;
                objInputStream = objUsbHID.getFileStream();
                objOutputStream = objUsbHID.getFileStream();
            }
            catch (Exception)
            {
                throw;
            }
            return bConnected;
        }

        public override bool GetConnectionStatus()
        {
            return bConnected;
        }

        //DeactivatReadWrite
        public override void DisConnect()
        {
            // Only the flag is cleared. The streams and the HID object are left as they are.
            bConnected = false;
        }
        public override Stream GetInputStream()
        {
            return objInputStream;
        }
        public override Stream GetOutputStream()
        {
            //Used for GUI as objOutputStream is null so connection will be created
            if (null == objOutputStream)
            {
                bConnected = Connect();
                return objOutputStream;
            }
            else if (!GetKeepAlive())
            {
                // Without keep-alive, every call reconnects and replaces both stream fields, even
                // if the previous streams were not released.
                bConnected = Connect();
                return objOutputStream;
            }
            return objOutputStream;
        }
        public override void ReleaseOutputStream()
        {
            if (!GetKeepAlive() && objOutputStream != null)
            {
                // Both streams are closed, as the next GetOutputStream fetches new ones.
                objOutputStream.Close();
                objInputStream.Close();
            }
        }
        public override void ReleaseConnection()
        {
            // Only the output stream is closed here. The input stream and the connection flag are
            // left unchanged.
            if (objOutputStream != null)
                objOutputStream.Close();
        }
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
        /// <summary>
        /// Command bytes 0x81 to 0x84 map to 1 to 4 reports, and any other byte gives 0. For
        /// example, 0x83 gives 3 and 0x80 gives 0. The values differ, so at most one test matches.
        /// </summary>
        public int getNumberOfReports(byte bCommand)
        {
            int iNumberOfReports = 0;
            if (bCommand == 0x81) iNumberOfReports = 1;
            if (bCommand == 0x82) iNumberOfReports = 2;
            if (bCommand == 0x83) iNumberOfReports = 3;
            if (bCommand == 0x84) iNumberOfReports = 4;
            return iNumberOfReports;
        }
    }
}
