/*
 * Parses a user-defined function reply whose data starts with a byte count, and reads the counted
 * bytes both as 16-bit registers and as raw bytes. Any exception during parsing is swallowed, so
 * fields not yet reached stay null or 0.
 */
using System;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
	public class UserDefinedFunctionResponse: ModbusResponse
	{
		private int iByteCount;
		private int[] iArrRegisterValue;
		private byte[] byteArrByteValue;
		private float[] fArrValue;
		private int iRegisterAddress = 0;
		private int iNoOfRegisters = 0;
		
		public UserDefinedFunctionResponse(byte[] byteArrResponseFrame)
		{
			try
			{
				// The count comes from the frame's third byte, capped at the bytes after it. An
				// 8-byte frame announcing 10 gives 5, hence 2 registers, and the odd byte is not
				// read as a register.
				iByteCount = byteArrResponseFrame.Length > 2 ? Math.Min(byteArrResponseFrame[2], byteArrResponseFrame.Length - 3) : 0;
				SetFrame(byteArrResponseFrame);
				
				iArrRegisterValue = new int[iByteCount/2];
				// Position 0 of the data is the byte count; the registers follow it.
				dataStream.Position = 1;
				for(int i = 0; i < iArrRegisterValue.Length;i++)
				{
					iArrRegisterValue[i] = dataStream.ReadShort();
				}
				// Rewinds to just past the count byte, so the same bytes are read again one at a
				// time.
				dataStream.Position = 1;
				byteArrByteValue = new byte[iByteCount];
				for(int i = 0;i < byteArrByteValue.Length; i++)
				{
					byteArrByteValue[i] = dataStream.ReadByteA();
				}
			}
			catch(Exception)
			{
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

		/// <summary>
		/// The register address and count are never assigned in this class, so they return 0.
		/// </summary>
		public int GetRegisterAddress() {
			return iRegisterAddress;
		}
		
		public int GetNoOfRegisters() {
			return iNoOfRegisters;
		}
	}
}
