/*
 * Turns a raw download reply into a Response whose frame data holds the bytes between the start
 * and end markers. It also flags whether the reply began a new batch or was the end-of-download
 * marker. GetInsance works on the reply as text and picks its marker handling from the
 * communication type that Response holds statically. SetFrame instead splits a binary frame into
 * address, function and data, and wraps the data in a DataStream for reading.
 */
using System;
using com.dalrodor.comm;
using com.dalrodor.util;

namespace com.dalrodor.modbus {
    public class DownloadResponse : Response
    {
        /// <summary>
        /// Set by GetInsance when the start marker is not the first thing in the reply, and read
        /// back through IsNewBatchDataStart.
        /// </summary>
        protected bool newBatchDataStart = false;
        protected bool endOfDownload = false;

        private byte[] byteArrResponseFrame;
        private int iDataLength;
        protected DataStream objDataStream;
		private enumResponseState enumResponseStateValue;

        public DownloadResponse()
        {

        }

        public static DownloadResponse GetInsance(DalrodorModbusPDU objDalrodorModbusPDU, byte[] byteArrResponseFrame)
        {
            DownloadResponse objDownloadResponse = new DownloadResponse();
            // A null or empty reply gives a FAILED response with no frame data and no flags set.
            if (byteArrResponseFrame != null && byteArrResponseFrame.Length > 0)
            {
                string strReceived = ByteUtility.ByteArrayToString(byteArrResponseFrame);
                if (Response.objConnectionInfo.GetCommunicationType() == enumCommunicationType.ASCII)
                {
                    if (!strReceived.Equals("EOF"))
                    {
                        // Start :DalrodorNo : 2012170002
                        int iIndexOf1 = strReceived.IndexOf('<');
                        if (iIndexOf1 != 0)
                            objDownloadResponse.newBatchDataStart = true;

                        int iIndexOf2 = strReceived.IndexOf('>');

                        // Keeps only the text between the markers. For "<0A0B>", iIndexOf1 is 0
                        // and iIndexOf2 is 5, so Substring(1, 4) gives "0A0B", which the hex
                        // conversion below turns into {0x0A, 0x0B}.
                        strReceived = strReceived.Substring(iIndexOf1 + 1, iIndexOf2 - iIndexOf1 - 1);
                        // End :DalrodorNo : 2012170002
                    }
                    else
                    {
                        objDownloadResponse.endOfDownload = true;
                    }
                }
                else if (Response.objConnectionInfo.GetCommunicationType() == enumCommunicationType.TCPIP)
                {
                    if (!strReceived.Equals("454F46"))
                    {
                        // Start :DalrodorNo : 2012170002
                        int iIndexOf1 = strReceived.IndexOf("3C");
                        if (iIndexOf1 != 0)
                            objDownloadResponse.newBatchDataStart = true;

                        // The end marker is searched from the end of the string, unlike the ASCII
                        // branch, so an earlier match of the marker text inside the payload does
                        // not cut the data short.
                        int iLastIndexOf2 = strReceived.LastIndexOf("3E");

                        // The markers are two characters wide, hence the offsets of 2. For
                        // "3C0A0B3E", iIndexOf1 is 0 and iLastIndexOf2 is 6, so Substring(2, 4)
                        // gives "0A0B".
                        strReceived = strReceived.Substring(iIndexOf1 + 2, iLastIndexOf2 - iIndexOf1 - 2);
                        // End :DalrodorNo : 2012170002
                    }
                    else
                    {
                        objDownloadResponse.endOfDownload = true;
                    }
                }
                // Start :DalrodorNo : 2012170003 : Converting Hex string to unsigned Byte Arry
                byteArrResponseFrame = ByteUtility.GetByteArrayFromHexString(strReceived);
                // En :DalrodorNo : 2012170003

                objDownloadResponse.byteArrFrameData = byteArrResponseFrame;
                objDownloadResponse.SetState(enumResponseState.SUCCESSFULL);
                return objDownloadResponse;
            }
            else
            {
                objDownloadResponse.SetState(enumResponseState.FAILED);
                return objDownloadResponse;
            }
        }

        internal void SetFrame(byte[] byteArrResponseFrame)
        {
            this.byteArrResponseFrame = byteArrResponseFrame;
            // Drops the address and function bytes, so a 7-byte frame gives iDataLength 5, copied
            // from index 2 on. A frame shorter than 2 bytes gives a negative length, and creating
            // the array throws.
            this.iDataLength = (byteArrResponseFrame.Length - 2);

            this.byteArrFrameData = new byte[iDataLength];
            Array.Copy(byteArrResponseFrame, 2, this.byteArrFrameData, 0, iDataLength);
            this.objDataStream = new DataStream(this.byteArrFrameData);
        }

        /// <summary>
        /// Reads the frame stored by SetFrame, so SetFrame must have run first; the same holds for
        /// GetFunction.
        /// </summary>
        public byte GetDeviceAddress() { return byteArrResponseFrame[0]; }

        public byte GetFunction() { return byteArrResponseFrame[1]; }

        public byte[] GetData()
        {
            return byteArrFrameData;
        }

        /// <summary>
        /// The data that SetFrame took from the frame, from iOffset on.
        /// </summary>
        public byte[] GetData(int iOffset)
        {
            // With iDataLength 5, an offset of 5 or more throws, while an offset of 2 returns the
            // 3 bytes at indices 2 to 4.
            if (iOffset > iDataLength - 1)
            {
                throw new Exception("OutofBounds");
            }
            byte[] byteArrFrameData = new byte[iDataLength - iOffset];
            Array.Copy(this.byteArrFrameData, iOffset, byteArrFrameData, 0, iDataLength - iOffset);
            return byteArrFrameData;
        }

        // Start DalrodorNo : 20121119014
        public bool IsNewBatchDataStart()
        {
            return newBatchDataStart;
        }
        // End DalrodorNo : 20121119014

        // Start DalrodorNo : 20121119016
        public bool IsEndOfDownload()
        {
            return endOfDownload;
        }
        // End DalrodorNo : 20121119016
    }
}
