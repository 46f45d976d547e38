/*
 * Carries Read File Record requests and parses their replies. FileRecordRequest holds one
 * sub-request's reference type, file number, record number and length, which ModbusDevice encodes.
 * ReadFileRecordResponse splits a reply into FileRecordResponse entries, each exposing its data
 * both as 16-bit register values and as raw bytes. When the big-endian flag is set, the
 * constructor first swaps the bytes of each register in a copy of the frame, before the stream is
 * parsed.
 */
using System;
using System.Collections.Generic;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
    public class FileRecordRequest
    {
        private Byte byteReferenceType;
        private UInt16 usFileNumber;
        private UInt16 usRecordNumber;
        private UInt16 usRecordLength;

        public FileRecordRequest(Byte byteReferenceType, UInt16 usFileNumber, 
            UInt16 usRecordNumber, UInt16 usRecordLength)
        {
            this.byteReferenceType = byteReferenceType;
            this.usFileNumber = usFileNumber;
            this.usRecordNumber = usRecordNumber;
            this.usRecordLength = usRecordLength;
        }

        public Byte GetReferenceType()
        {
            return byteReferenceType;
        }
        public UInt16 GetFileNumber()
        {
            return usFileNumber;
        }
        public UInt16 GetRecordNumber()
        {
            return usRecordNumber;
        }
        public UInt16 GetRecordLength()
        {
            return usRecordLength;
        }
    }
    /// <summary>
    /// One sub-response: its reference type byte and the same record data held twice, as registers
    /// and as bytes.
    /// </summary>
    public class FileRecordResponse
    {
        private Byte byteRefType;
        private int[] iArrRegisterValue;
        private byte[] byteArrByteValue;

        public FileRecordResponse(Byte byteRefType, int[] iArrRegisterValue, byte[] byteArrByteValue)
        {
            this.byteRefType = byteRefType;
            this.iArrRegisterValue = iArrRegisterValue;
            this.byteArrByteValue = byteArrByteValue;
        }
        public Byte GetRefType()
        {
            return byteRefType;
        }
        public int[] GetRegisterValues()
        {
            return iArrRegisterValue;
        }
        public byte[] GetByteValues()
        {
            return byteArrByteValue;
        }
        /// <summary>
        /// Copies iNoOfRegisters values starting at iOffset; offset 1 with count 2 returns elements
        /// 1 and 2, and a range past the end throws IndexOutOfRangeException.
        /// </summary>
        public int[] GetRegisterValues(int iOffset, int iNoOfRegisters)
        {
            int[] iArrRegisterTempValue = new int[iNoOfRegisters];
            for(int i=0; i < iArrRegisterTempValue.Length; i++)
            {
                iArrRegisterTempValue[i] = iArrRegisterValue[iOffset+i];
            }
            return iArrRegisterTempValue;
        }
        public int GetRegisterValue(int iOffset)
        {
            return iArrRegisterValue[iOffset];
        }
    }
    public class ReadFileRecordResponse : ModbusResponse
    {
        private int iByteCount;
        private List<FileRecordResponse> lstFileRecordResponse;
        /// <summary>
        /// Returns a new frame in which each pair of data bytes in every sub-response is swapped.
        /// The three header bytes and each sub-response's length and reference-type bytes are
        /// copied unchanged. Frames shorter than three bytes are returned as they are.
        /// </summary>
        private Byte[] ReverseRegisterResponse(Byte[] byteArrResponseFrame)
        {
            if (byteArrResponseFrame.Length < 3)
                return byteArrResponseFrame;
            Byte[] byteArrTemp = new Byte[byteArrResponseFrame.Length];
            byteArrTemp[0] = byteArrResponseFrame[0];
            byteArrTemp[1] = byteArrResponseFrame[1];
            byteArrTemp[2] = byteArrResponseFrame[2];
            int iByteCountTemp1 = 0;
            // Walks the frame as [address][function][total byte count], followed by sub-responses
            // of the form [length][reference type][length-1 data bytes].
            int iByteCountTemp2 = byteArrResponseFrame[2];
            int i = 3;
            // We need two byte count 
            // 1 for the byte in the record - iRecordByteCount  
            // 2 for the byte of the whole FileRecord  - iByteCountTemp.
            while (i + 1 < byteArrResponseFrame.Length)
            {
                Int32 iRecordByteCount = byteArrResponseFrame[i];
                byteArrTemp[i] = byteArrResponseFrame[i];
                i++;

                byteArrTemp[i] = byteArrResponseFrame[i];
                i++;
                iRecordByteCount--;

                // Each sub-response spends two bytes, its length and its reference type, outside
                // its data.
                iByteCountTemp2 = iByteCountTemp2 - 2;

                for (int j = 0; j < iRecordByteCount && i + 1 < byteArrResponseFrame.Length; j = j + 2)
                {
                    byteArrTemp[i] = byteArrResponseFrame[i + 1];
                    byteArrTemp[i + 1] = byteArrResponseFrame[i];
                    i = i + 2;
                }
                // The loop stops once the data bytes seen reach the total less two per
                // sub-response. Example: a total of 12 with two sub-responses of length 5
                // (reference type plus 4 data bytes); after the first, 10 - 4 = 6 remains, and
                // after the second, 8 - 8 = 0 stops the loop.
                iByteCountTemp1 += iRecordByteCount;

                // if it has more fileRecords then repeat.
                if (iByteCountTemp2 - iByteCountTemp1 <= 0)
                    break;
            }
            return byteArrTemp;
        }

        public ReadFileRecordResponse(byte[] byteArrResponseFrame)
        {
            // Only the big-endian flag triggers the swap here; the connection type is not
            // consulted.
            if (ModbusConstants.bBigEndian)
                byteArrResponseFrame = ReverseRegisterResponse(byteArrResponseFrame);
            SetFrame(byteArrResponseFrame);
            // Stream position 0 holds the total byte count of the reply data.
            iByteCount = this.dataStream.ReadByte();

            PopulateFileRecords();
        }
        /// <summary>
        /// Reads sub-responses until the byte budget is spent or the stream cannot supply a
        /// complete one; an incomplete sub-response is dropped rather than reported.
        /// </summary>
        private void PopulateFileRecords()
        {
            lstFileRecordResponse = new List<FileRecordResponse>();
            int iByteCountTemp1 = 0;
            int iByteCountTemp2 = iByteCount;

            while (true)
            {
                Int32 iRecordByteCount = this.dataStream.ReadByte();
                // A length below 1 (including -1 at the end of the stream), or no byte after it,
                // ends parsing.
                if (iRecordByteCount < 1 || !(this.dataStream.Position < this.dataStream.Length))
                    break;
                Byte byteFileRef = this.dataStream.ReadByteA();
                iRecordByteCount--;
                // A declared length longer than the bytes left ends parsing before anything from
                // this sub-response is stored.
                if (iRecordByteCount > this.dataStream.Length - this.dataStream.Position)
                    break;
                iByteCountTemp2 = iByteCountTemp2 - 2;
                
                // There are two data bytes per register, so 4 data bytes give 2 registers.
                int[] iArrRegisterValue = new int[iRecordByteCount/2];
                for (int i = 0; i < iArrRegisterValue.Length; i++)
                {
                    iArrRegisterValue[i] = this.dataStream.ReadShort();
                }
                // Rewinds so the same data is read again as raw bytes.
                this.dataStream.Position = this.dataStream.Position - iRecordByteCount;
                byte[] byteArrTemp = new byte[iRecordByteCount];
                for (int j = 0; j < byteArrTemp.Length; j++)
                {
                    byteArrTemp[j] = this.dataStream.ReadByteA();
                }
                FileRecordResponse objFileRecordResponse = new FileRecordResponse(byteFileRef, iArrRegisterValue, byteArrTemp);
                lstFileRecordResponse.Add(objFileRecordResponse);
                iByteCountTemp1 += iRecordByteCount;
                if (iByteCountTemp2 - iByteCountTemp1 <= 0)
                    break;
            }
        }
        public int GetByteCount()
        {
            return iByteCount;
        }
        public List<FileRecordResponse> GetAllFileRecord()
        {
            return lstFileRecordResponse;
        }
    }
}
