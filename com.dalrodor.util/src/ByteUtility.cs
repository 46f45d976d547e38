using System;
using System.Text;

namespace com.dalrodor.util
{
    /// <summary>
    /// Byte array helpers shared by the transports, the Modbus senders and the program.
    /// </summary>
    public class ByteUtility
    {
        //Upper-case hex, two characters a byte, no separator
        public static string ByteArrayToString(byte[] byteArr)
        {
            StringBuilder sb = new StringBuilder(byteArr.Length * 2);
            foreach (byte b in byteArr)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        //Joins the arrays in order; a null array counts as empty
        public static byte[] Combine(byte[] first, byte[] second)
        {
            return Combine(first, second, null);
        }

        public static byte[] Combine(byte[] first, byte[] second, byte[] third)
        {
            first = first ?? new byte[0];
            second = second ?? new byte[0];
            third = third ?? new byte[0];
            byte[] result = new byte[first.Length + second.Length + third.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            Buffer.BlockCopy(third, 0, result, first.Length + second.Length, third.Length);
            return result;
        }

        //A reversed copy of the whole array
        public static byte[] ReverseBytes(byte[] byteArr)
        {
            byte[] result = (byte[])byteArr.Clone();
            Array.Reverse(result);
            return result;
        }

        //Swaps the two bytes of every 16-bit register; an odd last byte stays where it is
        public static byte[] ReverseBytesRegisterWise(byte[] byteArr)
        {
            byte[] result = (byte[])byteArr.Clone();
            for (int i = 0; i + 1 < result.Length; i += 2)
            {
                result[i] = byteArr[i + 1];
                result[i + 1] = byteArr[i];
            }
            return result;
        }

        //The first iLength bytes
        public static byte[] GetTruncatedBytes(byte[] byteArr, int iLength)
        {
            return GetTruncatedBytesStartFrom(byteArr, 0, iLength);
        }

        //iLength bytes from iStart on
        public static byte[] GetTruncatedBytesStartFrom(byte[] byteArr, int iStart, int iLength)
        {
            byte[] result = new byte[iLength];
            Buffer.BlockCopy(byteArr, iStart, result, 0, iLength);
            return result;
        }

        //Two hex digits a byte, white space ignored
        public static byte[] GetByteArrayFromHexString(string strHex)
        {
            strHex = strHex.Replace(" ", "").Trim();
            byte[] result = new byte[strHex.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = Convert.ToByte(strHex.Substring(i * 2, 2), 16);
            return result;
        }

        //The ASCII characters of the upper-case hex text of the bytes, as Modbus ASCII sends them
        public static byte[] GetAsciiBytes(byte[] byteArr)
        {
            return Encoding.ASCII.GetBytes(ByteArrayToString(byteArr));
        }

        public static byte GetHigherNibble(byte b)
        {
            return (byte)(b >> 4);
        }

        public static byte GetLowerNibble(byte b)
        {
            return (byte)(b & 0x0F);
        }

        public static byte CombineNibble(byte higher, byte lower)
        {
            return (byte)((higher << 4) | (lower & 0x0F));
        }
    }
}
