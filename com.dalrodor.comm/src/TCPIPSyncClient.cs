namespace com.dalrodor.comm
{
    using com.dalrodor.comm.util;
    using System;
    using System.Threading;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using com.dalrodor.util;
    using log4net;

    //CONTAINS ASYNCHRONOUS AND SYNCHRONIZATION
    public class TcpIpTransportAsync : ConnectionInfo
    {
        private string strIpAddress;
        private int iPortNumber;
        //Socket object for connecting with the device
        private Socket objSocketAsyn;
        //Array to read the buffer data in ASYNC Mode from the device
        private byte[] byteArrSocketAsyn = new byte[2048];
        //Array to read the received buffer data in ASYNC Mode from the device and 
        //get back to an object
        private byte[] byteArrSocketAsynReceived = null;
        // Set by the receive callback on another thread, so every read sees its latest value.
        private volatile bool bDataReceived = false;
        // Set when the connect callback has finished.
        private ManualResetEvent connectDone = new ManualResetEvent(false);

        private bool bConnected = false;
        /// <summary>
        /// In milliseconds. Convert.ToUInt16 in the constructor throws OverflowException for values
        /// above 65535 or below 0.
        /// </summary>
        private ushort uReadTimeout = 15000;
        private ushort uWriteTimeout = 15000;

        // Constructor
        public TcpIpTransportAsync(enumCommunicationType objEnumCommunicationType, 
                                    string strIpAddress, 
                                    int iPortNumber, 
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
            this.strIpAddress = strIpAddress;
            this.iPortNumber = iPortNumber;
            // A value of 70000, for example, throws here, so the object is never built.
            uReadTimeout =  Convert.ToUInt16(iReadTimeout);
            uWriteTimeout =  Convert.ToUInt16(iWriteTimeout);
        }

        // Connects with the device
        public override bool Connect()
        {
            try
            {

                TraceService(" Connect function is called....");
                System.Net.IPAddress objIPAddress;
                // Strings that do not parse as an address are treated as host names; the first DNS
                // result replaces strIpAddress for the rest of the object's life.
                if (!IPAddress.TryParse(strIpAddress, out objIPAddress))
                {
                    //this is an invalid IP address format,check whether it is a hostname.
                    IPHostEntry HostEntry = Dns.GetHostEntry(strIpAddress);

                    //We got a proper IpaddressForm here!!
                    strIpAddress = HostEntry.AddressList[0].ToString();
                }

                //Creation of end point object to reference for the socket creation
                //of the device with its ip address and port number
                IPEndPoint objIPEndPoint = new IPEndPoint(IPAddress.Parse(strIpAddress), iPortNumber);

                objSocketAsyn = new Socket(IPAddress.Parse(strIpAddress).AddressFamily,
                                            SocketType.Stream,
                                            ProtocolType.Tcp);
                // On the socket options, a timeout of 0 means wait forever.
                objSocketAsyn.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.SendTimeout,uWriteTimeout);
                objSocketAsyn.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,uReadTimeout);
                objSocketAsyn.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.Debug,1);
                objSocketAsyn.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,1);
                //Creation of an AsyncCallback object for getting notified after the
                //connection completion of the device with socket based on IpaddressPort
                //through a delegate method(OnConnectCompleted)
                AsyncCallback objConnectCompletedCB = new AsyncCallback(OnConnectCompleted);

                //BeginConnect with the device using the end point created
                //and connect completed method with its object state
                connectDone.Reset();
                objSocketAsyn.BeginConnect(objIPEndPoint, objConnectCompletedCB, objSocketAsyn);
                // Waits at most 5000 ms for OnConnectCompleted, as TcpIpTransportSync does.
                connectDone.WaitOne(5000);
            }
            catch (Exception ex)
            {
                TraceService(strIpAddress + " Connect => Exception : " + ex.ToString());
            }
            // Exceptions are only logged here, so a failed connect shows up as false and not as an
            // exception.
            return bConnected;
        }

        //Invoked when the connection has been completed
        public void OnConnectCompleted(IAsyncResult objIAsyncResult)
        {
            try
            {
                //Captures the AsyncState object returned from the Beginconnect of the device to
                //socket with the device after the connection has been completed
                Socket objConnectCompletedSocket = (Socket)objIAsyncResult.AsyncState;
                TraceService(" Connect completed  ");
                //Validates the socket based on its connection
                if (objConnectCompletedSocket.Connected)
                {
                    TraceService(" conenct status : " + bConnected.ToString());
                    bConnected = true;
                    TraceService("Connected with a " + strIpAddress);
                    //Uses Networkstream class to read text data from the device
                    objInputStream = new NetworkStream(objSocketAsyn);
                    objOutputStream = new NetworkStream(objSocketAsyn);
                }
            }
            catch (Exception ex)
            {
                TraceService(strIpAddress + " OnConnectCompleted => Exception : " + ex.ToString());
            }
            connectDone.Set();
        }
        public override bool GetConnectionStatus()
        {
            return bConnected;
        }

        // Writes the data into the device
        public byte[] WriteData(byte[] byteArrDataToWrite)
        {
            byteArrSocketAsynReceived = null;
            try
            {
                //Checks the socket status
                if (objSocketAsyn.Connected)
                {
                    //To write the data into the device, the Asynccallback object will be 
                    //initialized with DataSend Method for getting notified when data send is complete
                    AsyncCallback objDataSentCB = new AsyncCallback(OnDataSend);

                    //Send Buffer Data with data array passed to send data into
                    //the device and whether to send in Normal or Urgent Manner with
                    //DataSentMethod and Socket
                    objSocketAsyn.BeginSend(byteArrDataToWrite,
                                                0,
                                                byteArrDataToWrite.Length,
                                                SocketFlags.None,
                                                objDataSentCB,
                                                objSocketAsyn);

                    //Receive Buffer Data from the device with data array passed and 
                    //whether to receive in Normal or Urgent mode with AsynccallBack method for 
                    //OnDataReceive and the socket object             
                    AsyncCallback objDataReceivedCB = new AsyncCallback(OnDataReceive);
                    // The receive starts straight after BeginSend without waiting for OnDataSend,
                    // which does nothing.
                    objSocketAsyn.BeginReceive(byteArrSocketAsyn,
                                                    0,
                                                    byteArrSocketAsyn.Length,
                                                    SocketFlags.None,
                                                    objDataReceivedCB,
                                                    null);
                    // Waits for OnDataReceive, which also ends the wait when the socket is gone or
                    // the receive fails.
                    while (!bDataReceived)
                    {
                        Thread.Sleep(1);
                    }
                    bDataReceived = false;
                }
            }
            catch (Exception ex)
            {
                TraceService(strIpAddress + " WriteAsyncData => Exception : " + ex.ToString());
            }
            // A reply of 0 bytes, meaning the peer closed, returns an empty array; on an exception,
            // or with no connection, null is returned.
            return byteArrSocketAsynReceived;
        }

        //Invokes when the data has been sent to the device
        //This method is used to implement when data send is successful
        public void OnDataSend(IAsyncResult objIAsyncResult)
        {
            try
            {
            }
            catch (Exception ex)
            {
                TraceService(strIpAddress + " OnDataSend => Exception :" + ex.ToString());
            }
        }

        //Invokes when the data has been received from the device
        public void OnDataReceive(IAsyncResult objIAsyncResult)
        {
            try
            {
                TraceService(" Socket Connection Status : " + objSocketAsyn.Connected.ToString());
                if (objSocketAsyn.Connected)
                {
                    int iReadBytes = 0;
                    iReadBytes = objSocketAsyn.EndReceive(objIAsyncResult);
                    //Based on the number of bytes / data received copies the byte 
                    //array data from socketarray into received array and notifies the
                    //data received has been completed
                    byteArrSocketAsynReceived = new byte[iReadBytes];
                    Array.Copy(byteArrSocketAsyn, byteArrSocketAsynReceived, iReadBytes);
                    bDataReceived = true;
                }
                else
                {
                    // When the socket is gone it clears the reply, marks the transport
                    // disconnected and ends the wait in WriteData.
                    byteArrSocketAsynReceived = null;
                    bConnected = false;
                    bDataReceived = true;
                }
            }
            catch (Exception ex)
            {
                byteArrSocketAsynReceived = null;
                bDataReceived = true;
                TraceService(strIpAddress + " OnDataReceive => Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes to the same log file as the other transports; if that throws, the error goes to
        /// the console.
        /// </summary>
        private void TraceService(string content)
        {
            try
            {
                com.dalrodor.comm.util.GeneralUtility.TraceService("MAINSTCPLOG.txt", content);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error writing file : " + e.ToString());
            }
        }

        //Close the socket object
        public override void DisConnect()
        {
            try
            {
                // Closing the socket does not close the NetworkStreams, and the stream fields keep
                // their values, so bConnected is the only sign of the disconnect.
                objSocketAsyn.Close();
            }
            catch (Exception e)
            {
                TraceService("Error in disconnect : " + e.ToString());
            }
            bConnected = false;
        }

        public override Stream GetInputStream()
        {
            return objInputStream;
        }

        public override Stream GetOutputStream()
        {
            if (null == objOutputStream)
            {
                bConnected = Connect();
                return objOutputStream;
            }
            else if (!GetKeepAlive())
            {
                // Each call without keep-alive closes the old socket and starts a new one.
                DisConnect();
                bConnected = Connect();
                //Introduced this delay for sing secure connection with TetherCell
                Thread.Sleep(3000);
                return objOutputStream;
            }
            else
            {
                TraceService("hello outputstream");
                return objOutputStream;
            }
        }
        public override void ReleaseOutputStream()
        {
            if (!GetKeepAlive() && objOutputStream != null)
            {
                // The stream does not own the socket, so the socket is closed too.
                objOutputStream.Close();
                DisConnect();
            }
        }
        public override void ReleaseConnection()
        {
            if (objOutputStream != null)
                objOutputStream.Close();
            DisConnect();
        }
        public string GetIPAddress()
        {
            return strIpAddress;
        }
    }

    //TCP/IP SYNCHRONOUS
    public class TcpIpTransportSync : ConnectionInfo
    {
        private static ILog tcpIpTransportSyncLogger = LogManager.GetLogger("TcpIpTransportSyncLogger");

        private string strIpAddress;
        private int iPortNumber;
        //Socket object for connecting with the device
        private Socket objSocketSyn;
        //Array to read the buffer data in Sync Mode from the device
        private byte[] byteArrSocketSyn = new byte[2048];
        //Array to read the received buffer data in Sync Mode from the device and 
        //get back to an object
        private byte[] byteArrSocketSynReceived = null;
        /// <summary>
        /// Milliseconds; the constructor converts them with Convert.ToUInt16, which throws above
        /// 65535.
        /// </summary>
        private ushort uReadTimeout = 500;
        private ushort uWriteTimeout = 500;
        private bool bConnected = false;

        public TcpIpTransportSync(enumCommunicationType objEnumCommunicationType, 
                                    string strIpAddress, 
                                    int iPortNumber, 
                                    int iRetry,
                                    int iReadTimeout,
                                    int iWriteTimeout,
                                    bool bKeepAlive) : base(objEnumCommunicationType,iRetry,iReadTimeout,iWriteTimeout,bKeepAlive)
        {
            this.strIpAddress = strIpAddress;
            this.iPortNumber = iPortNumber;
            uReadTimeout =  Convert.ToUInt16(iReadTimeout);
            uWriteTimeout =  Convert.ToUInt16(iWriteTimeout);
        }

        public override bool Connect()
        {
            try
            {
                System.Net.IPAddress objIPAddress;
                if (!IPAddress.TryParse(strIpAddress, out objIPAddress))
                {
                    //this is an invalid IP address format,check whether it is a hostname.
                    IPHostEntry HostEntry = Dns.GetHostEntry(strIpAddress);

                    //We got a proper IpaddressForm here!!
                    strIpAddress = HostEntry.AddressList[0].ToString();
                }

                IPEndPoint objIPEndPoint = new IPEndPoint(IPAddress.Parse(strIpAddress), iPortNumber);
                objSocketSyn = new Socket(IPAddress.Parse(strIpAddress).AddressFamily,
                                           SocketType.Stream,
                                           ProtocolType.Tcp);

                // BeginConnect with a wait gives a connect timeout, which a blocking Connect does
                // not offer.
                IAsyncResult result = objSocketSyn.BeginConnect(objIPEndPoint, null, null);

                // Waits at most 5000 ms whatever timeouts were configured; the connect can still
                // be pending after that.
                bool success = result.AsyncWaitHandle.WaitOne(5000, true);//IP timeout we have set for sync (TcpIpTransportSync)

                if (success)
                {
                    objSocketSyn.EndConnect(result);
                }
                else
                {
                    // The socket is disposed before the throw; the catch below logs it and Connect
                    // returns false.
                    objSocketSyn.Dispose();
                    objSocketSyn = null;
                    bConnected = false;
                    throw new Exception("Socket Connection TimeOut");
                }
                // Set after the connect, so they apply only to sends and receives, not to the
                // connect attempt.
                objSocketSyn.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, uWriteTimeout);
                objSocketSyn.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, uReadTimeout);
                objSocketSyn.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, 1);
                objSocketSyn.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                // When closed, waits up to 10 seconds for unsent data to go out.
                objSocketSyn.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(true, 10));
                bConnected = true;
                // Both streams wrap the same socket without owning it, so closing them does not
                // close objSocketSyn.
                objInputStream = new NetworkStream(objSocketSyn);
                objOutputStream = new NetworkStream(objSocketSyn);
            }
            catch (Exception ex)
            {
                // Callers see every failure only as false; the cause goes to the log.
                bConnected = false;
                tcpIpTransportSyncLogger.Error("@Connect = Exception : " + ex.ToString());
            }

            return bConnected;
        }
        public override bool GetConnectionStatus()
        {
            return bConnected;
        }
        public byte[] WriteData(byte[] byteArrDataToWrite)
        {
            byteArrSocketSynReceived = null;
            try
            {
                if (objSocketSyn.Connected)
                {
                    //Send Buffer Data with data array passed to send data into
                    //the device
                    objSocketSyn.Send(byteArrDataToWrite, 0, byteArrDataToWrite.Length, SocketFlags.None);
                    //Receive Buffer Data from the device with data array passed

                    int icount = objSocketSyn.Receive(byteArrSocketSyn, 0, byteArrSocketSyn.Length, SocketFlags.None);
                    // Keeps only the icount bytes received, so 0 bytes, meaning the peer closed,
                    // gives an empty array.
                    byteArrSocketSynReceived = ByteUtility.GetTruncatedBytes(byteArrSocketSyn, icount);
                }
            }
            catch (Exception ex)
            {
                tcpIpTransportSyncLogger.Error("@WriteData = Exception[" + strIpAddress + "] : " + ex.ToString());
            }
            // On an exception, or with no connection, null is returned, not the reply from the
            // previous call.
            return byteArrSocketSynReceived;
        }

        public override void DisConnect()
        {
            try
            {
                // Throws if Connect never ran; the catch logs it but still marks the transport
                // disconnected.
                objInputStream.Flush();
                objInputStream.Close();
                objOutputStream.Flush();
                objOutputStream.Close();
                objSocketSyn.Close();
            }
            catch (Exception e)
            {
                tcpIpTransportSyncLogger.Error("@DisConnect = Exception[" + strIpAddress + "] : " + e.ToString());
            }
            bConnected = false;
        }

        public override Stream GetInputStream()
        {
            return objInputStream;
        }
        public override Stream GetOutputStream()
        {
            if (null == objOutputStream)
            {
                bConnected = Connect();
                tcpIpTransportSyncLogger.Info("@GetOutputStream = Connected1 : " + bConnected.ToString());
                return objOutputStream;
            }
            else if (!GetKeepAlive())
            {
                // Opens a new socket without closing the old one; ReleaseOutputStream is expected
                // to have closed it.
                bConnected = Connect();
                tcpIpTransportSyncLogger.Info("@GetOutputStream = Connected2 : " + bConnected.ToString());
                return objOutputStream;
            }
            else
            {
                // Socket.Connected only reflects the last operation, so a peer that dropped
                // quietly is still seen as connected here.
                if (!objSocketSyn.Connected)
                {
                    // Throws away the dead streams and socket so that Connect starts from nothing.
                    objInputStream.Dispose();
                    objInputStream = null;
                    objOutputStream.Dispose();
                    objOutputStream = null;
                    objSocketSyn.Dispose();
                    objSocketSyn = null;
                    bConnected = false;
                    tcpIpTransportSyncLogger.Info("@GetOutputStream = Connected3 : before this.Connect()");
                    bConnected = Connect();
                    tcpIpTransportSyncLogger.Info("@GetOutputStream = Connected3 : " + bConnected.ToString());
                    return objOutputStream;
                }
                else
                {
                    // Logged when the existing connection is reused, even though the text says
                    // "Not Connected".
                    tcpIpTransportSyncLogger.Info("@GetOutputStream = Not Connected");
                    return objOutputStream;
                }
            }
        }
        public override void ReleaseOutputStream()
        {
            
            tcpIpTransportSyncLogger.Info("@ReleaseOutputStream = ReleaseOutputStream(outside if keepalive==false");
            if (!GetKeepAlive())
            {
                bConnected = false;
                // Setting the field to null makes the next GetOutputStream take the first branch
                // and reconnect. After a failed Connect the stream or the socket may be missing.
                if (objOutputStream != null)
                    objOutputStream.Close();
                objOutputStream = null;
                // Disconnect(true) before Close; objInputStream is left as it was and still wraps
                // this socket.
                if (objSocketSyn != null && objSocketSyn.Connected)
                    objSocketSyn.Disconnect(true);
                if (objSocketSyn != null)
                    objSocketSyn.Close();
                tcpIpTransportSyncLogger.Info("@ReleaseOutputStream = ReleaseOutputStream(inside if keepalive==false");
            }
        }
        /// <summary>
        /// Tolerates being called twice or before any connect, since every field is checked for
        /// null.
        /// </summary>
        public override void ReleaseConnection()
        {
            bConnected = false;
            if (objOutputStream != null)
            {
                objOutputStream.Close();
                objOutputStream = null;
            }
            if (objSocketSyn != null)
            {
                // A socket that is already disconnected is not closed here, so its handle stays
                // open until it is collected.
                if (objSocketSyn.Connected)
                {
                    objSocketSyn.Disconnect(true);
                    objSocketSyn.Close();
                }
            }
            tcpIpTransportSyncLogger.Info("@ReleaseConnection = ReleaseConnection End");
        }

        public string GetIPAddress()
        {
            return strIpAddress;
        }
    }
}
