/*
 * Sends requests as text lines: the request frame plus an LRC byte, run through
 * ByteUtility.GetAsciiBytes, between a colon and CR LF, written one byte at a time with
 * configurable pauses. ReadData reads one line back and either passes a download-style line
 * through or strips the colon, hex-decodes the rest and checks its trailing LRC, throwing
 * ModbusResponseCheckException on a missing colon or bad LRC. GetResponse is a separate reader
 * that looks for a line tagged ASCII in a seekable text stream.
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

    internal class NonModbusAsciiSender : NonModbusSender
    {
        private static log4net.ILog modbusAsciiSenderLogger = log4net.LogManager.GetLogger("ModbusAsciiSenderLogger");

        /// <summary>
        /// Milliseconds slept after each written byte and after each whole line; a value of 0 still
        /// calls Thread.Sleep(0).
        /// </summary>
        int iCharDelay = 0;
        int iLineDelay = 0;
        byte[] byteArrColon = new byte[] { 0x3A };        //Hex ':'
        /// <summary>
        /// CR LF, appended after every request line.
        /// </summary>
        byte[] byteArrNewLine = new byte[] { 0x0D, 0x0A };
        /// <summary>
        /// Byte position where GetResponse resumes; it grows only by complete CRLF-terminated
        /// lines.
        /// </summary>
        long lOffset = 0;
        // Kept while the stream stays the same, so lines it has read ahead are not lost.
        StreamReader srAsciiStreamReader = null;

        //Constructor
        internal NonModbusAsciiSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection, int iCharDelay, int iLineDelay) : base(iSenderId, objRequestBlockingCollection)
        {
            this.iCharDelay = iCharDelay;
            this.iLineDelay = iLineDelay;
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

            // Only the LRC is added here; the colon and CR LF are added in WriteData.
            byte[] byteArrFinal = GetAsciiRequest(byteArrReqFrame);
            return byteArrFinal;
        }

        //Implemetation of WriteData given in ModbusSender
        internal override void WriteData(Stream objOutputStream, byte[] byteArrDataToWrite)
        {
            byte[] byteArrAsciiBytes = ByteUtility.GetAsciiBytes(byteArrDataToWrite);

            byte[] byteArrTemp = ByteUtility.Combine(byteArrColon, byteArrAsciiBytes);
            byteArrDataToWrite = ByteUtility.Combine(byteArrTemp, byteArrNewLine);   //Add CR,LF

            modbusAsciiSenderLogger.Info("@WriteData = ByteArrData To Write : " + ByteUtility.ByteArrayToString(byteArrDataToWrite));

            // Bytes go out one at a time with iCharDelay after each, so a 17-byte line with a 2 ms
            // delay takes at least 34 ms plus iLineDelay.
            for (int i = 0; i < byteArrDataToWrite.Length; i++)
            {
                objOutputStream.Write(byteArrDataToWrite, i, 1);
                System.Threading.Thread.Sleep(iCharDelay);
            }
            System.Threading.Thread.Sleep(iLineDelay);
        }

        //Implemetation of ReadData given in ModbusSender
        internal override byte[] ReadData(Stream objOutputStream)
        {
            if (srAsciiStreamReader == null || srAsciiStreamReader.BaseStream != objOutputStream)
                srAsciiStreamReader = new StreamReader(objOutputStream);
            // ReadLine drops the CR LF and returns null at the end of the stream, which makes the
            // download check throw into SendData's catch.
            string strResponse = srAsciiStreamReader.ReadLine();

            // Lines this check accepts skip the colon and LRC checks and are hex-decoded whole.
            if (CheckDownloadDataResponse(strResponse))
            {
                byte[] byteArrDataReadTemp = ByteUtility.GetByteArrayFromHexString(strResponse);
                return byteArrDataReadTemp;
            }


            // Drops the first character, which the check below expects to be the colon.
            string strResponseData = strResponse.Substring(1);
            modbusAsciiSenderLogger.Info("@ReadData = Data Read(String) : " + strResponseData);

            byte[] byteArrResponseBytes = ByteUtility.GetByteArrayFromHexString(strResponseData);

            // The hex body is decoded before the colon is checked, so a malformed body can throw
            // before the ColonNotPresent code is raised.
            if (strResponse[0] != ':')
                throw new ModbusResponseCheckException(ByteUtility.GetByteArrayFromHexString(strResponse), ModbusConstants.ExceptionCode.ColonNotPresent);

            //Get checksum byte(Lrc).That is last byte
            byte[] byteArrDataReadTemp2 = new byte[byteArrResponseBytes.Length - 1];
            Buffer.BlockCopy(byteArrResponseBytes, 0, byteArrDataReadTemp2, 0, byteArrDataReadTemp2.Length);

            //Check LRC
            byte byteCheckSum = ModbusUtility.CalculateLrc(byteArrDataReadTemp2);

            // The LRC is computed over every decoded byte but the last and compared with that last
            // byte; on a mismatch the exception carries the frame without its LRC.
            if (byteCheckSum != byteArrResponseBytes[byteArrResponseBytes.Length - 1])
                throw new ModbusResponseCheckException(byteArrDataReadTemp2, ModbusConstants.ExceptionCode.LRCError);

            return byteArrDataReadTemp2;
        }


        private bool CheckDownloadDataResponse(string strResponse)
        {
            // Only an exact "EOF" matches; case and surrounding spaces are not ignored.
            if (strResponse.Equals("EOF"))
                return true;

            // Lines shorter than 4 characters have no prefix to look at.
            if ((strResponse.Length > 3 && strResponse.Substring(3, 1).Equals("<") || strResponse.StartsWith("<")) && strResponse.EndsWith(">"))
                return true;

            // Example: "12:<OK>" matches because index 3 is '<' and it ends with '>', while "<OK"
            // does not, having no closing '>'.
            return false;
        }


        //Method to generate Ascii frame
        internal byte[] GetAsciiRequest(byte[] byteArrRequest)
        {
            // Appends a single LRC byte, so an n-byte request comes back as n + 1 bytes.
            byte byteLrc = ModbusUtility.CalculateLrc(byteArrRequest);

            byte[] byteArrTemp = new byte[1];
            byteArrTemp[0] = byteLrc;
            byte[] byteArrFinal = ByteUtility.Combine(byteArrRequest, byteArrTemp);
            return byteArrFinal;
        }

        internal string GetResponse(Stream objOutputStream)
        {
            List<byte> byteArrResponse = new List<byte>();
            string strResponse = "";
            // Seeks to lOffset and moves it past every complete line read, including lines not
            // tagged ASCII, so skipped lines are not seen again; it returns "" when no tagged line
            // is found.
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
                    if ((strResponse.Split(',')[0]) == "ASCII")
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
            // No line tagged ASCII before the end of the stream.
            if (strResponse.Split(',')[0] != "ASCII")
                return "";
            // The tagged line needs at least five comma-separated fields; fields 2 to 4 are joined
            // as text, and when field 4 is the last it still holds the CR LF.
            string str0 = strResponse.Split(',')[2];
            string str1 = strResponse.Split(',')[3];
            string str2 = strResponse.Split(',')[4];
            strResponse = str0 + str1 + str2;

            return strResponse;
        }
    }
}
