/*
 * Carries requests through files rather than a device. WriteData appends the request's hex text
 * with a timestamp to a log file and remembers that text. ReadData then looks it up in the
 * connection's stream, read as CRLF-terminated lines whose first field is a request and second its
 * response, and hex-decodes the matching response. WriteData must therefore precede each ReadData.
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

    internal class NonModbusFileSender : NonModbusSender
    {
        byte[] byteArrColon = new byte[] { 0x3A };        //Hex ':'
        byte[] byteArrNewLine = new byte[] { 0x0D, 0x0A };
        long lOffset = 0;
        /// <summary>
        /// Hex text of the last written request; GetResponse matches lines against it and then
        /// clears it.
        /// </summary>
        string strRequest = "";

        StreamWriter objReqResStream = null;

        //Constructor
        internal NonModbusFileSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection) : base(iSenderId, objRequestBlockingCollection)
        {

        }

        //Implemetation of GetTransactionIdentifier given in ModbusSender
        internal override ushort GetTransactionIdentifier()
        {
            return Convert.ToUInt16(0);
        }

        internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU)
        {
            // The request frame passes through unchanged, with no header or checksum.
            byte[] byteArrFinal = objDalrodorModbusPDU.GetRequestFrame();
            return byteArrFinal;
        }

        //Implemetation of WriteData given in ModbusSender
        internal override void WriteData(Stream objOutputStream, byte[] byteArrDataToWrite)
        {
            strRequest = ByteUtility.ByteArrayToString(byteArrDataToWrite);

            // Opens and closes "Req_Res.log" in the process's current directory on each write;
            // nothing is written to the stream argument.
            using (StreamWriter w = File.AppendText("Req_Res.log"))
            {
                w.WriteLine(DateTime.Now.ToString("dd-MM-yy HH:mm:ss") + " : " + strRequest);
            }
        }

        //Implemetation of ReadData given in ModbusSender
        internal override byte[] ReadData(Stream objOutputStream)
        {
            string strResponse = GetResponse(objOutputStream);
            byte[] byteArrResData = ByteUtility.GetByteArrayFromHexString(strResponse);
            return byteArrResData;
        }

        internal string GetResponse(Stream objOutputStream)
        {
            List<byte> byteArrResponse = new List<byte>();
            string strResponse = "";

            try
            {
                // Each lookup rescans from the start, so the first line whose first field equals
                // the request is used every time that request is sent.
                lOffset = 0;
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
                        // An exact text match between the line's first field and the request's hex
                        // text.
                        if ((strResponse.Split(',')[0]) == strRequest)
                        {
                            break;
                        }
                        else
                        {
                            strResponse = "";
                            byteArrResponse.Clear();
                        }
                    }
                    iPreviousData = iData;
                }
                // The response is field 1; if the line has only two fields, that field still
                // carries the CR LF.
                if (strResponse != "")
                    strResponse = strResponse.Split(',')[1];
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared even when nothing matched, so a ReadData without a new WriteData looks
                // for lines whose first field is empty.
                strRequest = "";
            }
            return strResponse;
        }
    }

}
