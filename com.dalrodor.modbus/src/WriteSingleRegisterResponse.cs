/*
 * Parses the echo of a single-register write into its first two 16-bit values after the address
 * and function bytes, stored as the register address and as iNoOfRegisters. The byte count and
 * register values are never filled here, so they return 0 and null.
 */
using System;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
	public class WriteSingleRegisterResponse: ModbusResponse
	{
		private int iByteCount;
		private int[] iArrRegisterValue;
		private int iRegisterAddress = 0;
		private int iNoOfRegisters = 0;
		
		public WriteSingleRegisterResponse(byte[] byteArrResponseFrame)
		{
			// With bBigEndian and register swap both set, all bytes after the first two are
			// reordered register-wise in the caller's array before parsing.
			if(ModbusConstants.bBigEndian && Response.isRegisterSwap)
				byteArrResponseFrame = ReverseRegisterResponse(byteArrResponseFrame);
			SetFrame(byteArrResponseFrame);
			// The second value read, stored as iNoOfRegisters, is whatever 16-bit value follows
			// the address in the echo.
			iRegisterAddress = Convert.ToInt32(dataStream.ReadShort());
			iNoOfRegisters = Convert.ToInt32(dataStream.ReadShort());
		}
		
		public int GetByteCount() {
			return iByteCount;
		}

		public int[] GetRegisterValues() {
			return iArrRegisterValue;
		}
		
		public int[] GetRegisterValues(int iOffset, int iNoOfRegisters) {
			int[] iArr = new int[iNoOfRegisters];
			for(int i = 0;i < iArr.Length;i++)
				iArr[i] = iArrRegisterValue[iOffset+i];
			return iArr;
		}

		public int GetRegisterValue(int iOffset) {
			return iArrRegisterValue[iOffset];
		}

		public int GetRegisterAddress() {
			return iRegisterAddress;
		}
		
		public int GetNoOfRegisters() {
			return iNoOfRegisters;
		}
		
		/// <summary>
		/// Reports the reply as worth logging exactly when HasException says it is a Modbus
		/// exception reply.
		/// </summary>
		public bool LogResponse() {
			return HasException();
		}
		
		private byte[] ReverseRegisterResponse(byte[] byteArrResponseFrame)
		{
			// The reorder span is everything after address and function, so a 6-byte echo reorders
			// 4 bytes.
			int iIndex = byteArrResponseFrame.Length - 2;
			byte[] byteArrRegisterResponse = new byte[iIndex];
			Array.Copy(byteArrResponseFrame, 2, byteArrRegisterResponse, 0, iIndex);
			byteArrRegisterResponse = ByteUtility.ReverseBytesRegisterWise(byteArrRegisterResponse);
			Array.Copy(byteArrRegisterResponse, 0, byteArrResponseFrame, 2, byteArrRegisterResponse.Length);
			return byteArrResponseFrame;
		}
	}
}
