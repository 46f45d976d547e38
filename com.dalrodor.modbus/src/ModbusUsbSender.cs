/*
 * Frames requests for a USB link as 65-byte reports that start with a zero report ID and a command
 * byte sized to the data, and writes them to the connection stream in one call. ReadData takes one
 * report and returns the bytes after its first two. GetResponse instead scans a text stream for a
 * CRLF-terminated line tagged USB and hex-decodes its third to fifth fields, remembering how far
 * it has read.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;

using com.dalrodor.comm;
using com.dalrodor.util;
using com.dalrodor.modbus.util;

namespace com.dalrodor.modbus
{

    internal class ModbusUsbSender : ModbusSender
    {
        /// <summary>
        /// Byte position where GetResponse resumes; it grows only by whole CRLF-terminated lines,
        /// so a trailing partial line is read again on the next call.
        /// </summary>
        long lOffset = 0;

        //Constructor
        internal ModbusUsbSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection) : base(iSenderId, objRequestBlockingCollection)
        {

        }

        //Implemetation of GetTransactionIdentifier given in ModbusSender
        internal override ushort GetTransactionIdentifier()
        {
            // This transport puts no identifier in its frames, so the value is 0.
            return Convert.ToUInt16(0);
        }

        //Implemetation of CreateBytes given in ModbusSender
        internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo)
        {
            byte[] byteArrReqFrame = objDalrodorModbusPDU.GetRequestFrame();
            string strReqFrame = ByteUtility.ByteArrayToString(byteArrReqFrame);

            byte[] byteArrFinal = null;

            byteArrFinal = GetUsbRequest(byteArrReqFrame);
            return byteArrFinal;
        }

        //Implemetation of WriteData given in ModbusSender
        internal override void WriteData(Stream objOutputStream, byte[] byteArrData)
        {
            objOutputStream.Write(byteArrData, 0, byteArrData.Length);
        }

        //Implemetation of ReadData given in ModbusSender
        internal override byte[] ReadData(Stream objOutputStream, ConnectionInfo objConnectionInfo)
        {
            // A single Read may return fewer than 65 bytes, and the rest of the buffer then stays
            // zero.
            byte[] byteArrResponse = new byte[65];
            objOutputStream.Read(byteArrResponse, 0, byteArrResponse.Length);
            byte byteUsbCommand = byteArrResponse[1];


            byte[] byteArrReadData = new byte[64];
            // Copies report bytes 2 to 63 into the first 62 slots, so the last two slots of the
            // 64-byte result stay zero and report byte 64 is not copied.
            Buffer.BlockCopy(byteArrResponse, 2, byteArrReadData, 0, byteArrReadData.Length - 2);

            return byteArrReadData;
        }

        //Method to generate full Usb message
        internal byte[] GetUsbRequest(byte[] byteArrData)
        {
            // Report ID, command byte, then the data, in as many 65-byte reports as the command
            // byte announces (0x81 one, up to 0x84 four).
            byte byteUsbCommand = GetUsbCommand(byteArrData);
            // Example: 100 data bytes (0x64) give command 0x82 and a 130-byte buffer, with the
            // data from index 2 on and the rest zero.
            byte[] byteArrFinal = new byte[65 * (byteUsbCommand - 0x80)];

            //Update Report ID
            byteArrFinal[0] = 0x00;

            //Create Usb Command
            byteArrFinal[1] = byteUsbCommand;

            //Copy Data
            for (int i = 0; i < byteArrData.Length; i++)
            {
                byteArrFinal[i + 2] = byteArrData[i];
            }
            return byteArrFinal;
        }

        internal byte GetUsbCommand(byte[] byteArrData)
        {
            // 0x81 covers up to 0x3F (63) bytes, which with the two leading bytes fill one 65-byte
            // report, and each further 64 bytes raises the command by one; lengths above 0xFF keep
            // 0x81.
            byte byteUsbCommand = 0x81;
            
            if ((byteArrData.Length > 0x3F) && (byteArrData.Length <= 0x7F))
                  byteUsbCommand= 0x82;
            else if ((byteArrData.Length > 0x7F) && (byteArrData.Length <= 0xBF))
                  byteUsbCommand= 0x83;
            else if ((byteArrData.Length > 0xBF) && (byteArrData.Length <= 0xFF))
                  byteUsbCommand = 0x84;

            return byteUsbCommand;
        }

        internal byte[] GetResponse(Stream objOutputStream)
        {
            List<byte> byteArrResponse = new List<byte>();
            string strResponse = "";
            // Seeks to the saved offset, so the stream must support seeking; lOffset moves past
            // every complete line read, including lines not tagged USB.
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
                    if ((strResponse.Split(',')[0]) == "USB")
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
            // No line tagged USB before the end of the stream.
            if (strResponse.Split(',')[0] != "USB")
                return null;
            // Fields 2, 3 and 4 are joined and hex-decoded.
            string str0 = strResponse.Split(',')[2];
            // The line needs at least five comma-separated fields; when field 4 is the last, it
            // still ends with the line's CR LF, since the raw bytes were decoded whole.
            string str1 = strResponse.Split(',')[3];
            string str2 = strResponse.Split(',')[4];

            strResponse = str0 + str1 + str2;

            byte[] byteArrResData = HexEncoding.GetBytes(strResponse, out int iLength);
            return byteArrResData;
        }
    }

}
