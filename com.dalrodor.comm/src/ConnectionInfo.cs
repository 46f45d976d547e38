namespace com.dalrodor.comm
{
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using com.dalrodor.comm.util;
    /// <summary>
    /// Picks the transport family; ASCII and RTU both go over a serial port and differ only in how
    /// callers frame data on it.
    /// </summary>
    public enum enumCommunicationType
    {
        TCPIP,ASCII,RTU,USB,FILE,TCPIPWIFI,INTERNET_DATA_EXPLORE
    }
    /// <summary>
    /// Shared flag callers use to mark a connection as in use; the transports never read or set it
    /// themselves.
    /// </summary>
    public enum enumState
    {
        FREE,BUSY
    }
    /// <summary>
    /// Base for every transport. Callers get one from a GetInstance overload, take streams with
    /// GetOutputStream and give them back with ReleaseOutputStream, or ReleaseConnection to close
    /// regardless of keep-alive.
    /// </summary>
    public abstract class ConnectionInfo
    {
        private enumCommunicationType objEnumCommunicationType;
        private enumState enumStateValue;
        /// <summary>
        /// Kept for callers to read through GetRetry; no shown transport retries on its own.
        /// </summary>
        private int iRetry = 0;
        private int iReadTimeout = 0;
        private int iWriteTimeout = 0;
        /// <summary>
        /// When false, each transport reconnects in GetOutputStream and closes again in
        /// ReleaseOutputStream, so every transaction gets a new connection.
        /// </summary>
        private bool bKeepAlive = false;

        //registers by defalut in 4600 protocol is swapped it will get unswapped
        private bool isRegisterSwap = true;
        //Used stream objects for reading and writing
        protected Stream objInputStream = null;
        /// <summary>
        /// Several transports hand out the same stream object for input and output, so closing one
        /// also closes the other.
        /// </summary>
        protected Stream objOutputStream = null;
        /// <summary>
        /// ConnectionInfo Constructor used for intializing connection related information
        /// </summary>
        /// <param name="objEnumCommunicationType">Communication type for indicating the device connected communication format</param>
        /// <param name="iRetry">Indicates number of retries when unsuccessful attempt happens in communicating with the device</param>
        /// <param name="iReadTimeout">Indicates the time that wait for the response from the device</param>
        /// <param name="iWriteTimeout">Indicates the time that wait for an attempt made to write to the device</param>
        /// <param name="bKeepAlive">Indicates whether to keep-alive the connection indefinitely once it is connected</param>
        public ConnectionInfo(enumCommunicationType objEnumCommunicationType, int iRetry, int iReadTimeout, int iWriteTimeout, bool bKeepAlive)
        {
            // Subclasses copy the timeouts into their own fields; the base values are only what
            // the getters return.
            this.objEnumCommunicationType = objEnumCommunicationType;
            this.iRetry = iRetry;
            this.iReadTimeout = iReadTimeout;
            this.iWriteTimeout = iWriteTimeout;
            this.bKeepAlive = bKeepAlive;
        }

        /// <summary>
        /// This function retruns an instance of TCPIP class , which will be used for connection purpose
        /// </summary>
        /// <param name="objEnumCommunicationType">Communication type for indicating the device connected communication format</param>
        /// <param name="strIpAddress">Device IPAddress for connection</param>
        /// <param name="iPortNumber">Device PortNumber for the connection</param>
        /// <param name="iRetry">Indicates number of retries when unsuccessful attempt happens in communicating with the device</param>
        /// <param name="iReadTimeout">Indicates the time that wait for the response from the device</param>
        /// <param name="iWriteTimeout">Indicates the time that wait for an attempt made to write to the device</param>
        /// <param name="bKeepAlive">Indicates whether to keep-alive the connection indefinitely once it is connected</param>
        public static ConnectionInfo GetInstance(enumCommunicationType objEnumCommunicationType, 
                                                 string strIpAddress, 
                                                 int iPortNumber, 
                                                 int iRetry,
                                                 int iReadTimeout,
                                                 int iWriteTimeout,
                                                 bool bKeepAlive)
        {
            // The TCP overload always builds the synchronous transport; TcpIpTransportAsync is
            // only reachable by constructing it directly.
            return new TcpIpTransportSync(objEnumCommunicationType,
                strIpAddress,
                iPortNumber,
                iRetry,
                iReadTimeout,
                iWriteTimeout,
                bKeepAlive);
        }
        /// <summary>
        /// This function retruns an instance of SERIAL class , which will be used for connection purpose
        /// </summary>
        /// <param name="objEnumCommunicationType">Communication type for indicating the device connected communication format</param>
        /// <param name="strCommPort">Device com port name for the connection</param>
        /// <param name="iBaudRate">Connected serial port baudrate</param>
        /// <param name="objParity">parity bit type for the device serial port connection</param>
        /// <param name="objHandshake">Handshake setting in Serial i/p o/p communication</param>
        /// <param name="iRetry">Indicates number of retries when unsuccessful attempt happens in communicating with the device</param>
        /// <param name="iReadTimeout">Indicates the time that wait for the response from the device</param>
        /// <param name="iWriteTimeout">Indicates the time that wait for an attempt made to write to the device</param>
        /// <param name="bKeepAlive">Indicates whether to keep-alive the connection indefinitely once it is connected</param>
        public static ConnectionInfo GetInstance(enumCommunicationType objEnumCommunicationType, 
                                                string strCommPort,
                                                int iBaudRate, 
                                                Parity objParity,
                                                Handshake objHandshake, int iRetry,
                                                int iReadTimeout,
                                                int iWriteTimeout,
                                                bool bKeepAlive)
        {
            // Which overload runs is decided purely by the parameter types, so the enum value
            // passed does not choose the transport.
            return new SerialTransport(objEnumCommunicationType,
                strCommPort,
                iBaudRate,
                objParity,
                objHandshake,
                iRetry,
                iReadTimeout,
                iWriteTimeout,
                bKeepAlive);
        }

        /// <summary>
        /// This function retruns an instance of USB class , which will be used for connection purpose
        /// </summary>
        /// <param name="objEnumCommunicationType">Communication type for indicating the device connected communication format</param>
        /// <param name="iVid">Device vendir id  for connection</param>
        /// <param name="iPid">Device product id for connection</param>
        /// <param name="iRetry">Indicates number of retries when unsuccessful attempt happens in communicating with the device</param>
        /// <param name="iReadTimeout">Indicates the time that wait for the response from the device</param>
        /// <param name="iWriteTimeout">Indicates the time that wait for an attempt made to write to the device</param>
        /// <param name="bKeepAlive">Indicates whether to keep-alive the connection indefinitely once it is connected</param>
        public static ConnectionInfo GetInstance(enumCommunicationType objEnumCommunicationType,
                                                 int iVid,
                                                 int iPid,
                                                 int iRetry,
                                                 int iReadTimeout,
                                                 int iWriteTimeout,
                                                 bool bKeepAlive)
        {
            // The USB overload differs from the TCP one only in taking two ints where TCP takes a
            // string, so mixing up argument types selects the wrong transport at compile time.
            return new UsbTransport(objEnumCommunicationType,
                iVid,
                iPid,
                iRetry,
                iReadTimeout,
                iWriteTimeout,
                bKeepAlive);

        }
        /// <summary>
        /// This function retruns an instance of FILE class , which will be used for connection purpose
        /// </summary>
        /// <param name="objEnumCommunicationType">Communication type for indicating the device connected communication format</param>
        /// <param name="strFileName">Device program file path</param>
        /// <param name="iRetry">Indicates number of retries when unsuccessful attempt happens in communicating with the device</param>
        /// <param name="iReadTimeout">Indicates the time that wait for the response from the device</param>
        /// <param name="iWriteTimeout">Indicates the time that wait for an attempt made to write to the device</param>
        /// <param name="bKeepAlive">Indicates whether to keep-alive the connection indefinitely once it is connected</param>
        public static ConnectionInfo GetInstance(enumCommunicationType objEnumCommunicationType, 
                                                string strFileName,
                                                int iRetry,
                                                int iReadTimeout,
                                                int iWriteTimeout,
                                                bool bKeepAlive)
        {
            // The file overload has no port argument, which is what separates it from the TCP
            // overload.
            return new FileTransport(objEnumCommunicationType,
                strFileName, 
                iRetry,
                iReadTimeout,
                iWriteTimeout,
                bKeepAlive);
        }

        /// <summary>
        /// This method gets the communication type
        /// </summary>
        public enumCommunicationType GetCommunicationType()
        {
            return objEnumCommunicationType;
        }


        /// <summary>
        /// Returns the Retry count attempted when unsuccesfull connection happens
        /// </summary>
        public int GetRetry()
        {
            return iRetry;
        }
        /// <summary>
        /// Returnsg the time out value that waits for reading the input from the connected device
        /// </summary>
        public int GetReadTimeout()
        {
            return iReadTimeout;
        }
        /// <summary>
        /// Returns the time out value that waits until data has been written to the device from the application
        /// </summary>
        public int GetWriteTimeout()
        {
            return iWriteTimeout;
        }
        /// <summary>
        /// Returns whether the connection live has to be maintained. If not after each transaction the connection is closed
        /// </summary>
        public bool GetKeepAlive()
        {
            return bKeepAlive;
        }
        /// <summary>
        /// Starts as FREE, the enum default, until a caller sets it.
        /// </summary>
        public enumState GetState()
        {
            return enumStateValue;
        }
        public void SetState(enumState enumStateValue)
        {
            this.enumStateValue = enumStateValue;
        }
        /// <summary>
        /// Defaults to true; the transports never read it and only carry it for the protocol layer.
        /// </summary>
        public bool IsRegisterSwap
        {
            get { return isRegisterSwap; } 
            set { isRegisterSwap = value; }
        }
        /// <summary>
        /// Implementations open the connection on demand when no stream exists yet, so this call
        /// can block and can throw.
        /// </summary>
        public abstract Stream GetOutputStream();
        public abstract Stream GetInputStream();
        public abstract bool Connect();

        /// <summary>
        /// Honours keep-alive: it closes only when keep-alive is off.
        /// </summary>
        public abstract void ReleaseOutputStream();
        /// <summary>
        /// Closes whatever the keep-alive setting is.
        /// </summary>
        public abstract void ReleaseConnection();
        public abstract void DisConnect();
        public abstract bool GetConnectionStatus();
    }
}
