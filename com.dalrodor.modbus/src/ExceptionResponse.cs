/*
 * Reads a Modbus exception reply. After the inherited SetFrame parses the frame, the first byte
 * read from its data stream is kept as the exception code, which is given back raw or cast to
 * ModbusConstants.ExceptionCode.
 */
using com.dalrodor.util;

namespace com.dalrodor.modbus {
    public class ExceptionResponse : ModbusResponse
    {
        // Start DalrodorNo : 20121118005
        private byte byteExceptionCode;

        internal ExceptionResponse(byte[] byteArrResponseFrame)
        {
            SetFrame(byteArrResponseFrame);
            this.byteExceptionCode = (byte)dataStream.ReadByte();
        }

        public byte GetExceptioncode() { return byteExceptionCode; }

        /// <summary>
        /// A byte with no named member still casts, giving an unnamed enum value.
        /// </summary>
        public ModbusConstants.ExceptionCode GetEnumExceptionCode() { return (ModbusConstants.ExceptionCode)byteExceptionCode; }
        // End DalrodorNo : 20121118005

        // Start DalrodorNo : 20121118004
        public bool LogResponse()
        {
            return true;
        }
        // End DalrodorNo : 20121118004
    }
}
