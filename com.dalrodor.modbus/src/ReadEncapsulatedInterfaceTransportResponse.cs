/*
 * Parses a Read Device Identification reply into its header fields and a dictionary of
 * identification objects keyed by object id. The constructor reads six single-byte header fields
 * from the start of the data stream. PopulateMEIObjects then reads the announced number of id,
 * length and value triples. Parsing stops early, without an error, when the stream runs out.
 */
namespace com.dalrodor.modbus
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using com.dalrodor.util;


    /// <summary>
    /// Read Response for FCode(43/14)
    /// </summary>
    public class ReadEncapsulatedInterfaceTransportResponse : ModbusResponse
    {
        private int iByteCount;
        private int[] iArrRegisterValue;
        private byte byteMEIType;
        private byte byteReadDeviceIdCode;
        private byte byteConformityLevel;
        private byte byteMoreFollows;
        private byte byteNextObjectId;
        private int iNumberOfObjects;
        private IDictionary<byte, MEIObject> iobjDictionaryMEIObject;

        public ReadEncapsulatedInterfaceTransportResponse(byte[] byteArrResponseFrame)
        {
            SetFrame(byteArrResponseFrame);
            // The whole stream is read once and the copy discarded, so Position must be reset to 0
            // before the header fields are read.
            byte[] GG = new byte[this.dataStream.Length];
            this.dataStream.Read(GG, 0, GG.Length);
            this.dataStream.Position = 0;
            // Header order from data offset 0: MEI type, read device id code, conformity level,
            // more follows, next object id, number of objects.
            this.byteMEIType = byte.Parse(this.dataStream.ReadByteA().ToString());
            this.byteReadDeviceIdCode = this.dataStream.ReadByteA();
            this.byteConformityLevel = this.dataStream.ReadByteA();
            this.byteMoreFollows = this.dataStream.ReadByteA();
            this.byteNextObjectId = this.dataStream.ReadByteA();
            this.iNumberOfObjects = this.dataStream.ReadByteA();

            PopulateMEIObjects(iNumberOfObjects);
        }

        /// <summary>
        /// Method to parse Response Frame buffer.
        /// Parse Response transforms the Response Frame to Object level Transformation.
        /// Response object holds the RegisterValues.
        /// </summary>
        private void PopulateMEIObjects(int iNumberOfObjects)
        {
            // A new dictionary is built on every call, replacing any earlier one.
            iobjDictionaryMEIObject = new Dictionary<byte, MEIObject>();

            // Counts objects parsed so far, not bytes; this local hides the iByteCount field.
            int iByteCount = 0;

            // Example: a count of 2 with stream bytes [0x00][3][a b c][0x01][2][d e] yields object
            // 0 of length 3 and object 1 of length 2.
            while (iByteCount < iNumberOfObjects)
            {
                if (!(this.dataStream.Position < this.dataStream.Length))
                {
                    return; 
                }

                byte byteObjectIdTemp = this.dataStream.ReadByteA();

                if (byteObjectIdTemp == -1)
                {
                    return; 
                }

                byte bytObjectId = byteObjectIdTemp;

                // ReadByte returns -1 at the end of the stream, which ends parsing with the
                // objects read so far.
                int iObjectLength = this.dataStream.ReadByte();

                if (iObjectLength == -1)
                {
                    return; 
                }

                byte[] byteArrObjectValue = new byte[iObjectLength];

                this.dataStream.Read(byteArrObjectValue, 0, iObjectLength);

                MEIObject objMEIObject = new MEIObject(bytObjectId, iObjectLength, byteArrObjectValue);
                // Dictionary.Add throws ArgumentException if a reply repeats an object id.
                iobjDictionaryMEIObject.Add(bytObjectId, objMEIObject);

                iByteCount++;
            }
        }
        public byte GetMEIType()
        {
            return byteMEIType;
        }
        public byte GetReadDeviceIdCode()
        {
            return byteReadDeviceIdCode;
        }
        public byte GetConformityLevel()
        {
            return byteConformityLevel;
        }
        public byte GetMoreFollows()
        {
            return byteMoreFollows;
        }
        public byte GetNextObjectId()
        {
            return byteNextObjectId;
        }
        public int GetNumberOfObjects()
        {
            return iNumberOfObjects;
        }
        public IDictionary<byte, MEIObject> GetAllMEIObject()
        {
            return iobjDictionaryMEIObject;
        }
        public int GetByteCount()
        {
            return iByteCount;
        }
        public int[] GetRegisterValues()
        {
            return iArrRegisterValue;
        }
        public int[] GetRegisterValues(int iOffset, int iNoOfRegisters)
        {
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
        public bool LogResponse()
        {
            return true;
        }
    }
}
