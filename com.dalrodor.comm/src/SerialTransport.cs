/*
 * Wraps one SerialPort whose settings are all fixed in the constructor. Connect opens the port and
 * hands out its BaseStream as both the input and the output stream. With keep-alive off, every
 * GetOutputStream calls Connect and ReleaseOutputStream closes the port. Each GetOutputStream must
 * therefore be followed by a ReleaseOutputStream before the next one, because opening an already
 * open port throws. With keep-alive on, the port opened by the first GetOutputStream stays open.
 * Errors while opening are logged and rethrown.
 */
namespace com.dalrodor.comm
{
    using com.dalrodor.comm.util;
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using log4net;

    public class SerialTransport : ConnectionInfo
    {
        /// <summary>
        /// The logger is static, so every serial transport writes to the one logger named
        /// SerialTransportLogger.
        /// </summary>
        private static ILog serialTransportLogger
            = LogManager.GetLogger("SerialTransportLogger");
        private String strCommPortName;
        //No. of bits of data
        private int iDataBits = 8;

        private int iReadBufferSize = 1024;
        private int iWriteBufferSize = 1024;
        private bool bRtsEnable = false;
        /// <summary>
        /// These fields are separate from the private base fields. The constructor overwrites them
        /// with its arguments, so the values 10 and 500 set here are replaced.
        /// </summary>
        private int iReadTimeout = 10;
        private int iWriteTimeout = 500;
        /// <summary>
        /// This setting affects only the port's line-based methods. Bytes passed through BaseStream
        /// are not changed by it.
        /// </summary>
        private string strNewLine = "\r\n";
        //serial port object to read and write data from and to target device
        private SerialPort objSerialPort = null;
        private int iBaudRate = 9600;
        private Parity objParity = Parity.None;

        private bool bConnected = false;

        //Constructor
        public SerialTransport(enumCommunicationType objEnumCommunicationType,
                            string strCommPortName,
                            int iBaudRate,
                            Parity objParity,
                            Handshake objHandshake, int iRetry, int iReadTimeout, int iWriteTimeout, bool bKeepAlive) : base(objEnumCommunicationType, iRetry, iReadTimeout, iWriteTimeout, bKeepAlive)
        {
            this.strCommPortName = strCommPortName;
            this.iBaudRate = iBaudRate;
            this.objParity = objParity;
            this.iReadTimeout = iReadTimeout;
            this.iWriteTimeout = iWriteTimeout;

            // Creating the SerialPort does not open it. The hardware is not touched until Connect.
            objSerialPort = new SerialPort();
            objSerialPort.PortName = this.strCommPortName;
            objSerialPort.BaudRate = iBaudRate;
            objSerialPort.Parity = objParity;
            objSerialPort.DataBits = iDataBits;
            // The stop bits depend on parity: no parity gives two stop bits, and any parity bit
            // gives one. For example, Parity.None gives 8 data bits, no parity and 2 stop bits
            // (8N2), while Parity.Even gives 8E1.
            objSerialPort.StopBits = objParity == Parity.None ? StopBits.Two : StopBits.One;
            objSerialPort.ReadBufferSize = iReadBufferSize;
            objSerialPort.WriteBufferSize = iWriteBufferSize;
            objSerialPort.RtsEnable = bRtsEnable;
            // SerialPort reads these timeouts as milliseconds.
            objSerialPort.ReadTimeout = iReadTimeout;
            objSerialPort.WriteTimeout = iWriteTimeout;
            objSerialPort.NewLine = strNewLine;
            objSerialPort.Handshake = objHandshake;
        }

        //Opens the port with the configuration
        public override bool Connect()
        {
            try
            {
                // Open throws if the port name is unknown, the port is in use, or it is already
                // open. The catch logs the error and rethrows it, so Connect either returns true
                // or throws.
                objSerialPort.Open();
                bConnected = true;
                // BaseStream is valid only while the port is open, and the same object goes into
                // both fields.
                objInputStream = objSerialPort.BaseStream;
                objOutputStream = objSerialPort.BaseStream;
            }
            catch (Exception ex)
            {
                serialTransportLogger.Error("@Connect = Exception : " + ex.ToString());
                throw;
            }
            return bConnected;
        }

        public override bool GetConnectionStatus()
        {
            return bConnected;
        }

        //Closes the port
        public override void DisConnect()
        {
            objSerialPort.Close();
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
                // Without keep-alive, the port is reopened on every call. This works only if the
                // previous ReleaseOutputStream closed it.
                bConnected = Connect();
                return objOutputStream;
            }
            return objOutputStream;
        }
        public override void ReleaseOutputStream()
        {
            if (!GetKeepAlive())
            {
                DisConnect();
                // This closes the stream handed out earlier. The next Connect fetches a fresh
                // BaseStream from the reopened port.
                objOutputStream.Close();
                serialTransportLogger.Info("@ReleaseOutputStream = Released the outputstream");
            }
        }
        public override void ReleaseConnection()
        {
            DisConnect();
            objOutputStream.Close();
        }
        private void TraceService(string content)
        {
            try
            {
                // Writes to the shared MAINSTCPLOG.txt in the Log folder.
                GeneralUtility.TraceService("MAINSTCPLOG.txt", content);
            }
            catch (Exception e)
            {
                TraceService("Error writing file : " + e.ToString());
            }
        }
    }
}
