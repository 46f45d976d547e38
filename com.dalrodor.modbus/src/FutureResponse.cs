/*
 * Hands a request's reply from the thread that produces it to the thread that asks for it. A
 * producer calls SetResponse or SetFailedResponse once, and a consumer blocks in one of the
 * GetModbusResponse methods, which wait on the object's own monitor until SetResponse pulses it.
 * The bCompleted flag is read and written under that lock, so a getter that arrives after the
 * reply skips waiting. A separate state value, set through SetState, records FAILED apart from
 * whatever reply is stored.
 */
using System;
using System.Threading;
using com.dalrodor.comm;

namespace com.dalrodor.modbus
{
    public class FutureResponse
    {
        /// <summary>
        /// Set true by SetResponse and by either getter; those paths change it while holding the
        /// lock on this.
        /// </summary>
        private bool bCompleted = false;

        private enumResponseState enumResponseStateValue;
        
        private Response objResponse = null;
        private static log4net.ILog modbusFutureResponseLogger = log4net.LogManager.GetLogger("ModbusFutureResponseLogger");

        internal FutureResponse()
        {

        }

        internal static FutureResponse Create()
        {
            FutureResponse objFutureResponse = new FutureResponse();
            return objFutureResponse;
        }
        internal Response GetResponse()
        {
            return objResponse;
        }
        internal ModbusResponse GetModbusResponse()
        {
            // This is a plain cast: a reply of another Response type throws InvalidCastException,
            // and a missing reply comes back as null.
            return (ModbusResponse)objResponse;
        }
        internal DownloadResponse GetDownloadResponse()
        {
            return (DownloadResponse)objResponse;
        }

        private bool isDownloadResponse()
        {
            // The type comparison is exact, so a subclass of the compared type gives false;
            // objResponse must be set, because GetType on null throws.
            return (objResponse.GetType() == typeof(DownloadResponse));
        }
        private bool isModbusResponse()
        {
            return (objResponse.GetType() == typeof(ModbusResponse));
        }
        internal void SetResponse(Response objResponse)
        {
            
            modbusFutureResponseLogger.Info("@SetModbusResponse = SetModbusResponse is called..." + GetHashCode());
            // Only a second non-null reply is refused, and this check runs before the lock is
            // taken.
            if (this.objResponse != null)
                throw new Exception("Response already set.");
            lock (this)
            {
                // A null argument stores nothing but still completes the future and wakes the
                // waiters, who then receive null.
                if (objResponse != null)
                {
                    this.objResponse = objResponse;
                    bCompleted = true;
                    modbusFutureResponseLogger.Info("@SetModbusResponse = SetModbusResponse is before notify(inside if objResponse!=null..." + GetHashCode());

                }
                bCompleted = true;
                // The getters check bCompleted before waiting, so a reply set first is not missed.
                Monitor.PulseAll(this);
                modbusFutureResponseLogger.Info("@SetModbusResponse = SetModbusResponse is after notify" + GetHashCode());
            }
        } // end SetModbusResponse

        /// <summary>
        /// Completes a request that no reply could be made for: a failed response, unless one was
        /// already set, and the failed state.
        /// </summary>
        internal void SetFailedResponse()
        {
            ModbusResponse objFailedResponse = new ModbusResponse();
            objFailedResponse.SetState(enumResponseState.FAILED);
            if (!IsCompleted())
                SetResponse(objFailedResponse);
            SetState(enumResponseState.FAILED);
        }

        public Response GetModbusResponseWithoutTimeout()
        {
            modbusFutureResponseLogger.Info("@GetModbusResponseWithoutTimeout = Before Wait On FutureResponse(outside Lock)" + GetHashCode());
            lock (this)
            {
                modbusFutureResponseLogger.Info("@GetModbusResponseWithoutTimeout = Before Wait On FutureResponse(inside Lock)" + GetHashCode());
                // A reply set before this call has already pulsed, so it is not waited for.
                if (!bCompleted)
                    Monitor.Wait(this);
                modbusFutureResponseLogger.Info("@GetModbusResponseWithoutTimeout = After Wait On FutureResponse" + GetHashCode());
                bCompleted = true;
                return objResponse;
            }
        }
        /// <summary>
        /// lTimeOut is in milliseconds, as Monitor.Wait takes it; if it elapses before SetResponse
        /// runs, the method returns whatever objResponse holds, which is null when no reply came.
        /// </summary>
        public Response GetModbusResponseWithTimeout(int lTimeOut)
        {
            modbusFutureResponseLogger.Info("@GetModbusResponseWithTimeout = Before Wait On FutureResponse(outside Lock)" + GetHashCode());
            lock (this)
            {
                modbusFutureResponseLogger.Info("@GetModbusResponseWithTimeout = Before Wait On FutureResponse" + GetHashCode());
                if (!bCompleted)
                    Monitor.Wait(this, lTimeOut);
                modbusFutureResponseLogger.Info("@GetModbusResponseWithTimeout = After Wait On FutureResponse(inside Lock)" + GetHashCode());
                bCompleted = true;
                return objResponse;
            }
        }
        
        public bool IsCompleted()
        {
            return bCompleted;
        }

        public enumResponseState GetState()
        {
            return this.enumResponseStateValue;
        }
        internal void SetState(enumResponseState enumResponseStateValue)
        {
            this.enumResponseStateValue = enumResponseStateValue;
        }
    }
}
