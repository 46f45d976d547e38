using System;

namespace AuditTrail
{
    /// <summary>
    /// Base64 text of a byte array; UserADO stores password hashes this way.
    /// </summary>
    public class Base64Encoder
    {
        private readonly byte[] data;

        public Base64Encoder(byte[] data)
        {
            this.data = data;
        }

        public String GetEncoded()
        {
            return Convert.ToBase64String(data);
        }
    }
}
