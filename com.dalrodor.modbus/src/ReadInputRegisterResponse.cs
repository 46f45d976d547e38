/*
 * Parses a Read Input Registers reply into its byte count, its 16-bit register values and its raw
 * data bytes. The byte count is taken from frame byte 2 before anything else, because the optional
 * register-wise swap needs it to know how many payload bytes follow the header.
 */
using System;

namespace com.dalrodor.modbus
{
    using com.dalrodor.util;

    public class ReadInputRegisterResponse : ModbusResponse
    {
        private int iByteCount;
        private int[] iArrRegisterValue;
        private byte[] byteArrByteValue;
        private float[] fArrValue;
        private byte[] ReverseRegisterResponse(byte[] byteArrResponseFrame)
        {
            // Swaps bytes register-wise within the iByteCount payload bytes starting at frame
            // index 3, then copies them back into the same array, so the caller's frame changes
            // too. It relies on iByteCount being set first, and throws if the frame holds fewer
            // than 3 + iByteCount bytes.
            int iByteCountTemp = iByteCount;
            byte[] byteArrTemp1 = new byte[iByteCountTemp];
            Array.Copy(byteArrResponseFrame, 3, byteArrTemp1, 0, iByteCountTemp);
            byteArrTemp1 = ByteUtility.ReverseBytesRegisterWise(byteArrTemp1);
            Array.Copy(byteArrTemp1, 0, byteArrResponseFrame, 3, byteArrTemp1.Length);
            return byteArrResponseFrame;
        }
        private int iRegisterAddress = 0;
        private int iNoOfRegisters = 0;

        public ReadInputRegisterResponse(byte[] byteArrResponseFrame)
        {
            iByteCount = byteArrResponseFrame[2];
            if(ModbusConstants.bBigEndian && isRegisterSwap)
                byteArrResponseFrame = ReverseRegisterResponse(byteArrResponseFrame);
            SetFrame(byteArrResponseFrame);
            // Two bytes make one register, so a byte count of 6 gives 3 registers.
            iArrRegisterValue = new int[iByteCount / 2];
            // Position 0 of the data is the byte count; the registers follow it.
            this.dataStream.Position = 1;
            for (int i = 0; i < iArrRegisterValue.Length; i++)
            {
                iArrRegisterValue[i] = this.dataStream.ReadShort();
            }
            // Rewinds to the first register byte so the same payload is also kept as raw bytes.
            this.dataStream.Position = 1;
            byteArrByteValue = new byte[iByteCount];
            for (int i = 0; i < byteArrByteValue.Length; i++)
            {
                byteArrByteValue[i] = this.dataStream.ReadByteA();
            }
        }

        public int GetByteCount()
        {
            return iByteCount;
        }
        public int[] GetRegisterValues()
        {
            return iArrRegisterValue;
        }
        public byte[] GetByteValues()
        {
            return byteArrByteValue;
        }
        public int[] GetRegisterValues(int iOffset, int iNoOfRegisters)
        {
            // Copies iNoOfRegisters values starting at iOffset; a range past the end throws
            // IndexOutOfRangeException.
            int[] iArrRegisterTempValue = new int[iNoOfRegisters];
            for (int i = 0; i < iArrRegisterTempValue.Length; i++)
            {
                iArrRegisterTempValue[i] = iArrRegisterValue[iOffset + i];
            }
            return iArrRegisterTempValue;
        }
        public int GetRegisterValue(int iOffset)
        {
            return iArrRegisterValue[iOffset];
        }
        public int GetRegisterAddress()
        {
            return iRegisterAddress;
        }
        public int GetNoOfRegisters()
        {
            return iNoOfRegisters;
        }
    }
}
