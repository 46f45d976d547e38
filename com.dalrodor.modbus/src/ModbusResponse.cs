/*
 * Turns a raw reply frame into a typed response object, chosen by the frame's function code
 * checked against the code of the request that was sent. Byte 1 of the frame is taken as the
 * function code, so frames are laid out as address, function code, then payload. Exception
 * replies, mismatched codes, user-defined codes and each known function get their own subclass;
 * any other code becomes a plain successful ModbusResponse, and a missing frame becomes a FAILED
 * one. A separate exception type carries a frame together with an exception code.
 */
namespace com.dalrodor.modbus
{
    using System;
    using com.dalrodor.comm;
    /// <summary>
    /// ModbusResponse and its child class handle the Modbus-Response. 
    /// </summary>

    public class ModbusResponse : Response
    {
        private enumResponseState enumResponseStateValue;
       
        public ModbusResponse()
        {
        }
        /// <summary>
        /// The checks run in order: exception code, mismatched code, user-defined range, then known
        /// codes, and the first match decides the type. A null or empty frame skips them all and
        /// yields a FAILED response. A non-empty frame shorter than two bytes throws
        /// IndexOutOfRangeException when the function code is read.
        /// </summary>
        public static ModbusResponse GetInsance(DalrodorModbusPDU objDalrodorModbusPDU, byte[] byteArrResponseFrame)
        {
            ModbusResponse objModbusResponse = new ModbusResponse();
            if (byteArrResponseFrame != null && byteArrResponseFrame.Length != 0)
            {
                byte byteFunctionCode = byteArrResponseFrame[1];
                //Response Belongs to Exception group 
                if (byteFunctionCode < 0)
                {
                    return new ExceptionResponse(byteArrResponseFrame);
                }
                // A slave signals an exception by returning the request's function code plus 0x80;
                // for example, a request with code 4 is answered with 0x84.
                if (byteFunctionCode == objDalrodorModbusPDU.GetFunctionCode() + 0x80)
                {
                    return new ExceptionResponse(byteArrResponseFrame);
                }
                if (byteFunctionCode != objDalrodorModbusPDU.GetFunctionCode())
                {
                    // A reply for some other function is rewritten in place to carry exception
                    // code WrongFunctionCode in byte 2, which changes the caller's array.
                    byteArrResponseFrame[2] = (byte)ModbusConstants.ExceptionCode.WrongFunctionCode;
                    return new ExceptionResponse(byteArrResponseFrame);
                }
                //Response Belongs to UserDefined Group
                if (byteFunctionCode >= ModbusConstants.bUserDefinedFunctionStartFrom_0 && byteFunctionCode <= ModbusConstants.bUserDefinedFunctionEndTo_0
                    || (byteFunctionCode >= ModbusConstants.bUserDefinedFunctionStartFrom_1 && byteFunctionCode <= ModbusConstants.bUserDefinedFunctionEndTo_1))
                {
                    return new UserDefinedFunctionResponse(byteArrResponseFrame);
                }

                else
                {
                    switch (byteFunctionCode)
                    {
                        case (byte)ModbusConstants.FunctionCode.ReadMultipleRegister:
                            return new ReadMultipleRegisterResponse(byteArrResponseFrame);
                        case (byte)ModbusConstants.FunctionCode.ReadInputRegisters:
                            return new ReadInputRegisterResponse(byteArrResponseFrame);
                        case (byte)ModbusConstants.FunctionCode.WriteSingleRegister:
                            return new WriteSingleRegisterResponse(byteArrResponseFrame);
                        case (byte)ModbusConstants.FunctionCode.WriteMultipleRegister:
                            return new WriteMultipleRegisterResponse(byteArrResponseFrame);
                        case (byte)ModbusConstants.FunctionCode.ReadEncapsulatedInterfaceTransport:
                            return new ReadEncapsulatedInterfaceTransportResponse(byteArrResponseFrame);
                        case (byte)ModbusConstants.FunctionCode.ReadFileRecord:
                            return new ReadFileRecordResponse(byteArrResponseFrame);
                        // A code with no dedicated class keeps the raw frame and is marked
                        // SUCCESSFULL.
                        default:
                            objModbusResponse = new ModbusResponse();
                            objModbusResponse.SetFrame(byteArrResponseFrame);
                            objModbusResponse.SetState(enumResponseState.SUCCESSFULL);
                            return objModbusResponse;
                    }
                }
            }
            objModbusResponse = new ModbusResponse();
            objModbusResponse.SetState(enumResponseState.FAILED);
            return objModbusResponse;
        }
        public bool HasException()
        {
            return false;
        }

    }
    /// <summary>
    /// Class ModbusResponseException handly all exception created wrt to response.
    /// </summary>
    class ModbusResponseCheckException : Exception
    {
        /// <summary>
        /// Together with the frame, this carries the code a check failed with; the one-argument
        /// constructor leaves it at the enum's default value.
        /// </summary>
        private ModbusConstants.ExceptionCode enumExceptionCode;
        private byte[] byteArrResponseFrame = null;
        internal ModbusResponseCheckException(byte[] byteArrResponseFrame, ModbusConstants.ExceptionCode exceptionCode)
        {
            this.byteArrResponseFrame = byteArrResponseFrame;
            this.enumExceptionCode = exceptionCode;
        }
        internal ModbusResponseCheckException(byte[] byteArrResponseFrame)
        {
            this.byteArrResponseFrame = byteArrResponseFrame;
        }
        internal byte[] GetResponseFrame()
        {
            return byteArrResponseFrame;
        }
        /// <summary>
        /// Returns the exception code's enum name, not Exception.Message.
        /// </summary>
        internal string GetMessage()
        {
            return enumExceptionCode.ToString();
        }
        internal ModbusConstants.ExceptionCode GetExceptionCode()
        {
            return enumExceptionCode;
        }
        public byte GetExceptioncode { get; set; }

    }
}
