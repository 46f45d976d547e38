/*
 * Builds Modbus request PDUs for one slave device and submits them on its connection, returning a
 * FutureResponse for each request. Every request method fills the same header fields (device
 * address, function code, serial number and identifier), encodes its arguments as data bytes,
 * marks the connection BUSY and passes the PDU and connection to ModbusTransportService.Submit,
 * which queues the request and returns at once. Multi-byte fields come from BitConverter in host
 * byte order and are reversed when the big-endian flag is set or the connection is TCP/IP. The
 * caller later reads the reply from the returned future.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.dalrodor.comm;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
    public class ModbusDevice
    {
        private ConnectionInfo objConnectionInfo;
        private string strDeviceSerialNumber;
        private int iIdentifier;
        /// <summary>
        /// The constructor always replaces this initial value with its argument.
        /// </summary>
        private byte byteDeviceAddress = 0x3C;
        /// <summary>
        /// Serial number and identifier are copied into every PDU this device builds; they default
        /// to an empty string and 0x4D.
        /// </summary>
        public ModbusDevice(byte byteDeviceAddress, ConnectionInfo objConnectionInfo,
                    string strDeviceSerialNumber = "", int iIdentifier = 0x4D)
        {
            this.byteDeviceAddress = byteDeviceAddress;
            this.objConnectionInfo = objConnectionInfo;
            this.strDeviceSerialNumber = strDeviceSerialNumber;
            this.iIdentifier = iIdentifier;
        }

        public byte GetDeviceAddress()
        {
            return byteDeviceAddress;
        }
        public void SetDeviceAddres(byte byteDeviceAddress)
        {
            this.byteDeviceAddress = byteDeviceAddress;
        }
        public FutureResponse ReadInputRegister(UInt16 usRegisterAddress, UInt16 usRegisterCount)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();
            
            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.ReadInputRegisters;
            // Only this read rejects a connection that is already BUSY; the other request
            // methods set BUSY without checking it first.
            if (objConnectionInfo.GetState() == enumState.BUSY)
                throw new Exception("Connection is busy");
            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);
     
            // BitConverter yields the two bytes in host order. On a little-endian host, address
            // 0x0010 gives {0x10, 0x00}, which the swap below turns into {0x00, 0x10}, high byte
            // first.
            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
            byte[] byteArrRegisterCount = BitConverter.GetBytes(usRegisterCount);
            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
            {
                byteArrRegisterAddress = ByteUtility.ReverseBytes(byteArrRegisterAddress);
                byteArrRegisterCount = ByteUtility.ReverseBytes(byteArrRegisterCount);

            }
            // The data is four bytes: the start address, then the register count.
            byte[] byteArrData = ByteUtility.Combine(byteArrRegisterAddress, byteArrRegisterCount);

            objModbusPDU.SetData(byteArrData);

            // The connection is marked BUSY before submission so that a later ReadInputRegister
            // on the same connection throws instead of queueing.
            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// Builds the same four-byte address-and-count data as ReadInputRegister, under the
        /// read-multiple function code.
        /// </summary>
        public FutureResponse ReadMultipleRegister(UInt16 usRegisterAddress, UInt16 usRegisterCount)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.ReadMultipleRegister;
            
            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);

            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
            byte[] byteArrRegisterCount = BitConverter.GetBytes(usRegisterCount);
            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP) 
            {
                byteArrRegisterAddress = ByteUtility.ReverseBytes(byteArrRegisterAddress);
                byteArrRegisterCount = ByteUtility.ReverseBytes(byteArrRegisterCount);
            }
            byte[] byteArrData = ByteUtility.Combine(byteArrRegisterAddress, byteArrRegisterCount);

            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// The data is the address (2 bytes), the count (2 bytes), a one-byte byte count, then the
        /// register values. byteArrRegisterValues should hold two bytes per register; its length is
        /// not checked against usRegisterCount.
        /// </summary>
        public FutureResponse WriteMultipleRegister(UInt16 usRegisterAddress, UInt16 usRegisterCount, byte[] byteArrRegisterValues)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.WriteMultipleRegister;
            
            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);
           
            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
            byte[] byteArrRegisterCount = BitConverter.GetBytes(usRegisterCount);
            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP) 
            {
                byteArrRegisterAddress = ByteUtility.ReverseBytes(byteArrRegisterAddress);
                byteArrRegisterCount = ByteUtility.ReverseBytes(byteArrRegisterCount); 
            }
            // Register values are swapped under the same rule as the address and count, as
            // WriteSingleRegister does.
            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
            {
                byteArrRegisterValues = ByteUtility.ReverseBytesRegisterWise(byteArrRegisterValues);
            }
            // The byte count is twice the register count truncated to a byte: 10 registers give
            // 20, while 128 registers give 256, which wraps to 0.
            byte byteCount = (byte)(usRegisterCount * 2);
            byte[] byteArrByteCount = { byteCount };

            byte[] byteArrFirstCombined = ByteUtility.Combine(byteArrRegisterAddress, byteArrRegisterCount);
            byte[] byteArrSecondCombined = ByteUtility.Combine(byteArrByteCount, byteArrRegisterValues);
            byte[] byteArrData = ByteUtility.Combine(byteArrFirstCombined, byteArrSecondCombined);
            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// The data is the two-byte address followed by the value bytes as given; no count byte is
        /// added.
        /// </summary>
        public FutureResponse WriteSingleRegister(UInt16 usRegisterAddress, byte[] byteArrRegisterValues)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.WriteSingleRegister;
            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);
            
            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP) {
                byteArrRegisterAddress = ByteUtility.ReverseBytes(byteArrRegisterAddress);
                byteArrRegisterValues = ByteUtility.ReverseBytesRegisterWise(byteArrRegisterValues); 
            }
            byte[] byteArrData = ByteUtility.Combine(byteArrRegisterAddress, byteArrRegisterValues);
            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);
            
            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);                        
            return objFutureResponse;
        }

        /// <summary>
        /// The data is three single bytes (MEI type, read device id code and object id), so no
        /// byte-order handling is needed.
        /// </summary>
        public FutureResponse ReadEncapsulatedInterfaceTransport(byte byteMeiType, byte byteReadDeviceIdCode, byte byteObjectId)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.ReadEncapsulatedInterfaceTransport;

            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);

            byte[] byteArrMEIType = { byteMeiType };
            byte[] byteArrByteReadCode = { byteReadDeviceIdCode };
            byte[] byteArrObjectId = { byteObjectId };
            byte[] byteArrData = ByteUtility.Combine(byteArrMEIType, byteArrByteReadCode, byteArrObjectId);

            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// Sends a single file-record sub-request. The data is a byte count and the reference type,
        /// then the file number, record number and record length at two bytes each.
        /// </summary>
        public FutureResponse ReadFileRecord(byte byteReferenceType, UInt16 usFileNumber, 
            UInt16 usRecordNumber, UInt16 usRecordLength)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.ReadFileRecord;

            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);

            // The leading 7 is the byte count of the one sub-request that follows: one
            // reference-type byte plus three two-byte fields.
            byte[] byteArrSubReq = { 7 };
            byte[] byteArrReferenceType = { byteReferenceType };
            byte[] byteArrFileNumber = BitConverter.GetBytes(usFileNumber);
            byte[] byteArrRecordNumber = BitConverter.GetBytes(usRecordNumber);
            byte[] byteArrRecordLength = BitConverter.GetBytes(usRecordLength);

            if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
            {
                byteArrFileNumber = ByteUtility.ReverseBytes(byteArrFileNumber);
                byteArrRecordNumber = ByteUtility.ReverseBytes(byteArrRecordNumber);
                byteArrRecordLength = ByteUtility.ReverseBytes(byteArrRecordLength);

            }
            byte[] byteArrFirstCombine = ByteUtility.Combine(byteArrSubReq, byteArrReferenceType, byteArrFileNumber);
            byte[] byteArrSecondCombine = ByteUtility.Combine(byteArrRecordNumber, byteArrRecordLength);
            byte[] byteArrData = ByteUtility.Combine(byteArrFirstCombine, byteArrSecondCombine);
            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// Sends several sub-requests in one PDU. Each contributes seven bytes, and they are
        /// concatenated in list order after a single byte-count byte.
        /// </summary>
        public FutureResponse ReadFileRecord(List<FileRecordRequest> lstFileRecordRequest)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();

            byte byteFunctionCode = (byte)ModbusConstants.FunctionCode.ReadFileRecord;

            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);
            
            // Holds the count once every sub-request has been sized.
            byte[] byteArrByteCount = { 0 };
            byte[] byteArrData = null;
            int iToalByteCount = 0;
            for (int i = 0; i < lstFileRecordRequest.Count; i++)
            {
                FileRecordRequest objFileRecordRequest = lstFileRecordRequest[i];
                byte[] byteArrReferenceType = { objFileRecordRequest.GetReferenceType() };
                byte[] byteArrFileNumber = BitConverter.GetBytes(objFileRecordRequest.GetFileNumber());
                byte[] byteArrRecordNumber = BitConverter.GetBytes(objFileRecordRequest.GetRecordNumber());
                byte[] byteArrRecordLength = BitConverter.GetBytes(objFileRecordRequest.GetRecordLength());

                if (ModbusConstants.bBigEndian || objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
                {
                    byteArrFileNumber = ByteUtility.ReverseBytes(byteArrFileNumber);
                    byteArrRecordNumber = ByteUtility.ReverseBytes(byteArrRecordNumber);
                    byteArrRecordLength = ByteUtility.ReverseBytes(byteArrRecordLength);

                }
                byte[] byteArrFirstCombine = ByteUtility.Combine(byteArrReferenceType, byteArrFileNumber);
                byte[] byteArrSecondCombine = ByteUtility.Combine(byteArrRecordNumber, byteArrRecordLength);
                byte[] byteArrCombineTwo = ByteUtility.Combine(byteArrFirstCombine, byteArrSecondCombine);
                iToalByteCount += byteArrCombineTwo.Length;
                if (byteArrData == null)
                    byteArrData = byteArrCombineTwo;
                else
                    byteArrData = ByteUtility.Combine(byteArrData, byteArrCombineTwo);
            }
            // The total is truncated to a byte: 2 requests give 14, while 37 requests give 259,
            // which wraps to 3. With an empty list, byteArrData is still null when Combine
            // prepends the count of 0.
            byteArrByteCount[0] = (byte)iToalByteCount;
            byteArrData = ByteUtility.Combine(byteArrByteCount, byteArrData);
            objModbusPDU.SetData(byteArrData);

            objConnectionInfo.SetState(enumState.BUSY);

            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
        /// <summary>
        /// Passes the caller's function code and data bytes through unchanged, with no byte-order
        /// handling; a null or empty array leaves the PDU data unset.
        /// </summary>
        public FutureResponse UserDefinedFunction(byte byteFunctionCode, byte[] byteArrRegisterValues)
        {
            DalrodorModbusPDU objModbusPDU = new DalrodorModbusPDU();
            objModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objModbusPDU.SetFunctionCode(byteFunctionCode);
            objModbusPDU.SetSerialNumber(strDeviceSerialNumber);
            objModbusPDU.SetIdentifier(iIdentifier);
            if (byteArrRegisterValues != null && byteArrRegisterValues.Length != 0)
            {
                objModbusPDU.SetData(byteArrRegisterValues);
            }
            objConnectionInfo.SetState(enumState.BUSY);
            FutureResponse objFutureResponse = ModbusTransportService.Submit(objModbusPDU, objConnectionInfo);
            return objFutureResponse;

        }
    }
}
