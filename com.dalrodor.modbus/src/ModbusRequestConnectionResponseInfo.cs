/*
 * Bundles one submitted request: the PDU to send, the connection to send it on, and the
 * FutureResponse that will receive its reply. ModbusTransportService.Submit fills all three fields
 * and puts the bundle on its request queue, so the thread that takes it from there has what it
 * needs to send the request and complete the future.
 */
namespace com.dalrodor.modbus
{
    using com.dalrodor.comm;
    
    /// <summary>
    /// Internal class to store Request, Response channel.
    /// </summary>
    class ModbusRequestConnectionResponseInfo
    {        
        private DalrodorModbusPDU objDalrodorModbusPDU;
        private ConnectionInfo objConnectionInfo;
        private FutureResponse objModbusFutureResponse;
        internal ModbusRequestConnectionResponseInfo()
        {
        }

        internal DalrodorModbusPDU GetDalrodorModbusPDU()
        {
            return objDalrodorModbusPDU;
        }
        internal void SetDalrodorModbusPDU(DalrodorModbusPDU objDalrodorModbusPDU)
        {
            this.objDalrodorModbusPDU = objDalrodorModbusPDU;
        }

        internal ConnectionInfo GetConnectionInfo()
        {
            return objConnectionInfo;
        }
        internal void SetConnectionInfo(ConnectionInfo objConnectionInfo)
        {
            this.objConnectionInfo = objConnectionInfo;
        }

        internal FutureResponse GetModbusFutureResponse()
        {
            return objModbusFutureResponse;
        }
        internal void SetModbusFutureResponse(FutureResponse objModbusFutureResponse)
        {
            this.objModbusFutureResponse = objModbusFutureResponse;
        }
    }
}
