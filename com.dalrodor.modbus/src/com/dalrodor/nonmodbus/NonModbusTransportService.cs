/*
 * Runs a single background sender that takes queued requests in order and exchanges them over a
 * connection. Submit wraps a PDU, a fresh FutureResponse and the connection into one queue item.
 * GetInstance, on its first call or the first after FlushInstance, creates a sender of the
 * requested communication type in slot 0 and starts its thread. That thread has its subclass turn
 * each PDU into bytes, writes and reads with retries under a lock on the connection's stream,
 * builds a Response from the reply, stores it in the FutureResponse and sets the connection FREE.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.IO;

using System.Threading;

using com.dalrodor.comm;
using com.dalrodor.modbus;
using com.dalrodor.util;
using lg = log4net;

namespace com.dalrodor.nonmodbus {
    public class NonModbusTransportService
    {
        /// <summary>
        /// Created once by the static initializer; its constructor puts a null placeholder in slot
        /// 0 for GetInstance to replace.
        /// </summary>
        private static NonModbusTransportService objNonModbusTransportService = new NonModbusTransportService();
        /// <summary>
        /// Guards sender creation; FlushInstance clears it so that the next GetInstance creates and
        /// starts a new sender.
        /// </summary>
        private static bool bIsObjectCreated = false;
		/// <summary>
		/// An unbounded FIFO queue shared with the sender. It belongs to the singleton, so items
		/// still queued survive FlushInstance and wait for the next sender.
		/// </summary>
		private BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection = new BlockingCollection<ModbusRequestConnectionResponseInfo>();
        private IList<NonModbusSender> objListSender = new List<NonModbusSender>();

        private NonModbusTransportService() {
            
			NonModbusSender objModbusSender;
            objModbusSender = null;
            objListSender.Add(objModbusSender);
        }

		internal static FutureResponse Submit (DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo) {
			FutureResponse objFutureResponse = FutureResponse.Create ();
            ModbusRequestConnectionResponseInfo objModbusRequestConnectionResponseInfo = new ModbusRequestConnectionResponseInfo();
			objModbusRequestConnectionResponseInfo.SetDalrodorModbusPDU (objDalrodorModbusPDU);
			objModbusRequestConnectionResponseInfo.SetModbusFutureResponse (objFutureResponse);
			objModbusRequestConnectionResponseInfo.SetConnectionInfo (objConnectionInfo);
			// With no bound on the queue, the add does not wait despite the infinite timeout. An
			// item submitted before any sender starts waits in the queue.
			objNonModbusTransportService.objRequestBlockingCollection.TryAdd (objModbusRequestConnectionResponseInfo, -1);
            return objFutureResponse;
        }
        public static NonModbusTransportService GetInstance(enumCommunicationType objEnumCommunicationType, int iCharDelay, int iLineDelay)
        {
            // Once the service is created, later calls return it and ignore their communication
            // type and delays.
            if(bIsObjectCreated)return objNonModbusTransportService;
			
			bIsObjectCreated = true;
			// CreateSender returns null for a type it does not handle, and the StartThread call
			// then throws.
			NonModbusSender objModbusSender = NonModbusSender.CreateSender(0, objEnumCommunicationType, objNonModbusTransportService.objRequestBlockingCollection , iCharDelay , iLineDelay);
			objNonModbusTransportService.objListSender[0] = objModbusSender;
			objNonModbusTransportService.objListSender[0].StartThread();
			
            return objNonModbusTransportService;
        }

		/// <summary>
		/// Each sender gets a stop flag and an interrupt. The list keeps its entries, and slot 0 is
		/// replaced on the next GetInstance.
		/// </summary>
		public void FlushInstance () {
			foreach (NonModbusSender objNonModbusSender in objListSender) {
				objNonModbusSender.ShutdownThread ();
			}

			bIsObjectCreated = false;
		}
	}

	/// <summary>
	/// An abstract worker that drains the shared queue on its own thread. The protocol-specific
	/// subclass builds the request bytes and does the stream writes and reads.
	/// </summary>
	internal abstract class NonModbusSender {
		/// <summary>
		/// The counters are static, so they add up across every sender, and are updated
		/// atomically.
		/// </summary>
		private static int queryTotalCounter = 0;
		private static int queryPassCounter = 0;
		private static int queryFailCounter = 0;

		/// <summary>
		/// SenderLogger gets step-by-step diagnostics; QueryResponseLogger gets one comma-separated
		/// line per request or reply attempt, with a type letter.
		/// </summary>
		private static lg.ILog senderLogger = lg.LogManager.GetLogger ("SenderLogger");
		private static lg.ILog queryResponseLogger = lg.LogManager.GetLogger ("QueryResponseLogger");

        /// <summary>
        /// The item being processed. UpdateFutureResponse reads the PDU and connection from here,
        /// so ThreadRunFunction must set it before calling that method.
        /// </summary>
        public ModbusRequestConnectionResponseInfo objModbusRequestConnectionResponseInfo;
		private BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection;

		private int iSenderId = 0;
		/// <summary>
		/// Cleared by ShutdownThread and checked at the top of each pass of the loop.
		/// </summary>
		private bool bThreadRunning = true;
		private Thread objThread;

		internal NonModbusSender (int iSenderId,	BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection) {
			this.iSenderId = iSenderId;
			this.objRequestBlockingCollection = objRequestBlockingCollection;
		}

		/// <summary>
		/// Picks the subclass from the communication type. Only the ASCII sender takes the
		/// character and line delays, and a type with no branch gives null.
		/// </summary>
		internal static NonModbusSender CreateSender (int iSenderId, enumCommunicationType objEnumCommunicationType, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection, int iCharDelay , int iLineDelay) {
			NonModbusSender objModbusSender = null;
			if (objEnumCommunicationType == enumCommunicationType.TCPIP) objModbusSender = new NonModbusTcpIpSender (iSenderId, objRequestBlockingCollection);
			else if (objEnumCommunicationType == enumCommunicationType.ASCII) objModbusSender = new NonModbusAsciiSender (iSenderId, objRequestBlockingCollection, iCharDelay , iLineDelay);
			else if (objEnumCommunicationType == enumCommunicationType.RTU) objModbusSender = new NonModbusRtuSender (iSenderId, objRequestBlockingCollection );
			else if (objEnumCommunicationType == enumCommunicationType.USB) objModbusSender = new NonModbusUsbSender (iSenderId, objRequestBlockingCollection);
			else if (objEnumCommunicationType == enumCommunicationType.FILE) objModbusSender = new NonModbusFileSender (iSenderId, objRequestBlockingCollection);

			return objModbusSender;
		}

		internal void StartThread () {
			objThread = new Thread (this.ThreadRunFunction);
			objThread.Start ();
		}

		internal void ShutdownThread () {
			bThreadRunning = false;
			// The interrupt wakes a thread blocked in TryTake or Thread.Sleep, so it reaches the
			// loop check and sees the cleared flag.
			objThread.Interrupt ();
		}

		/*
		Senario: How the thread works?
			Consider that there are two devices D1 and D2.
				1st :Accept request to communicate with device D1 and get PDU1 to be communicate.
				2nd :Find out what is communication type and device connection information.
				3rd :Call SendData function. And continue from 1st step until ThreadRunning==True
		*/
		internal void ThreadRunFunction () {
			ConnectionInfo objConnectionInfo = null;
			try {
                while(bThreadRunning) {
					try {
                        // Reset so that, if TryTake is interrupted, the catch below does not touch
                        // the previous request's FutureResponse.
                        objModbusRequestConnectionResponseInfo = null;      // null previously taken content
                        // Blocks with no time limit until a request arrives. A shutdown interrupt
                        // lands in the inner catch, after which the loop condition ends the
                        // thread.
                        bool bStatus = objRequestBlockingCollection.TryTake(out objModbusRequestConnectionResponseInfo, -1);
                        #region LogsOperation
                        // Logs : (DD-MM-YY HH:mm:ss:fff) Thread Run function start
                        senderLogger.Info("@ThreadRunFunction = RetrieveTime : " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff"));
                        #endregion
                        
                        FutureResponse objModbusFutureResponse = objModbusRequestConnectionResponseInfo.GetModbusFutureResponse();
                        objConnectionInfo = objModbusRequestConnectionResponseInfo.GetConnectionInfo();

                        DalrodorModbusPDU objDalrodorModbusPDU = objModbusRequestConnectionResponseInfo.GetDalrodorModbusPDU();
                        // create request PDU
                        byte[] byteArrData = CreateBytes(objDalrodorModbusPDU);
                        // The state moves from READYTOSEND here to OPEN on each attempt in
                        // SendData, then to SUCCESSFULL or FAILED.
                        objModbusFutureResponse.SetState(enumResponseState.READYTOSEND);

						byte[] byteArrReceivedData = null;
						#region LogsOperation
						// Logs : (Data Frame for Non Modbus Client)
						senderLogger.Info("@ThreadRunFunction = ReqData : " + ByteUtility.ByteArrayToString(byteArrData));
						#endregion
                        // With no connection nothing is sent and the reply is marked failed.
                        if (objConnectionInfo != null)
                            byteArrReceivedData = SendData(objModbusFutureResponse, objConnectionInfo, byteArrData);

						#region LogsOperation
						// Logs : (Data Frame for Non Modbus Client)
						if (byteArrReceivedData!=null) senderLogger.Info("@ThreadRunFunction = ResData : " +  ByteUtility.ByteArrayToString (byteArrReceivedData));
						else senderLogger.Info("@ThreadRunFunction = ResData : null data");
						#endregion

                        // The connection is freed both before and after UpdateFutureResponse, so
                        // it is already FREE when the reply is stored in the FutureResponse.
                        if (objConnectionInfo != null)
                            objConnectionInfo.SetState(enumState.FREE);
						UpdateFutureResponse (objModbusFutureResponse, byteArrReceivedData);

						if (objConnectionInfo != null)
							objConnectionInfo.SetState (enumState.FREE);
                    } catch(Exception e) {
                        senderLogger.Error ("@ThreadRunFunction = Exception(InsideWhile) : " + e.ToString ());
                        // A request that failed before its reply was set still gets a failed one.
                        if (objModbusRequestConnectionResponseInfo != null && !objModbusRequestConnectionResponseInfo.GetModbusFutureResponse().IsCompleted())
                            objModbusRequestConnectionResponseInfo.GetModbusFutureResponse().SetFailedResponse();
                    }
                }
            } catch(Exception e) {
				// Reached only by errors outside the per-request try. The finally frees the last
				// connection used, so it is not left BUSY.
				senderLogger.Error ("@ThreadRunFunction = Exception(OutsideWhile) : " + e.ToString ());
            } finally {
				if(objConnectionInfo!=null) objConnectionInfo.SetState (enumState.FREE);
			}
        }

		/// <summary>
		/// Makes up to GetRetry() attempts: with a retry count of 3, i runs 0, 1 and 2, and with 0
		/// nothing is sent and null is returned. The first non-empty reply ends the loop; otherwise
		/// the result of the last attempt is returned.
		/// </summary>
		internal byte[] SendData (FutureResponse objModbusFutureResponse, ConnectionInfo objConnectionInfo, byte[] byteArrData) {
			byte[] byteArrReceivedData = null;
			int i = 0;
			try {
				while (i<=objConnectionInfo.GetRetry()-1) {
					try {
						Stream objOutputStream = objConnectionInfo.GetOutputStream();
						// The lock serializes this exchange with any other code that locks the
						// same stream object.
						lock (objOutputStream) {
							if (objOutputStream != null) {
								// Every attempt after the first waits 500 ms before writing.
								if (i > 0) {
									senderLogger.Info ("@SendData = ReqData[Retry(" + i + ")] : Thread sleep 0.5 sec");
									Thread.Sleep (500);
								}

								objModbusFutureResponse.SetState (enumResponseState.OPEN);

								// Sets the type letter for the query log. It is '-' for non-TCP
								// links. For TCP it is 'M' when byte 7, the function code position
								// after the 7-byte Modbus TCP header, is 0x2B, 'C' for the given
								// pair at bytes 8 and 9, and 'O' otherwise. A TCP frame too short
								// for these indexes throws, and the inner catch treats that as a
								// failed attempt.
								char cType = '-';
								if (objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP) {
									cType = 'O';

									if (byteArrData [7] == 0x2B)
										cType = 'M';
									else if (byteArrData [8] == 0x0E && byteArrData [9] == 0xD7)
										cType = 'C';
								}
								
								#region LogsOperation
								// Logs : (Data Frame to and from Non Modbus Client's device)
								senderLogger.Info("@SendData = ReqData[Retry(" + i + ")] : " + ByteUtility.ByteArrayToString (byteArrData));
								queryResponseLogger.Info ("@ThreadRunFunction = ReqData[Retry(" + i + ")] : ," + cType + "," + ByteUtility.ByteArrayToString (byteArrData));
								
								// Counted once per attempt, so one request that fails 3 attempts
								// adds 3 here and 3 to the fail count.
								Interlocked.Increment(ref queryTotalCounter);
								#endregion

								// Write data on streams
								WriteData (objOutputStream, byteArrData);
								// Waiting for receive response
								byteArrReceivedData = ReadData (objOutputStream);

								// (Do Logging)
								if (byteArrReceivedData != null) {
									#region LogsOperation
									queryResponseLogger.Info ("@ThreadRunFunction = ResData[Retry(" + i + ")] : ," + cType + "," + ByteUtility.ByteArrayToString (byteArrReceivedData));

									// Logs : (Data Frame to and from Non Modbus Client's device)
									senderLogger.Info ("@SendData = ResData[Retry(" + i + ")] : " + ByteUtility.ByteArrayToString (byteArrReceivedData));
									#endregion
								}
								else {
									#region LogsOperation
									queryResponseLogger.Info ("@ThreadRunFunction = ResData[Retry(" + i + ")] : ," + cType + ",null");
									senderLogger.Info("@SendData = ResData[Retry(" + i + ")] : null");
									#endregion
								}

								// A reply counts as success only when it has at least one byte;
								// null and empty both lead to another attempt.
								if (byteArrReceivedData != null && byteArrReceivedData.Length > 0) {
									Interlocked.Increment(ref queryPassCounter);
									objConnectionInfo.ReleaseOutputStream ();
									objModbusFutureResponse.SetState (enumResponseState.SUCCESSFULL);
                                    break;
                                }
								Interlocked.Increment(ref queryFailCounter);
								objConnectionInfo.ReleaseOutputStream ();
							}
						}
                    } catch(Exception e) {
						senderLogger.Error ("@SendData = Exception(InsideWhile) : " + e.ToString());

						objConnectionInfo.ReleaseOutputStream();
						// The check is an exact type match, so subclasses of
						// ModbusResponseCheckException take the plain path.
						if (e.GetType () == typeof(ModbusResponseCheckException)) {
							ModbusResponseCheckException objModbusResponseCheckException = (ModbusResponseCheckException)e;
							byteArrReceivedData = objModbusResponseCheckException.GetResponseFrame();
							objModbusFutureResponse.SetState (enumResponseState.FAILED);

							// Create response frame from where exception occured using function code and exception code.
							// Make function code fault
							byteArrReceivedData[1] = (byte) (byteArrReceivedData[1] + 128);				
							byteArrReceivedData[2] = (byte) objModbusResponseCheckException.GetExceptionCode();
						}
                    }
                    i = i + 1;
                }
			} catch (Exception e) {
				senderLogger.Error ("@SendData = Exception(OutsideWhile) : " + e.ToString ());
            }

            
			return byteArrReceivedData;
		}

		/// <summary>
		/// Builds a Response through Response.GetInsance for every outcome, including null and
		/// empty data, and stores it. For null or empty data the state is then set FAILED; for a
		/// non-empty reply no state is set here, so it stays as SendData left it.
		/// </summary>
		internal void UpdateFutureResponse (FutureResponse objModbusFutureResponse, byte[] byteArrReceivedData) {
			DalrodorModbusPDU objDalrodorModbusPDU = objModbusRequestConnectionResponseInfo.GetDalrodorModbusPDU();
			ConnectionInfo objConnectionInfo = objModbusRequestConnectionResponseInfo.GetConnectionInfo();

			try {
				Response objModbusResponse = null;
				if (byteArrReceivedData != null) {
					if (byteArrReceivedData.Length > 0) {
						senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData.Length>0");

						objModbusResponse = Response.GetInsance (objDalrodorModbusPDU, byteArrReceivedData, objConnectionInfo);
						objModbusFutureResponse.SetResponse (objModbusResponse);
					}
					else {
						senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData.Length<=0");
						objModbusResponse = Response.GetInsance (objDalrodorModbusPDU, byteArrReceivedData, objConnectionInfo);
						objModbusFutureResponse.SetResponse (objModbusResponse);
						objModbusFutureResponse.SetState(enumResponseState.FAILED);
					}
				}
                else
                {
                    senderLogger.Info("@UpdateFutureResponse = byteArrReceivedData is null");
					objModbusResponse = Response.GetInsance (objDalrodorModbusPDU, byteArrReceivedData, objConnectionInfo);
					objModbusFutureResponse.SetResponse (objModbusResponse);
					objModbusFutureResponse.SetState (enumResponseState.FAILED);
				}
			} catch (Exception e) {
				senderLogger.Error ("@UpdateFutureResponse = Exception : " + e.ToString());
				// The waiting caller still gets a reply, marked failed.
				objModbusFutureResponse.SetFailedResponse();
			}
		}
        #region Non_Modbus_Implement_Abstract_method
        // [IMPLEMENT OUT OF THE BOX] : CREATE BYTES
        internal abstract byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU);
        // [IMPLEMENT OUT OF THE BOX] : READ DATA FROM STREAM
        internal abstract byte[] ReadData(Stream objOutputStream);
        // [IMPLEMENT OUT OF THE BOX] : WRITE DATA ONTO STREAM
        internal abstract void WriteData(Stream objOutputStream, byte[] byteArrData);
        // [IMPLEMENT OUT OF THE BOX] : ABSTRACT FUNCTION relating for all type of response data.
        internal abstract ushort GetTransactionIdentifier();
#endregion

        /// <summary>
        /// Attempts that throw after being counted add to neither pass nor fail, so this total can
        /// exceed their sum.
        /// </summary>
        public int GetQueryTotalCounter () {
			return queryTotalCounter;
		}

		public int GetQueryPassCounter () {
			return queryPassCounter;
		}
		
		public int GetQueryFailCounter () {
			return queryFailCounter;
		}
	}
}
