/*
 * Frames requests by appending a CRC-16 from ModbusUtility.GetCrc16 and writes them in one call.
 * ReadData reads until the stream ends, takes the last two bytes as the CRC, checks them against
 * the rest and returns the payload without them. The CRC byte order follows
 * ModbusConstants.bBigEndian in both directions, so sending and checking agree. GetResponse is a
 * separate reader for RTU-tagged lines in a seekable text stream.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;

using com.dalrodor.util;
using com.dalrodor.modbus.util;
using com.dalrodor.nonmodbus;

namespace com.dalrodor.modbus
{

    internal class NonModbusRtuSender : NonModbusSender
    {
        long lOffset = 0;

        //Constructor
        internal NonModbusRtuSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection) : base(iSenderId, objRequestBlockingCollection)
        {

        }

        //Implemetation of GetTransactionIdentifier given in ModbusSender
        internal override ushort GetTransactionIdentifier()
        {
            return Convert.ToUInt16(0);
        }

        //Implemetation of CreateBytes given in ModbusSender
        internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU)
        {
            byte[] byteArrReqFrame = objDalrodorModbusPDU.GetRequestFrame();
            string strReqFrame = ByteUtility.ByteArrayToString(byteArrReqFrame);

            byte[] byteArrFinal = null;

            byteArrFinal = GetRtuRequest(byteArrReqFrame);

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
            List<byte> byteArrResponse = new List<byte>();
            try
            {
                int data;
                // Reads until ReadByte returns -1; any exception ends the loop and keeps the bytes
                // already read.
                while ((data = objOutputStream.ReadByte()) != -1)
                    byteArrResponse.Add((byte)data);
            }
            catch (Exception)
            {
            }

            byte[] byteArrRtuTemp = byteArrResponse.ToArray();
            // Fewer than two bytes cannot hold a CRC and count as no reply; exactly two give an
            // empty payload whose CRC is still checked.
            if (byteArrRtuTemp.Length < 2)
                return null;

            byte[] byteArrDataReadTemp2 = new byte[byteArrRtuTemp.Length - 2];
            Buffer.BlockCopy(byteArrRtuTemp, 0, byteArrDataReadTemp2, 0, byteArrDataReadTemp2.Length);

            int iCrcCalculated = ModbusUtility.GetCrc16(byteArrDataReadTemp2);

            byte[] bytesCrcCalculated = new byte[2];
            // Example: a CRC of 0x1234 gives [0x12, 0x34], reversed to [0x34, 0x12] when
            // bBigEndian is false, the same order GetRtuRequest sends.
            bytesCrcCalculated[0] = (byte)(iCrcCalculated >> 8);
            bytesCrcCalculated[1] = (byte)iCrcCalculated;
            if (!ModbusConstants.bBigEndian)
            {
                bytesCrcCalculated = ByteUtility.ReverseBytes(bytesCrcCalculated);
            }

            byte[] bytesCrcReceived = new byte[2];
            bytesCrcReceived[0] = byteArrRtuTemp[byteArrRtuTemp.Length - 2];
            bytesCrcReceived[1] = byteArrRtuTemp[byteArrRtuTemp.Length - 1];

            // On a mismatch the exception carries the payload without its CRC, which SendData
            // turns into an exception reply with the CRC error code.
            if (bytesCrcCalculated[0] != bytesCrcReceived[0] || bytesCrcCalculated[1] != bytesCrcReceived[1])
                throw new ModbusResponseCheckException(byteArrDataReadTemp2, ModbusConstants.ExceptionCode.CRCError);

            return byteArrDataReadTemp2;
        }

        //Method to generate full Rtu frame
        internal byte[] GetRtuRequest(byte[] byteArrData)
        {
            int iCrc = ModbusUtility.GetCrc16(byteArrData);

            byte[] byteArrTemp = new byte[2];
            byteArrTemp[0] = (byte)(iCrc >> 8);
            byteArrTemp[1] = (byte)iCrc;
            if (!ModbusConstants.bBigEndian)
            {
                byteArrTemp = ByteUtility.ReverseBytes(byteArrTemp);
            }

            // The two CRC bytes follow the data, so a 6-byte request becomes 8 bytes.
            byte[] byteArrFinal = ByteUtility.Combine(byteArrData, byteArrTemp);
            return byteArrFinal;
        }

        internal byte[] GetResponse(Stream objOutputStream)
        {
            List<byte> byteArrResponse = new List<byte>();
            string strResponse = "";
            // Seeks to lOffset and moves it past every complete line read; it returns null when no
            // RTU line appears before the end of the stream.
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
                    if ((strResponse.Split(',')[0]) == "RTU")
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
            // No line tagged RTU before the end of the stream.
            if (strResponse.Split(',')[0] != "RTU")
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

    }
}
