/*
 * Frames requests behind a 6-byte header holding a transaction identifier, a zero word and the
 * data length, and matches each reply to its request by that identifier. Identifiers come from a
 * counter shared by all instances under a lock. This instance's copy, set in CreateBytes, is what
 * ReadData compares, so CreateBytes must run before each read. ReadData reads one header and body,
 * lets one unmatched frame go by through ReadDataExtra, and returns the body, re-decoded when its
 * hex text looks like download text. GetResponse is a separate reader for TCPIP-tagged lines in a
 * seekable text stream.
 */
using System;
using System.IO;
using System.Collections.Concurrent;

using com.dalrodor.util;
using com.dalrodor.modbus.util;
using com.dalrodor.nonmodbus;

namespace com.dalrodor.modbus
{

    internal class NonModbusTcpIpSender : NonModbusSender
    {
        private static log4net.ILog modbusTcpIpSenderLogger = log4net.LogManager.GetLogger("ModbusTcpIpSenderLogger");

        /// <summary>
        /// Last identifier handed out across all instances; it starts at 0, so the first request
        /// sends 1.
        /// </summary>
        private static UInt16 usTransactionIdentifier = 0;
        // Guards the shared counter for every instance.
        private static readonly object objTransactionIdentifierLock = new object();
        /// <summary>
        /// Identifier of this sender's latest request, the value the reply readers compare against.
        /// </summary>
        private UInt16 usThisTransactionIdentifier = 0;
        long lOffset = 0;

        //Constructor
        internal NonModbusTcpIpSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection) : base(iSenderId, objRequestBlockingCollection)
        {
        }

        //Implemetation of GetTransactionIdentifier given in ModbusSender
        internal override ushort GetTransactionIdentifier()
        {
            return usThisTransactionIdentifier;
        }

        //Implemetation of CreateBytes given in ModbusSender
        internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU)
        {
            byte[] byteArrReqFrame = objDalrodorModbusPDU.GetRequestFrame();
            byte[] byteArrFinal = GetTcpIpRequest(byteArrReqFrame);
            return byteArrFinal;
        }

        //Implemetation of WriteData given in ModbusSender
        internal override void WriteData(Stream objOutputStream, byte[] byteArrData)
        {
            objOutputStream.Write(byteArrData, 0, byteArrData.Length);
        }

        //Implemetation of ReadData given in ModbusSender
        internal override byte[] ReadData(Stream objOutputStream)
        {
            // A header that ends early or a read that throws gives null, which SendData counts as
            // a failed attempt.
            byte[] byteArrMBAPHead = new byte[6];
            try
            {
                int iRead = ReadFully(objOutputStream, byteArrMBAPHead);
                modbusTcpIpSenderLogger.Info("@ReadData = MBAP Read Length : " + iRead);
                if (iRead < byteArrMBAPHead.Length)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                modbusTcpIpSenderLogger.Error("@ReadData = Exception(MBAPHeaderRead) : " + ex.ToString());
                return null;
            }

            // Bytes 4 and 5 hold the body length, swapped under bBigEndian the same way
            // GetTcpIpRequest wrote the request's length.
            byte[] temp = new byte[2];
            temp[0] = byteArrMBAPHead[4];
            temp[1] = byteArrMBAPHead[5];
            if (ModbusConstants.bBigEndian)
            {
                temp = ByteUtility.ReverseBytes(temp);
            }

            var iMessageLength = BitConverter.ToUInt16(temp, 0);

            modbusTcpIpSenderLogger.Info("@ReadData = MBAP Header : " + ByteUtility.ByteArrayToString(byteArrMBAPHead));
            modbusTcpIpSenderLogger.Info("@ReadData = MessageLength : " + iMessageLength);

            // The length is at most 65535, and a length of 0 gives an empty payload rather than
            // null.
            byte[] byteArrMessage = new byte[iMessageLength];
            try
            {
                int iMessageRead = ReadFully(objOutputStream, byteArrMessage);
                modbusTcpIpSenderLogger.Info("@ReadData = Read ByteArray : " + ByteUtility.ByteArrayToString(byteArrMessage));
                if (iMessageRead < byteArrMessage.Length)
                {
                    modbusTcpIpSenderLogger.Error("@ReadData = Incomplete message : " + iMessageRead + " of " + byteArrMessage.Length);
                    return null;
                }
            }
            catch (Exception ex)
            {
                modbusTcpIpSenderLogger.Error("@ReadData = Exception(DataRead) : " + ex.ToString());
                return null;
            }

            byte[] byteArrDataRead = ByteUtility.Combine(byteArrMBAPHead, byteArrMessage);

            ushort usCurrentTransactionIdentifier = GetTransactionIdentifier();

            // BitConverter follows the host's byte order, little-endian on common hosts, and
            // bBigEndian reverses it as GetTcpIpRequest did.
            byte[] usTransactionIdentifierBytes = BitConverter.GetBytes(usCurrentTransactionIdentifier);

            if (ModbusConstants.bBigEndian)
            {
                usTransactionIdentifierBytes = ByteUtility.ReverseBytes(usTransactionIdentifierBytes);
            }

            byte[] byteArrDataReadTemp2 = ByteUtility.GetTruncatedBytesStartFrom(byteArrDataRead, 6, byteArrDataRead.Length - 6);

            // A frame with another identifier is dropped and one more frame is read; ReadDataExtra
            // throws if that one does not match either.
            if (usTransactionIdentifierBytes[0] != byteArrDataRead[0] || usTransactionIdentifierBytes[1] != byteArrDataRead[1])
            {
                return ReadDataExtra(objOutputStream);
            }

            string strMessageReceived = ByteUtility.ByteArrayToString(byteArrDataReadTemp2);

            modbusTcpIpSenderLogger.Error("@ReadData = bytes before : " + HexEncoding.ToString(byteArrDataReadTemp2));
            
            // A payload whose hex text passes this check is returned decoded from that text
            // instead of as raw bytes.
            if (CheckDownloadDataResponse(strMessageReceived))
            {
                byte[] byteArrDataReadTemp3 = ByteUtility.GetByteArrayFromHexString(strMessageReceived);

                modbusTcpIpSenderLogger.Error("@ReadData = bytes after : " + HexEncoding.ToString(byteArrDataReadTemp3));

                return byteArrDataReadTemp3;
            }


            return byteArrDataReadTemp2;
        }

        /// <summary>
        /// Second and last attempt to read a matching frame; a second mismatch throws TransactionIndentifierError
        /// with the payload.
        /// </summary>
        internal byte[] ReadDataExtra(Stream objOutputStream)
        {
            byte[] byteArrMBAPHead = new byte[6];
            try
            {
                int iRead = ReadFully(objOutputStream, byteArrMBAPHead);
                modbusTcpIpSenderLogger.Info("@ReadDataExtra = MBAP Read Length : " + iRead);
                if (iRead < byteArrMBAPHead.Length)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                modbusTcpIpSenderLogger.Error("@ReadDataExtra = Exception(MBAPHeaderRead) : " + ex.ToString());
                return null;
            }

            byte[] temp = new byte[2];
            temp[0] = byteArrMBAPHead[4];
            temp[1] = byteArrMBAPHead[5];
            if (ModbusConstants.bBigEndian)
            {
                temp = ByteUtility.ReverseBytes(temp);
            }

            UInt16 iMessageLength = BitConverter.ToUInt16(temp, 0);

            modbusTcpIpSenderLogger.Info("@ReadDataExtra = MBAP Header : " + ByteUtility.ByteArrayToString(byteArrMBAPHead));
            modbusTcpIpSenderLogger.Info("@ReadDataExtra = MessageLength : " + iMessageLength);

            byte[] byteArrMessage = new byte[iMessageLength];
            try
            {
                int iMessageRead = ReadFully(objOutputStream, byteArrMessage);
                modbusTcpIpSenderLogger.Info("@ReadDataExtra = Read ByteArray : " + ByteUtility.ByteArrayToString(byteArrMessage));
                if (iMessageRead < byteArrMessage.Length)
                {
                    modbusTcpIpSenderLogger.Error("@ReadDataExtra = Incomplete message : " + iMessageRead + " of " + byteArrMessage.Length);
                    return null;
                }
            }
            catch (Exception ex)
            {
                modbusTcpIpSenderLogger.Error("@ReadDataExtra = Exception(DataRead) : " + ex.ToString());
                return null;
            }

            byte[] byteArrDataRead = ByteUtility.Combine(byteArrMBAPHead, byteArrMessage);

            ushort usCurrentTransactionIdentifier = GetTransactionIdentifier();

            byte[] usTransactionIdentifierBytes = BitConverter.GetBytes(usCurrentTransactionIdentifier);

            if (ModbusConstants.bBigEndian)
            {
                usTransactionIdentifierBytes = ByteUtility.ReverseBytes(usTransactionIdentifierBytes);
            }

            byte[] byteArrDataReadTemp2 = ByteUtility.GetTruncatedBytesStartFrom(byteArrDataRead, 6, byteArrDataRead.Length - 6);

            // Unlike ReadData, a mismatch here ends in an exception that SendData turns into an
            // exception reply, and no download check is made on a match.
            if (usTransactionIdentifierBytes[0] != byteArrDataRead[0] || usTransactionIdentifierBytes[1] != byteArrDataRead[1])
            {
                throw new ModbusResponseCheckException(byteArrDataReadTemp2, ModbusConstants.ExceptionCode.TransactionIndentifierError);
            }
            return byteArrDataReadTemp2;
        }

        //Reads until the buffer is full or the stream ends; returns the number of bytes read
        internal static int ReadFully(Stream objStream, byte[] byteArrBuffer)
        {
            int iTotal = 0;
            // Example: a 6-byte header that arrives as 4 bytes and then 2 takes two reads and
            // returns 6; if the stream ends after 4, it returns 4 and the callers treat that as no
            // reply.
            while (iTotal < byteArrBuffer.Length)
            {
                int iRead = objStream.Read(byteArrBuffer, iTotal, byteArrBuffer.Length - iTotal);
                if (iRead <= 0)
                    break;
                iTotal += iRead;
            }
            return iTotal;
        }

        //Method to generate full TcpIp frame
        internal byte[] GetTcpIpRequest(byte[] byteArrData)
        {
            // Stepping the counter and copying it to this instance's field happen together under
            // the lock, so two requests share an identifier only after the counter wraps.
            ushort usCurrentTransactionIdentifier = 0;
            // The ushort wraps from 65535 to 0.
            lock (objTransactionIdentifierLock)
            {
                usTransactionIdentifier++;
                usCurrentTransactionIdentifier = usTransactionIdentifier;
                usThisTransactionIdentifier = usCurrentTransactionIdentifier;
            }
            // usCrc stays 0, so header bytes 2 and 3 are always zero.
            ushort usCrc = 0;
            // Convert.ToUInt16 throws OverflowException for data longer than 65535 bytes.
            ushort usLength = Convert.ToUInt16(byteArrData.Length);

            byte[] byteArrTransactionIdentifier = BitConverter.GetBytes(usCurrentTransactionIdentifier);
            byte[] byteArrCrc = BitConverter.GetBytes(usCrc);
            byte[] byteArrLength = BitConverter.GetBytes(usLength);

            if (ModbusConstants.bBigEndian)
            {
                byteArrTransactionIdentifier = ByteUtility.ReverseBytes(byteArrTransactionIdentifier);
                byteArrCrc = ByteUtility.ReverseBytes(byteArrCrc);
                byteArrLength = ByteUtility.ReverseBytes(byteArrLength);
            }

            // Example: identifier 1 and 5 data bytes with bBigEndian set give 00 01 00 00 00 05
            // followed by the data, 11 bytes in all.
            byte[] byteArrTemp = ByteUtility.Combine(byteArrTransactionIdentifier, byteArrCrc, byteArrLength);
            byte[] byteArrFinal = ByteUtility.Combine(byteArrTemp, byteArrData);
            return byteArrFinal;
        }

        internal byte[] GetResponse(Stream objOutputStream)
        {
            System.Collections.Generic.List<byte> byteArrResponse = new System.Collections.Generic.List<byte>();
            string strResponse = "";
            // Seeks to lOffset and moves it past every complete line read; it returns null when no
            // TCPIP line appears before the end of the stream.
            objOutputStream.Seek(lOffset, SeekOrigin.Begin);
            int iData;

            int iPreviousData = 0;
            while ((iData = objOutputStream.ReadByte()) != -1)
            {
                byteArrResponse.Add((byte)iData);
                if (iPreviousData == 13 && iData == 10)
                {
                    byte[] byteArrTemp = byteArrResponse.ToArray();
                    lOffset += byteArrTemp.Length;
                    strResponse = System.Text.Encoding.UTF8.GetString(byteArrTemp);
                    if ((strResponse.Split(',')[0]) == "TCPIP")
                    {
                        break;
                    }
                    else
                    {
                        byteArrResponse.Clear();
                    }
                }
                iPreviousData = iData;
            }
            // No line tagged TCPIP before the end of the stream.
            if (strResponse.Split(',')[0] != "TCPIP")
                return null;
            // The tagged line needs at least five comma-separated fields; fields 2 to 4 are joined
            // before hex decoding.
            string str0 = strResponse.Split(',')[2];
            string str1 = strResponse.Split(',')[3];
            string str2 = strResponse.Split(',')[4];

            strResponse = str0 + str1 + str2;

            byte[] byteArrResData = HexEncoding.GetBytes(strResponse, out int iLength);
            return byteArrResData;
        }

        /// <summary>
        /// Works on the payload's hex text, so it tests byte values rather than characters; a match
        /// needs "3E" at the end and "3C" either at the start or at positions 4 and 5.
        /// </summary>
        protected bool CheckDownloadDataResponse(string strResponse)
        {
            if (strResponse.Equals("454F46")) return true; // 's a ASCII value for EOF

            // Shorter strings, down to an empty payload, have no prefix to look at.
            if ((strResponse.Length > 5 && strResponse.Substring(4, 2).Equals("3C") || strResponse.StartsWith("3C")) && strResponse.EndsWith("3E"))
                return true; // 's a ASCII value for "<" and ">"
            
            return false;
        }

    }

}
