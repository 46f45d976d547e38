/*
 * Parses a read-registers reply (address, function, byte count, register data) into 16-bit
 * register values and raw bytes. When ModbusConstants.bBigEndian and Response.isRegisterSwap are
 * both set, the data bytes are reordered register-wise before SetFrame. SetFrame copies everything
 * after the first two bytes into the DataStream that the constructor then reads. The register
 * address and count fields keep their initial 0.
 */
using System;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
	public class ReadMultipleRegisterResponse: ModbusResponse
	{
		private int iByteCount;
		private int[] iArrRegisterValue;
		private byte[] byteArrByteValue;
		private float[] fArrValue;
		private int iRegisterAddress = 0;
		private int iNoOfRegisters = 0;
		
		public ReadMultipleRegisterResponse(byte[] byteArrResponseFrame)
		{
			// First byte-count estimate, capped at what the frame really holds, for
			// ReverseRegisterResponse. A 9-byte frame that announces 6 gives 6, and one that
			// announces 10 also gives 6.
			iByteCount = byteArrResponseFrame.Length > 2 ? Math.Min(byteArrResponseFrame[2], byteArrResponseFrame.Length - 3) : 0;
			if(ModbusConstants.bBigEndian && Response.isRegisterSwap)
				byteArrResponseFrame = ReverseRegisterResponse(byteArrResponseFrame);
			SetFrame(byteArrResponseFrame);
			
			// Recomputed from the count byte at the start of the data and capped at the data
			// length minus that byte. Data of 7 bytes announcing 6 gives 6 bytes, that is 3
			// registers.
			iByteCount = Math.Max(0, Math.Min(dataStream.ReadByte(), byteArrFrameData.Length - 1));
			iArrRegisterValue = new int[iByteCount/2];
			for(int i = 0; i < iArrRegisterValue.Length;i++)
			{
				iArrRegisterValue[i] = dataStream.ReadShort();
			}
			// Rewinds to just past the count byte, so the same data is read again as single bytes.
			dataStream.Position = 1;
			byteArrByteValue = new byte[iByteCount];
			for(int i = 0;i < byteArrByteValue.Length; i++)
			{
				byteArrByteValue[i] = dataStream.ReadByteA();
			}
		}
		
		public int GetByteCount() {
			return iByteCount;
		}

		public int[] GetRegisterValues() {
			return iArrRegisterValue;
		}
		
		public byte[] GetByteValues() {
			return byteArrByteValue;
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
		
		private byte[] ReverseRegisterResponse(byte[] byteArrResponseFrame)
		{
			// Uses the capped count from the constructor, so only the register data from index 3
			// onward is reordered. The caller's frame array is changed in place.
			int iIndex = iByteCount;
			byte[] byteArrRegisterResponse = new byte[iIndex];
			Array.Copy(byteArrResponseFrame, 3, byteArrRegisterResponse, 0, iIndex);
			byteArrRegisterResponse = ByteUtility.ReverseBytesRegisterWise(byteArrRegisterResponse);
			Array.Copy(byteArrRegisterResponse, 0, byteArrResponseFrame, 3, byteArrRegisterResponse.Length);
			return byteArrResponseFrame;
		}
	}
}
