/*
 * Builds request PDUs for the device address it holds. Each method sets the address and a function
 * code, packs its arguments into the data bytes, and passes the PDU to
 * NonModbusTransportService.Submit. It then returns the FutureResponse that will carry the reply.
 * 16-bit values come from BitConverter in host byte order and are reversed when
 * ModbusConstants.bBigEndian is set or the connection type is FILE. ReadInputRegister is the one
 * method that refuses to send while the connection is BUSY; the others send regardless.
 */
using System;

using com.dalrodor.comm;
using System.Collections.Generic;
using com.dalrodor.util;

namespace com.dalrodor.nonmodbus {

	/// <summary>
	/// Builds request PDUs for one device address and hands them to NonModbusTransportService,
	/// which queues them for the background sender. Every request method marks the connection BUSY
	/// before submitting, and the sender sets it back to FREE after the reply is handled.
	/// </summary>
	public class NonModbusDevice {
		/// <summary>
		/// Shared with the sender thread, which uses its stream and type and sets its state back to
		/// FREE.
		/// </summary>
		private ConnectionInfo objConnectionInfo;

        // Start :DalrodorNo : 2012170001
        private byte byteDeviceAddress = 60;
        // End :DalrodorNo : 2012170001

		public NonModbusDevice (byte byteDeviceAddress, ConnectionInfo objConnectionInfo) {
			this.byteDeviceAddress = byteDeviceAddress;
			this.objConnectionInfo = objConnectionInfo;
		}

		public byte GetDeviceAddress () {
			return byteDeviceAddress;
		}
		
		/// <summary>
		/// Affects only PDUs built afterwards, because each submitted PDU holds its own copy of the
		/// address byte.
		/// </summary>
		public void SetDeviceAddres (byte byteDeviceAddress) {
			this.byteDeviceAddress = byteDeviceAddress;
		}

		public modbus.FutureResponse ReadInputRegister (ushort usRegisterAddress, ushort usRegisterCount) {
			modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode =(byte) modbus.ModbusConstants.FunctionCode.ReadInputRegisters; // 4;

            // Checked before anything is built, so a busy connection throws without changing state
            // or queuing anything.
            if (objConnectionInfo.GetState() == enumState.BUSY) throw new Exception("Connection is busy");
            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode (byteFunctionCode);

            // BitConverter uses host order, so on a little-endian host 0x0102 gives {0x02, 0x01}.
            // The ReverseBytes step below applies only under the big-endian or FILE rule.
            byte[] byteArrRegisterAddress = BitConverter.GetBytes (usRegisterAddress);
			byte[] byteArrRegisterCount = BitConverter.GetBytes (usRegisterCount);

			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				byteArrRegisterAddress = ByteUtility.ReverseBytes (byteArrRegisterAddress);
				byteArrRegisterCount = ByteUtility.ReverseBytes (byteArrRegisterCount);
			}

			// The data is the address then the count, 4 bytes, so with the PDU's address and
			// function bytes the request frame comes to 6 bytes.
			byte[] byteArrRequestData = ByteUtility.Combine (byteArrRegisterAddress, byteArrRegisterCount);
			objDalrodorModbusPDU.SetData (byteArrRequestData);

            // BUSY is set just before submitting, so the sender thread, which puts it back to
            // FREE, always sees a BUSY connection.
            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);
			return objFutureResponse;
		}

		/// <summary>
		/// Same layout as ReadInputRegister with function code 3, but without the BUSY check.
		/// </summary>
		public modbus.FutureResponse ReadMultipleRegister (ushort usRegisterAddress, ushort usRegisterCount) {
			modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.ReadMultipleRegister; // 3;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
			byte[] byteArrRegisterCount = BitConverter.GetBytes (usRegisterCount);

			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				byteArrRegisterAddress = ByteUtility.ReverseBytes (byteArrRegisterAddress);
				byteArrRegisterCount = ByteUtility.ReverseBytes (byteArrRegisterCount);
			}

			byte[] byteArrRequestData = ByteUtility.Combine (byteArrRegisterAddress, byteArrRegisterCount);
			objDalrodorModbusPDU.SetData (byteArrRequestData);

            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);

			return objFutureResponse;
		}

		/// <summary>
		/// Builds function 16 data from the start address, the register count and the value bytes;
		/// the count is taken as given and is not checked against the length of the values.
		/// </summary>
		public modbus.FutureResponse WriteMultipleRegister (ushort usRegisterAddress, ushort usRegisterCount, byte[] byteArrRegisterValues) {
			modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.WriteMultipleRegister; // 16;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
			byte[] byteArrRegisterCount = BitConverter.GetBytes (usRegisterCount);

			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				byteArrRegisterAddress = ByteUtility.ReverseBytes (byteArrRegisterAddress);
				byteArrRegisterCount = ByteUtility.ReverseBytes (byteArrRegisterCount);
			}

			// The values are swapped under the same rule as the address and count, as
			// WriteSingleRegister does.
			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				// Values are reversed register by register, unlike the address and count, which
				// are reversed as whole 2-byte fields.
				byteArrRegisterValues = ByteUtility.ReverseBytesRegisterWise (byteArrRegisterValues);
			}

			// Two bytes per register, cast to a byte. 3 registers give 6, while 200 registers give
			// 400, of which the cast keeps only the low 8 bits, 144.
			byte byteByteCount = (byte)(usRegisterCount*2);
			byte[] byteArrByteCount = new byte[1] {byteByteCount};

			byte[] byteArrTemp = ByteUtility.Combine (byteArrRegisterAddress, byteArrRegisterCount);
			byte[] byteArrRequestData = ByteUtility.Combine (byteArrByteCount, byteArrRegisterValues);

			// Final data order is address (2), count (2), byte count (1), then the register
			// values.
			byteArrRequestData = ByteUtility.Combine (byteArrTemp, byteArrRequestData);
			
			objDalrodorModbusPDU.SetData (byteArrRequestData);

            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);
			return objFutureResponse;
		}

		/// <summary>
		/// Sends the address followed by the given value bytes, with no count or byte-count field;
		/// the value bytes go out at whatever length the caller passes.
		/// </summary>
		public modbus.FutureResponse WriteSingleRegister (ushort usRegisterAddress, byte[] byteArrRegisterValues) {
			modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.WriteSingleRegister; // 6;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            byte[] byteArrRegisterAddress = BitConverter.GetBytes(usRegisterAddress);
			
			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				byteArrRegisterAddress = ByteUtility.ReverseBytes (byteArrRegisterAddress);
				// The values are reversed per register under the same rule as the address.
				byteArrRegisterValues = ByteUtility.ReverseBytesRegisterWise (byteArrRegisterValues);
			}

			byte[] byteArrRequestData = ByteUtility.Combine (byteArrRegisterAddress, byteArrRegisterValues);
			objDalrodorModbusPDU.SetData (byteArrRequestData);
			
            objConnectionInfo.SetState(enumState.BUSY);  
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);

			return objFutureResponse;
		}

		/// <summary>
		/// Three single bytes need no byte-order handling, so the data is always MEI type, read
		/// device id code, object id, in that order.
		/// </summary>
		public modbus.FutureResponse ReadEncapsulatedInterfaceTransport (byte byteMeiType, byte byteReadDeviceIdCode, byte byteObjectId) {
            modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.ReadEncapsulatedInterfaceTransport; // 43;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

			byte[] byteArrMeiType = new byte[1] {byteMeiType};
			byte[] byteArrReadDeviceIdCode = new byte[1] {byteReadDeviceIdCode};
			byte[] byteArrObjectId = new byte[1] {byteObjectId};

			byte[] byteArrRequestData = ByteUtility.Combine (byteArrMeiType, byteArrReadDeviceIdCode, byteArrObjectId);
			objDalrodorModbusPDU.SetData (byteArrRequestData);

			objConnectionInfo.SetState (enumState.BUSY);
			modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit (objDalrodorModbusPDU, objConnectionInfo);

			return objFutureResponse;
		}

		public modbus.FutureResponse ReadFileRecord (byte byteReferenceType, ushort usFileNumber, ushort usRecordNumber , ushort usRecordLength) {
            modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.ReadFileRecord; //20;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            // The fixed byte count of 7 matches one sub-request: the reference type is 1 byte, and
            // the file number, record number and record length are 2 bytes each.
            byte[] byteArrByteCount = new byte[1] {0x07};
			byte[] byteArrReferenceType = new byte[1] {byteReferenceType};

			byte[] byteArrFileNumber = BitConverter.GetBytes (usFileNumber);
			byte[] byteArrRecordNumber = BitConverter.GetBytes (usRecordNumber);
			byte[] byteArrRecordLength = BitConverter.GetBytes (usRecordLength);

			if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
				byteArrFileNumber = ByteUtility.ReverseBytes (byteArrFileNumber);
				byteArrRecordNumber = ByteUtility.ReverseBytes (byteArrRecordNumber);
				byteArrRecordLength = ByteUtility.ReverseBytes (byteArrRecordLength);
			}

			byte[] byteArrTemp1 = ByteUtility.Combine (byteArrByteCount, byteArrReferenceType, byteArrFileNumber);
			byte[] byteArrTemp2 = ByteUtility.Combine (byteArrRecordNumber, byteArrRecordLength);

			// The data is byte count, reference type, file number, record number, then record
			// length.
			byte[] byteArrRequestData = ByteUtility.Combine (byteArrTemp1, byteArrTemp2);
			objDalrodorModbusPDU.SetData (byteArrRequestData);

            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);

			return objFutureResponse;
		}

		// DalrodorNo : 2012170004  [only added]
		public modbus.FutureResponse ReadFileRecord (List<modbus.FileRecordRequest> lstFileRecordRequest) {
            modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();
            byte byteFunctionCode = (byte)modbus.ModbusConstants.FunctionCode.ReadFileRecord; // 20;

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            byte[] byteArrRequestData = null;
			byte[] byteByteCount = new byte[1] {0x00};
			int iTotalLength = 0;

			// Each list entry adds a 7-byte sub-request in list order, so three entries give
			// iTotalLength 21.
			for (int i=0; i<lstFileRecordRequest.Count; i++) {
				modbus.FileRecordRequest objFileRecordRequest = lstFileRecordRequest[i];
                byte[] byteArrReferenceType = new byte[1] { objFileRecordRequest.GetReferenceType() };

				byte[] byteArrFileNumber = BitConverter.GetBytes (objFileRecordRequest.GetFileNumber());
				byte[] byteArrRecordNumber = BitConverter.GetBytes (objFileRecordRequest.GetRecordNumber());
				byte[] byteArrRecordLength = BitConverter.GetBytes (objFileRecordRequest.GetRecordLength());

				if (modbus.ModbusConstants.bBigEndian || enumCommunicationType.FILE == objConnectionInfo.GetCommunicationType()) {
					byteArrFileNumber = ByteUtility.ReverseBytes (byteArrFileNumber);
					byteArrRecordNumber = ByteUtility.ReverseBytes (byteArrRecordNumber);
					byteArrRecordLength = ByteUtility.ReverseBytes (byteArrRecordLength);
				}
				
				byte[] byteArrTemp1 = ByteUtility.Combine (byteArrReferenceType, byteArrFileNumber);
				byte[] byteArrTemp2 = ByteUtility.Combine (byteArrRecordNumber, byteArrRecordLength);
				
				byte[] byteArrTemp3 = ByteUtility.Combine (byteArrTemp1, byteArrTemp2);

				iTotalLength = iTotalLength + byteArrTemp3.Length;
				// The first sub-request is taken directly, so Combine is called only once there is
				// data to append to.
				if (byteArrRequestData == null) byteArrRequestData = byteArrTemp3; 
				else byteArrRequestData = ByteUtility.Combine (byteArrRequestData, byteArrTemp3);
			}

			// The cast keeps the low 8 bits of the total, so 37 entries, 259 bytes, give a byte
			// count of 3.
			byteByteCount[0] = (byte) iTotalLength;

			// The byte count goes in front of all the sub-requests, as in the single-request
			// overload.
			byteArrRequestData = ByteUtility.Combine (byteByteCount, byteArrRequestData);
			objDalrodorModbusPDU.SetData (byteArrRequestData);

            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);

            return objFutureResponse;
        }

        /// <summary>
        /// Sends the caller's function code and data as given, with no byte-order handling and no
        /// check against the user-defined function ranges in ModbusConstants.
        /// </summary>
        public modbus.FutureResponse UserDefinedFunction(byte byteFunctionCode , byte[] byteArrRegisterValues)
        {
            modbus.DalrodorModbusPDU objDalrodorModbusPDU = new modbus.DalrodorModbusPDU();

            objDalrodorModbusPDU.SetDeviceAddress(byteDeviceAddress);
            objDalrodorModbusPDU.SetFunctionCode(byteFunctionCode);

            // A null or empty array leaves the PDU's data null.
            if (byteArrRegisterValues != null && byteArrRegisterValues.Length > 0)
            {
                objDalrodorModbusPDU.SetData(byteArrRegisterValues);
            }

            objConnectionInfo.SetState(enumState.BUSY);
            modbus.FutureResponse objFutureResponse = NonModbusTransportService.Submit(objDalrodorModbusPDU, objConnectionInfo);
            return objFutureResponse;
        }
    }
}
