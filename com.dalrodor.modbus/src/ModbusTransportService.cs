/*
 * A single process-wide entry point that queues Modbus requests for a background sender. Submit
 * wraps each PDU, its connection and a new FutureResponse into one queue item and returns the
 * future at once. GetInstance creates the one ModbusSender, hands it that queue and starts its
 * thread; until GetInstance has been called, submitted requests wait in the queue with no
 * consumer. FlushInstance shuts the sender down, so the next GetInstance builds and starts a fresh
 * one on the same queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace com.dalrodor.modbus
{
    using com.dalrodor.comm;

    public class ModbusTransportService
    {
        BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection = new BlockingCollection<ModbusRequestConnectionResponseInfo>();

        IList<ModbusSender> objListSender = new List<ModbusSender>();

        private ModbusTransportService()
        {
            ModbusSender objModbusSender = null;
            // A null placeholder keeps slot 0 present, so GetInstance can assign the sender by
            // index.
            objListSender.Add(objModbusSender);
        } 

        static ModbusTransportService objModbusTransportService = new ModbusTransportService();
        
        /// <summary>
        /// Makes a repeat call to GetInstance return without creating another sender; only
        /// FlushInstance clears it.
        /// </summary>
        static Boolean bIsObjectCreated = false;

        /// Used by the application to submit Request.
        /// Returns a handle (FutureResponse) which could be used later 
        /// to retrieve the response asynchronously.
        internal static FutureResponse Submit(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo)
        {
            FutureResponse objFutureResponse = FutureResponse.Create();
            
            ModbusRequestConnectionResponseInfo objModbusRequestConnectionResponseInfo = new ModbusRequestConnectionResponseInfo();
            objModbusRequestConnectionResponseInfo.SetDalrodorModbusPDU(objDalrodorModbusPDU);
            objModbusRequestConnectionResponseInfo.SetModbusFutureResponse(objFutureResponse);
            objModbusRequestConnectionResponseInfo.SetConnectionInfo(objConnectionInfo);
            // The queue is created without a capacity bound, so the infinite timeout of -1 does
            // not make the add wait.
            objModbusTransportService.objRequestBlockingCollection.TryAdd(objModbusRequestConnectionResponseInfo, -1);
            return objFutureResponse;
        }

        /**
        * Should be called to Intialize the system with Send/Receive delays on basis of 
        * Device types
        */
        public static ModbusTransportService GetInstance(enumCommunicationType objEnumCommunicationType, int iCharDelay, int iLineDelay)
        {
            if (bIsObjectCreated)
                return objModbusTransportService;
            bIsObjectCreated = true;
            // The communication type and delays passed on the first call set up the sender; later
            // calls return early and ignore their arguments.
            ModbusSender objModbusSender = ModbusSender.CreateSender(0,objEnumCommunicationType, 
                                            objModbusTransportService.objRequestBlockingCollection,
                                            iCharDelay, iLineDelay);
            objModbusTransportService.objListSender[0] = objModbusSender;
            objModbusTransportService.objListSender[0].StartThread();
            return objModbusTransportService;
        }
        
        public void FlushInstance()
        {
            foreach (ModbusSender objModbusSender in objListSender)
                objModbusSender.ShutdownThread();
            bIsObjectCreated = false;
        }
    }

}
