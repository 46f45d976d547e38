/*
 * Runs a worker thread that takes Modbus requests from a blocking queue and turns each into a
 * frame with the transport subclass's CreateBytes. It sends the frame and reads the reply through
 * the subclass's WriteData and ReadData, retrying as the connection allows, and stores the result
 * in the request's FutureResponse. CreateSender picks the subclass, and StartThread must run
 * before ShutdownThread. Each FutureResponse moves through READYTOSEND and OPEN to SUCCESSFULL or
 * FAILED, and a present ConnectionInfo is set FREE once the reply is handled. The query counters
 * are static, so they add up the traffic of every sender in the process.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.IO;

using com.dalrodor.comm;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
    /// <summary>
    /// Base for the transport senders: subclasses supply the framing, the write and read on the
    /// connection stream and a transaction identifier, while this class owns the thread, the
    /// retries, the counters and the building of responses.
    /// </summary>
    internal abstract class ModbusSender
    {
        //Logger
        private static log4net.ILog senderLogger = log4net.LogManager.GetLogger("SenderLogger");
        /// <summary>
        /// Gets one line per request attempt and one per reply, each carrying the one-character
        /// marker chosen in SendData, apart from the general sender log.
        /// </summary>
        private static log4net.ILog queryResponseLogger = log4net.LogManager.GetLogger("QueryResponseLogger");

        /// <summary>
        /// The request being handled, set by ThreadRunFunction and read by UpdateFutureResponse and
        /// by the loop's catch, so UpdateFutureResponse depends on this sender's thread having set
        /// it first.
        /// </summary>
        private ModbusRequestConnectionResponseInfo objModbusRequestConnectionResponseInfo;
        /// <summary>
        /// TryTake hands each item to one taker, so senders given the same collection split its
        /// requests between them.
        /// </summary>
        private BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection;

        private Thread objThread;
        private int iSenderId = 0;
        /// <summary>
        /// Checked only at the top of each loop pass, so a request already taken is still finished
        /// after ShutdownThread clears it.
        /// </summary>
        private bool bThreadRunning = true;

        /// <summary>
        /// Counters are static, shared by every sender instance, and incremented atomically.
        /// </summary>
        private static int queryTotalCounter = 0;
        /// <summary>
        /// Pass counts attempts with a non-empty reply and fail counts null or empty ones; an
        /// attempt that throws adds to the total only, so pass plus fail can be below the total.
        /// </summary>
        private static int queryPassCounter = 0;
        private static int queryFailCounter = 0;

        //Constructor
        internal ModbusSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection)
        {
            this.iSenderId = iSenderId;
            this.objRequestBlockingCollection = objRequestBlockingCollection;
        }

        //Factory method used to get particular Sender instance depending on requirement
        internal static ModbusSender CreateSender(int iSenderId, enumCommunicationType objEnumCommunicationType, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection, int iCharDelay, int iLineDelay)
        {
            // Stays null for any communication type not listed below, so callers get null rather
            // than an exception; iCharDelay and iLineDelay reach only the ASCII sender.
            ModbusSender objModbusSender = null;
            if (objEnumCommunicationType == enumCommunicationType.TCPIP)
            { //Modbus-TCPIP
                objModbusSender = new ModbusTcpIpSender(iSenderId, objRequestBlockingCollection);
            }
            else if (objEnumCommunicationType == enumCommunicationType.ASCII)
            {//Modbus-ASCII
                objModbusSender = new ModbusAsciiSender(iSenderId, objRequestBlockingCollection, iCharDelay, iLineDelay);
            }
            else if (objEnumCommunicationType == enumCommunicationType.RTU)
            {//Modbus-RTU
                objModbusSender = new ModbusRtuSender(iSenderId, objRequestBlockingCollection);
            }
            else if (objEnumCommunicationType == enumCommunicationType.USB)
            {//Modbus-USB
                objModbusSender = new ModbusUsbSender(iSenderId, objRequestBlockingCollection);
            }
            else if (objEnumCommunicationType == enumCommunicationType.FILE)
            {//File
                objModbusSender = new ModbusFileSender(iSenderId, objRequestBlockingCollection);
            }
            return objModbusSender;
        }

        /// <summary>
        /// This method is used to start particular thread here the thread is started using 'ThreadRunFunction' method.
        /// </summary>
        internal void StartThread()
        {
            // Each call makes a new thread and the field keeps only the latest, which is the one
            // ShutdownThread interrupts.
            objThread = new Thread(new ThreadStart(ThreadRunFunction));
            objThread.Start();
        }

        /// <summary>
        /// This method is used to close the thread here the thread is closed using 'ThreadRunFunction' method.
        /// </summary>
        internal void ShutdownThread()
        {
            bThreadRunning = false;
            // StartThread must have run first, or objThread is null; the interrupt ends a wait in
            // TryTake with ThreadInterruptedException, which the inner catch logs before the loop
            // sees the cleared flag and exits.
            objThread.Interrupt();
        }

        /// <summary>
        /// This method is used to Start the thread here the thread is run.
        /// </summary>
        internal void ThreadRunFunction()
        {
            ConnectionInfo objConnectionInfo = null;
            try
            {
                while (bThreadRunning)
                {
                    try
                    {
                        // Cleared before waiting so that, if the wait is interrupted, the catch
                        // below finds no request instead of the previous one, which is already
                        // completed.
                        objModbusRequestConnectionResponseInfo = null;
                        // A timeout of -1 waits with no limit until an item arrives or the thread
                        // is interrupted.
                        Boolean b = objRequestBlockingCollection.TryTake(out objModbusRequestConnectionResponseInfo, -1);   //block until queue contains 'ModbusRequestConnectionResponseInfo' object

                        senderLogger.Info("@ThreadRunFunction = RetrieveTime : " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff"));

                        FutureResponse objModbusFutureResponse = objModbusRequestConnectionResponseInfo.GetModbusFutureResponse();
                        objConnectionInfo = objModbusRequestConnectionResponseInfo.GetConnectionInfo();
                        DalrodorModbusPDU objDalrodorModbusPDU = objModbusRequestConnectionResponseInfo.GetDalrodorModbusPDU();

                        // Framing runs before the state moves to READYTOSEND; if it throws, the
                        // catch fails the response and nothing is sent.
                        byte[] byteArrData = CreateBytes(objDalrodorModbusPDU, objConnectionInfo);

                        objModbusFutureResponse.SetState(enumResponseState.READYTOSEND);

                        byte[] byteArrReceivedData = null;

                        senderLogger.Info("@ThreadRunFunction = ReqData : " + ByteUtility.ByteArrayToString(byteArrData));

                        // With no connection no data is sent and the response is marked failed.
                        if (objConnectionInfo != null)
                            byteArrReceivedData = SendData(objModbusFutureResponse, objConnectionInfo, byteArrData);

                        if (byteArrReceivedData != null)
                            senderLogger.Info("@ThreadRunFunction = ResData : " + ByteUtility.ByteArrayToString(byteArrReceivedData));
                        else
                            senderLogger.Info("@ThreadRunFunction = ResData : null data");

                        // The connection is marked FREE before the response is set so a caller
                        // woken by the response sees a free connection.
                        if (objConnectionInfo != null)
                            objConnectionInfo.SetState(enumState.FREE);
                        UpdateFutureResponse(objModbusFutureResponse, byteArrReceivedData);

                        if (objConnectionInfo != null)
                            objConnectionInfo.SetState(enumState.FREE);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in framing, sending or building the reply ends up here, and
                        // the loop carries on with the next request.
                        senderLogger.Error("@ThreadRunFunction = Exception(InsideWhile) : " + ex.ToString());
                        // A request that failed before its reply was set still gets a failed one.
                        if (objModbusRequestConnectionResponseInfo != null && !objModbusRequestConnectionResponseInfo.GetModbusFutureResponse().IsCompleted())
                            objModbusRequestConnectionResponseInfo.GetModbusFutureResponse().SetFailedResponse();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only if something escapes the inner catch, such as a failure in its own
                // logging; the thread then ends.
                senderLogger.Error("@ThreadRunFunction = Exception(OutsideWhile) : " + ex.ToString());
            }
            finally
            {
                // Frees the last connection this thread used, whether the thread ends by shutdown
                // or by an escaped exception.
                if (objConnectionInfo != null)
                    objConnectionInfo.SetState(enumState.FREE);
            }
        }


        /// <summary>
        /// SendData does all Transport related routines.This routine handles Classes that extend Transport class.
        /// </summary>
        /// <param name="byteArrData"></param>
        /// <returns></returns>
        internal byte[] SendData(FutureResponse objModbusFutureResponse, ConnectionInfo objConnectionInfo, byte[] byteArrData)
        {
            byte[] byteArrReceivedData = null;
            int iRetry = 0;

            try
            {
                // Attempts run while iRetry is below GetRetry(): a value of 3 gives tries 0, 1 and
                // 2, and 0 or less gives none, so null is returned.
                while (iRetry <= objConnectionInfo.GetRetry() - 1)
                {
                    try
                    {
                        // Every path of an attempt, whether success, empty reply or exception,
                        // ends with ReleaseOutputStream, so each GetOutputStream is paired with a
                        // release.
                        Stream objOutputStream = objConnectionInfo.GetOutputStream();

                        // Locking the stream object keeps senders that lock the same stream from
                        // interleaving one request's write and read with another's.
                        lock (objOutputStream)
                        {
                            if (objOutputStream != null)
                            {
                                if (iRetry > 0)
                                {
                                    senderLogger.Info("@SendData = ReqData[Retry(" + iRetry + ")] : " + "Thread sleep 0.5 sec");
                                    // The 500 ms pause comes only before a retry, never before the
                                    // first attempt, and is taken while the stream lock is held.
                                    System.Threading.Thread.Sleep(500);
                                }

                                objModbusFutureResponse.SetState(enumResponseState.OPEN);

                                // Marker for the query log: '-' for types other than TCPIP; for
                                // TCPIP 'M' when byte 7 is 0x2b, 'C' when bytes 8 and 9 are 0x0e
                                // and 0xd7, else 'O'. A TCPIP frame too short for these indexes
                                // throws before anything is written.
                                char comment = '-';
                                if (objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
                                {
                                    comment = 'O';

                                    if (byteArrData[7] == 0x2b)
                                        comment = 'M';
                                    else if (byteArrData[8] == 0x0e && byteArrData[9] == 0xd7)
                                        comment = 'C';
                                }

                                senderLogger.Info("@SendData = ReqData[Retry(" + iRetry + ")] : " + ByteUtility.ByteArrayToString(byteArrData));
                                queryResponseLogger.Info("@ThreadRunFunction = ReqData[Retry(" + iRetry + ")] : ," + comment + "," + ByteUtility.ByteArrayToString(byteArrData));
                            
                                // Counted before the write, so an attempt whose write or read
                                // throws still adds to the total.
                                Interlocked.Increment(ref queryTotalCounter);
                                WriteData(objOutputStream, byteArrData);

                                // ReadData may throw ModbusResponseCheckException when a check on
                                // the reply fails; the catch below turns that into an exception
                                // reply.
                                byteArrReceivedData = ReadData(objOutputStream, objConnectionInfo);

                                if (byteArrReceivedData != null)
                                {
                                    queryResponseLogger.Info("@ThreadRunFunction = ResData[Retry(" + iRetry + ")] : ," + comment + "," + ByteUtility.ByteArrayToString(byteArrReceivedData));
                                    senderLogger.Info("@SendData = ResData[Retry(" + iRetry + ")] : " + ByteUtility.ByteArrayToString(byteArrReceivedData));
                                }
                                else
                                {
                                    queryResponseLogger.Info("@ThreadRunFunction = ResData[Retry(" + iRetry + ")] : ," + comment + ",null");
                                    senderLogger.Info("@SendData = ResData[Retry(" + iRetry + ")] : " + "null");
                                }
                                
                                // Null and empty replies both count as failures and let the loop
                                // try again; only a non-empty reply ends the retries early.
                                if (byteArrReceivedData == null || byteArrReceivedData.Length == 0)
                                {
                                    Interlocked.Increment(ref queryFailCounter);

                                    objConnectionInfo.ReleaseOutputStream();
                                }
                                else
                                {
                                    Interlocked.Increment(ref queryPassCounter);

                                    objConnectionInfo.ReleaseOutputStream();
                                    objModbusFutureResponse.SetState(enumResponseState.SUCCESSFULL);
                                    break;
                                }
                            }
                        }
                    }   //eof try
                    catch (Exception ex)
                    {
                        senderLogger.Error("@SendData = Exception(InsideWhile) : " + ex.ToString());
                        objConnectionInfo.ReleaseOutputStream();
                        // The type test is exact, so a type derived from
                        // ModbusResponseCheckException takes the plain path and leaves the result
                        // as it was.
                        if (ex.GetType() == typeof(ModbusResponseCheckException))
                        {
                            ModbusResponseCheckException mrce = (ModbusResponseCheckException)ex;
                            // The checked frame becomes the reply in Modbus exception form: byte 1
                            // gains 128 and byte 2 holds the code, so function 0x03 becomes 0x83.
                            // No break follows, so a later attempt that reaches ReadData replaces
                            // this frame and sets OPEN again.
                            byteArrReceivedData = mrce.GetResponseFrame();
                            objModbusFutureResponse.SetState(enumResponseState.FAILED);
                            byteArrReceivedData[1] = (byte)(byteArrReceivedData[1] + 128); //Modbus Standard Exception code response
                            byteArrReceivedData[2] = (byte)mrce.GetExceptionCode();
                        }
                    }
                    iRetry++;
                }//eof while
            } 
            catch (Exception ex)
            {
                // Reached when something fails outside an attempt, such as GetRetry itself;
                // whatever result was set so far is returned.
                senderLogger.Error("@SendData = Exception(OutsideWhile) : " + ex.ToString());
            }
            return byteArrReceivedData;
        }


        /// <summary>
        /// At this method we get receive request bytes and generate the particular response instance
        /// </summary>
        /// <param name="objModbusFutureResponse"></param>
        /// <param name="byteArrReceivedData"></param>
        internal void UpdateFutureResponse(FutureResponse objModbusFutureResponse, byte[] byteArrReceivedData)
        {
            // The PDU comes from the current-request field, not from a parameter, so this must run
            // on the sender thread after ThreadRunFunction has set that field.
            DalrodorModbusPDU objDalrodorModbusPDU = objModbusRequestConnectionResponseInfo.GetDalrodorModbusPDU();
            ConnectionInfo objConnectionInfo = objModbusRequestConnectionResponseInfo.GetConnectionInfo();

            try
            {
                //Get particular Response Object depending upon the request(GetInstance does the same)
                ModbusResponse objModbusResponse_Temp = null;
                // All three branches pass the data to GetInsance, even when it is null or empty.
                // Null and empty replies are then marked FAILED, while a non-empty one keeps the
                // state SendData left: SUCCESSFULL, or FAILED after a check exception.
                if (byteArrReceivedData != null)
                {
                    if (byteArrReceivedData.Length != 0)
                    {
                        senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData.Length>0");

                        objModbusResponse_Temp = ModbusResponse.GetInsance(objDalrodorModbusPDU, byteArrReceivedData);
                        objModbusFutureResponse.SetResponse(objModbusResponse_Temp);
                    }
                    else
                    {
                        senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData.Length<=0");

                        objModbusResponse_Temp = ModbusResponse.GetInsance(objDalrodorModbusPDU, byteArrReceivedData);
                        objModbusFutureResponse.SetResponse(objModbusResponse_Temp);
                        objModbusFutureResponse.SetState(enumResponseState.FAILED);
                    }
                }
                else
                {
                    senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData is null");

                    objModbusResponse_Temp = ModbusResponse.GetInsance(objDalrodorModbusPDU, byteArrReceivedData);
                    objModbusFutureResponse.SetResponse(objModbusResponse_Temp);
                    objModbusFutureResponse.SetState(enumResponseState.FAILED);
                }
            }
            catch (Exception ex)
            {
                senderLogger.Error("@UpdateFutureResponse = Exception : " + ex.ToString());
                // The waiting caller still gets a reply, marked failed.
                objModbusFutureResponse.SetFailedResponse();
            }
        }

        // Modbus-TCPIP Transport method to generate byte array
        internal abstract byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo);

        //Modbus-TCPIP method to handle read operation 
        internal abstract byte[] ReadData(Stream objOutputStream, ConnectionInfo objConnectionInfo);

        //Modbus-TCPIP method to handle write operation 
        internal abstract void WriteData(Stream objOutputStream, byte[] byteArrData);

        //Modbus-TCPIP method to get transaction Identifier
        internal abstract UInt16 GetTransactionIdentifier();



        /// <summary>
        /// These read the static counters, so any sender reports totals for all senders;
        /// Interlocked.Increment wraps past int.MaxValue to int.MinValue.
        /// </summary>
        public int GetQueryTotalCounter()
        {
            return queryTotalCounter;
        }
        public int GetQueryPassCounter()
        {
            return queryPassCounter;
        }
        public int GetQueryFailCounter()
        {
            return queryFailCounter;
        }
    }

}
