/*
 * Wraps a caller's byte array in a MemoryStream and reads fixed-size integers from the current
 * position, moving it forward; ReadFloat alone ignores the stream and converts the array it is
 * given.
 */
using System;
using System.IO;

namespace com.dalrodor.modbus
{
    public class DataStream : MemoryStream
    {
        private byte[] byteArrData;
        public DataStream(byte[] byteArrData):base(byteArrData)
        {
            this.byteArrData = byteArrData;
        }

        /// <summary>
        /// At end of stream ReadByte returns -1, which this cast turns into 0xFF.
        /// </summary>
        public byte ReadByteA()
        {
            return (byte)this.ReadByte();
        }

        /// <summary>
        /// BitConverter uses the machine's byte order; a short read leaves the missing bytes zero.
        /// </summary>
        public short ReadShort()
        {
            byte[] byteArrShort = new byte[2];
            Read(byteArrShort, 0, 2);
            return BitConverter.ToInt16(byteArrShort, 0);
        }

        public int ReadInt()
        {
            byte[] byteArrInt = new byte[4];
            Read(byteArrInt, 0, 4);
            return BitConverter.ToInt32(byteArrInt, 0);
        }

        public long ReadLong()
        {
            byte[] byteArrLong = new byte[8];
            Read(byteArrLong, 0,8);
            return BitConverter.ToInt64(byteArrLong, 0);
        }

        public float ReadFloat(byte[] byteArrFloat)
        {
            double dblValue = BitConverter.ToDouble(byteArrFloat, 0);
            float fValue = (float)dblValue;
            return fValue;
        }

        /// <summary>
        /// Returns every byte from Position to the end, or an empty array if already there.
        /// </summary>
        public byte[] ReadBytes()
        {
            int iSize = (int)(this.Length - this.Position);
            byte[] byteArrRetValue = new byte[iSize];

            for (int i = 0; i < iSize; i++)
            {
                byteArrRetValue[i] = this.ReadByteA();
            }
            return byteArrRetValue;
        }
    }
}
