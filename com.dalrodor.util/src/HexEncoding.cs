using System;
using System.Text;

namespace com.dalrodor.util
{
    /// <summary>
    /// Hex text to bytes and back, for the logged and file-transport frames.
    /// </summary>
    public class HexEncoding
    {
        public static string ToString(byte[] bytes)
        {
            return ByteUtility.ByteArrayToString(bytes);
        }

        //Reads the hex digits of strHex two at a time; every other character, and an odd last
        //digit, is skipped and counted in iDiscarded
        public static byte[] GetBytes(string strHex, out int iDiscarded)
        {
            StringBuilder digits = new StringBuilder();
            iDiscarded = 0;
            foreach (char c in strHex)
            {
                if (Uri.IsHexDigit(c))
                    digits.Append(c);
                else
                    iDiscarded++;
            }
            if (digits.Length % 2 != 0)
            {
                digits.Length--;
                iDiscarded++;
            }
            return ByteUtility.GetByteArrayFromHexString(digits.ToString());
        }
    }
}
