/*
 * Frames Modbus ASCII requests and checks ASCII replies. CreateBytes takes the request frame from
 * the PDU and appends a one-byte LRC. WriteData then turns those bytes into ASCII through
 * ByteUtility.GetAsciiBytes, wraps them in a colon and CR LF, and writes them one byte at a time
 * with pauses. ReadData reads one line through the reader kept in objReader, decodes its hex text
 * and checks the last byte against the LRC of the rest. GetResponse separately scans a seekable
 * stream for comma-separated lines tagged ASCII, resuming at lOffset.
 */
using System;
using log4net;
using System.IO;
using System.Collections.Concurrent;
using System.Text;
using System.Collections.Generic;
using com.dalrodor.comm;
using com.dalrodor.util;
using com.dalrodor.modbus.util;

namespace com.dalrodor.modbus
{
	internal class ModbusAsciiSender: ModbusSender
	{
		private static ILog modbusAsciiSenderLogger = LogManager.GetLogger("ModbusAsciiSenderLogger");
		/// <summary>
		/// Milliseconds slept after each single byte written; iLineDelay is slept once after the
		/// whole line.
		/// </summary>
		private int iCharDelay = 0;
		private int iLineDelay = 0;
		byte[] byteArrColon = new byte[]{0x3A}; 
		byte[] byteArrNewLine = new byte[]{0x0D,0x0A}; 
		/// <summary>
		/// Stream position where GetResponse resumes; it grows by the length of every complete line
		/// consumed, tagged or not.
		/// </summary>
		long lOffset = 0;
		// Kept while the stream stays the same, so lines it has read ahead are not lost.
		StreamReader objReader = null;
		
		internal ModbusAsciiSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection, int iCharDelay, int iLineDelay):base(iSenderId,objRequestBlockingCollection)
		{
			this.iCharDelay = iCharDelay;
			this.iLineDelay = iLineDelay;
		}
		
		/// <summary>
		/// Always 0, because ASCII frames carry no transaction identifier.
		/// </summary>
		internal override ushort GetTransactionIdentifier()
		{
			return 0;
		}

		internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU,ConnectionInfo objConnectionInfo)
		{
			byte[] byteArrRequest = objDalrodorModbusPDU.GetRequestFrame();
			byte[] byteArrData = GetAsciiRequest(byteArrRequest);
			
			return byteArrData;
		}

		
		internal override void WriteData(Stream objOutputStream, byte[] byteArrDataToWrite)
		{
			byte[] byteArrLrc = ByteUtility.GetAsciiBytes(byteArrDataToWrite);
			byteArrLrc = ByteUtility.Combine(byteArrColon,byteArrLrc);
			byteArrDataToWrite = ByteUtility.Combine(byteArrLrc,byteArrNewLine);
			modbusAsciiSenderLogger.Info("@WriteData = ByteArrData To Write : " + ByteUtility.ByteArrayToString(byteArrDataToWrite));
			// Writing one byte per call lets the character delay fall between every byte. With 10
			// bytes, iCharDelay 5 and iLineDelay 20, a line takes at least 70 ms.
			for(int i = 0;i < byteArrDataToWrite.Length;i++)
			{
				objOutputStream.Write(byteArrDataToWrite,i,1);
				System.Threading.Thread.Sleep(iCharDelay);
			}
			System.Threading.Thread.Sleep(iLineDelay);
		
		}
		
		internal override byte[] ReadData(Stream objOutputStream,ConnectionInfo objConnectionInfo)
		{
			// Comparing BaseStream notices when a different stream is passed in, and only then is
			// a new reader made.
			if(objReader == null || objReader.BaseStream != objOutputStream)
				objReader = new StreamReader(objOutputStream);
			// ReadLine drops the CR LF terminator, so after the first character only hex pairs
			// remain, ending in the LRC pair.
			string strInputLine = objReader.ReadLine();
			string strDataLine = strInputLine.Substring(1); // Remove start char ':'
			modbusAsciiSenderLogger.Info("@ReadData = Data Read(String) : " + strDataLine);
			byte[] byteArrData = ByteUtility.GetByteArrayFromHexString(strDataLine);
			if(strInputLine[0] != ':')
				throw new ModbusResponseCheckException(ByteUtility.GetByteArrayFromHexString(strInputLine), ModbusConstants.ExceptionCode.ColonNotPresent);
			// Every decoded byte except the last is message data. For example, 5 decoded bytes
			// give 4 data bytes, and byte 4 is the received LRC.
			byte[] byteArrDataWithoutLrc = new byte[byteArrData.Length - 1];
			Buffer.BlockCopy(byteArrData, 0, byteArrDataWithoutLrc, 0, byteArrDataWithoutLrc.Length);
			byte iCalculatedLRC = ModbusUtility.CalculateLrc(byteArrDataWithoutLrc);
			if(iCalculatedLRC != byteArrData[byteArrData.Length - 1])
			{
				throw new ModbusResponseCheckException(byteArrDataWithoutLrc, ModbusConstants.ExceptionCode.LRCError);
			}
			return byteArrDataWithoutLrc;
		}

		/// <summary>
		/// Appends the LRC of the whole request as one trailing byte, so a 6-byte request yields 7
		/// bytes, which WriteData later hex-encodes.
		/// </summary>
		internal byte[] GetAsciiRequest(byte[] byteArrRequest)
		{
			byte iLRC = ModbusUtility.CalculateLrc(byteArrRequest);
			byte[] byteArrLrc = new byte[1];
			byteArrLrc[0] = iLRC;
		    byte[] byteArrResponse = ByteUtility.Combine(byteArrRequest,byteArrLrc);
			return byteArrResponse;
		}
		
		internal string GetResponse(Stream objOutputStream)
		{
			List<byte> objReceiveStream = new System.Collections.Generic.List<byte>();
			string strResponse = "";
			// Needs a seekable stream; each call continues after the last line that was taken.
			objOutputStream.Seek(lOffset,SeekOrigin.Begin);
			int iReadStatus;
			int iPreviousValue = 0;
			while((iReadStatus = objOutputStream.ReadByte()) != -1)
			{
				objReceiveStream.Add((byte)iReadStatus);
				// A line ends at CR (13) followed by LF (10). The bytes collected up to that
				// point, terminator included, form the line.
				if(iPreviousValue == 13 && iReadStatus == 10)
				{
					byte[] byteArray = objReceiveStream.ToArray();
					lOffset += byteArray.Length;
					strResponse = Encoding.UTF8.GetString(byteArray);
					if(strResponse.Split(',')[0] == "ASCII")
					{
						break;
					}
					else
						objReceiveStream.Clear();
				}
				iPreviousValue = iReadStatus;
			}
			// No line tagged ASCII before the end of the stream.
			if(strResponse.Split(',')[0] != "ASCII")
				return "";
			// Fields 2, 3 and 4 are joined and field 1 is skipped, so 'ASCII,x,:01,0300,F8\r\n'
			// gives ':010300F8\r\n'; field 4 keeps the CR LF. A line with fewer than five fields
			// throws IndexOutOfRangeException.
			string strAsciiHeader = strResponse.Split(',')[2];
			string strAsciiHexData = strResponse.Split(',')[3];
			string strAsciiFooter = strResponse.Split(',')[4];
			strResponse = strAsciiHeader + strAsciiHexData + strAsciiFooter;
		
			return strResponse;
		}
	}
}
