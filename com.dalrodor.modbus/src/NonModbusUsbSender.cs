using System;
using System.Collections.Concurrent;
using com.dalrodor.util;
using com.dalrodor.comm;
using com.dalrodor.nonmodbus;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.dalrodor.modbus
{
    class NonModbusUsbSender : NonModbusSender
    {
        private long lOffset = 0;

        internal NonModbusUsbSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection)
            : base(iSenderId, objRequestBlockingCollection)
        {
        }

        internal override UInt16 GetTransactionIdentifier()
        {
            return 0;
        }

        /// <summary>
        /// Wraps the request frame from the PDU in the 65-byte USB packet built by GetUsbRequest.
        /// The hex string is built but not used in the result.
        /// </summary>
        internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU)
        {
            // Based on Modbus RTU
            byte[] byteArrData = objDalrodorModbusPDU.GetRequestFrame();
            string strPDU = ByteUtility.ByteArrayToString(byteArrData);
            byte[] byteArrUsbRequest = null;
                byteArrUsbRequest = GetUsbRequest(byteArrData);
            return byteArrUsbRequest;
        }

        internal override void WriteData(Stream objOutputStream, byte[] byteArrData)
        {
            objOutputStream.Write(byteArrData, 0, byteArrData.Length);
        }

        /// <summary>
        /// Returns 64 bytes. Bytes 0 to 61 are copied from packet bytes 2 to 63, and the last two
        /// bytes stay zero. A single Read may return fewer than 65 bytes, and any unread tail stays
        /// zero.
        /// </summary>
        internal override byte[] ReadData(Stream objOutputStream)
        {
            byte[] byteArrData = new byte[65];
            objOutputStream.Read(byteArrData, 0, byteArrData.Length);

            //Get Response Command
            byte byteCommand = byteArrData[1];//usb command property is always second array

            //Discard usb header, usb header contain 2 byte.
            byte[] byteArrFormattedData = new byte[64];
            // Copies 62 bytes, not 64, so packet byte 64 is never copied.
            Buffer.BlockCopy(byteArrData, 2, byteArrFormattedData, 0, byteArrFormattedData.Length - 2);
            return byteArrFormattedData;

        }

        /// <summary>
        /// Packet layout is byte 0 = 0, byte 1 = size command, then the frame from byte 2, in as
        /// many 65-byte packets as the command announces (129 one, up to 132 four).
        /// </summary>
        internal byte[] GetUsbRequest(byte[] byteArrData)
        {
            //Usb request need first byte 0. if we ignore 0 value usb driver will not accept value
            //Usb request need second byte Command for define frame size.
            byte byteCommand = GetUsbCommand(byteArrData);
            byte[] byteArrUsbFrame = new byte[65 * (byteCommand - 128)];

            //First bit always zero
            byteArrUsbFrame[0] = 0;

            //Get Command
            byteArrUsbFrame[1] = byteCommand;

            //Add Modbus Frame
            for (int i = 0; i < byteArrData.Length; i++)
            {
                byteArrUsbFrame[i + 2] = byteArrData[i];
            }

            return byteArrUsbFrame;
        }

        /// <summary>
        /// Picks the command by frame length. 0 to 63 gives 129, 64 to 127 gives 130, 128 to 191
        /// gives 131, and 192 to 255 gives 132. Anything longer than 255 falls back to 129.
        /// </summary>
        internal byte GetUsbCommand(byte[] byteArrData)
        {

            byte byteCommand = 129;
            if (byteArrData.Length > 63 && byteArrData.Length <= 127)
            {
                byteCommand = 130;
            }
            else if (byteArrData.Length > 127 && byteArrData.Length <= 191)
            {
                byteCommand = 131;
            }
            else if (byteArrData.Length > 191 && byteArrData.Length <= 255)
            {
                byteCommand = 132;
            }

            return byteCommand;
        }

        /// <summary>
        /// Scans the stream from lOffset for lines ending in CR LF and stops at the first line
        /// whose first comma field is "USB". lOffset moves past every complete line read, so the
        /// next call resumes after it. A partial trailing line is not counted and is read again
        /// next time.
        /// </summary>
        internal byte[] GetResponse(Stream objOutputStream)
        {
            List<byte> listData = new List<byte>(); ;
            string strLogEntry = "";
            objOutputStream.Seek(this.lOffset, SeekOrigin.Begin);
            int iValue;
            int iTempValue = 0;


            while ((iValue = objOutputStream.ReadByte()) != -1)
            {
                listData.Add((byte)iValue);

                //Check if frame Terminator is at the end of frame
                if (iTempValue == 13 && iValue == 10)
                {
                    byte[] byteArrNewData = listData.ToArray();
                    // Advances for skipped lines as well as for the matched one, so non-USB lines
                    // are never revisited.
                    this.lOffset += byteArrNewData.Length;
                    strLogEntry = UTF8Encoding.UTF8.GetString(byteArrNewData);
                    if (strLogEntry.Split(',')[0] == "USB")
                    {
                        break;
                    }
                    else
                    {
                        listData.Clear();
                    }
                }

                iTempValue = iValue;
            }

            // No line tagged USB before the end of the stream.
            if (strLogEntry.Split(',')[0] != "USB")
                return null;
            //Temprory Solution
            String strDigitalFrame = strLogEntry.Split(',')[2];
            String strAnalogFrame = strLogEntry.Split(',')[3];
            String strRegisterFrame = strLogEntry.Split(',')[4];
            // The three fields are joined with no separator and then hex-decoded as one string.
            strLogEntry = strDigitalFrame + strAnalogFrame + strRegisterFrame;

            int iErrorNo = 0;
            byte[] byteArrResponse = HexEncoding.GetBytes(strLogEntry, out iErrorNo);
            return byteArrResponse;
        }
    }
}
