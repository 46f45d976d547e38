/*
 * Frames Modbus RTU requests and checks RTU replies with a CRC-16. CreateBytes appends two CRC
 * bytes to the PDU's request frame through GetRtuRequest, and WriteData writes the result in one
 * call. ReadData collects bytes until the stream reports its end, splits off the last two and
 * compares them with a CRC computed the same way. ModbusConstants.bBigEndian sets the CRC byte
 * order in both directions, so requests and reply checks agree. GetResponse separately scans a
 * seekable stream for comma-separated lines tagged RTU, resuming at lOffset, and decodes the
 * joined fields from hex.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Collections.Generic;
using com.dalrodor.comm;
using com.dalrodor.util;
using com.dalrodor.modbus.util;
namespace com.dalrodor.modbus
{
	internal class ModbusRtuSender: ModbusSender
	{
		
		#region private field
		/// <summary>
		/// Stream position where GetResponse resumes; it grows by every complete line consumed,
		/// tagged or not.
		/// </summary>
		long lOffset = 0;
		#endregion
		
		#region constructor
		internal ModbusRtuSender(int iSenderId,BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection):base(iSenderId,objRequestBlockingCollection)
		{
		}
		#endregion
		
		#region protected and internal method
		internal override ushort GetTransactionIdentifier()
		{
			return 0;
		}
		
		internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo)
		{
			byte[] byteArrRequest = objDalrodorModbusPDU.GetRequestFrame();
			string strRequest = ByteUtility.ByteArrayToString(byteArrRequest);
			byte[] byteArrData = null;
			
			byteArrData = GetRtuRequest(byteArrRequest);
			
			return byteArrData;
		}

		internal override void WriteData(Stream objOutputStream, byte[] byteArrData)
		{
			objOutputStream.Write(byteArrData, 0, byteArrData.Length);
		}
		
		internal override byte[] ReadData(Stream objOutputStream, ConnectionInfo objConnectionInfo)
		{
			// Read Response Frame from Comm Port
			List<byte> objReceiveStream = new System.Collections.Generic.List<byte>();
			try
			{
				int iReadStatus;
				// Reads until ReadByte returns -1. An exception from the stream ends the loop but
				// keeps the bytes already read, and the CRC check then judges them.
				while((iReadStatus = objOutputStream.ReadByte()) != -1)
					objReceiveStream.Add((byte)iReadStatus);
			}
			catch(Exception){}   
			byte[] byteArrRespones = objReceiveStream.ToArray();
			// Fewer bytes than a CRC is no answer.
			if(byteArrRespones.Length < 2)
				return null;
			// The last two bytes are the received CRC. For example, 7 bytes give 5 data bytes with
			// the CRC at indexes 5 and 6, and exactly 2 bytes give empty data.
			byte[] byteArrDataWithoutCrc = new byte[byteArrRespones.Length - 2];
			Buffer.BlockCopy(byteArrRespones, 0, byteArrDataWithoutCrc, 0, byteArrDataWithoutCrc.Length);
			
			// Check CRC Start
			int iCrc = ModbusUtility.GetCrc16(byteArrDataWithoutCrc);
			byte[] byteArrCalculatedCrc = new byte[2];
			// The high byte is placed first. When bBigEndian is false the pair is swapped, so the
			// low byte leads, matching GetRtuRequest.
			byteArrCalculatedCrc[0] = (byte)(iCrc >> 8);
			byteArrCalculatedCrc[1] = (byte)iCrc;
			if(!ModbusConstants.bBigEndian)
			{
				byteArrCalculatedCrc = ByteUtility.ReverseBytes(byteArrCalculatedCrc);
			}
			byte[] byteArrReceivedCrc = new byte[2];
			byteArrReceivedCrc[0] = byteArrRespones[byteArrRespones.Length - 2];
			byteArrReceivedCrc[1] = byteArrRespones[byteArrRespones.Length - 1];
			// A mismatch throws with the data part attached instead of returning null, so callers
			// see a CRC error rather than a missing reply.
			if(byteArrCalculatedCrc[0] != byteArrReceivedCrc[0] || byteArrCalculatedCrc[1] != byteArrReceivedCrc[1])
				throw new ModbusResponseCheckException(byteArrDataWithoutCrc, ModbusConstants.ExceptionCode.CRCError);
			// Check CRC End
			
			return byteArrDataWithoutCrc;
		}
		#endregion
		
		#region internal method
		internal byte[] GetRtuRequest(byte[] byteArrData)
		{
			
			// The CRC covers the whole frame. A 6-byte frame becomes 8 bytes, with the CRC low
			// byte first when bBigEndian is false.
			int iCrc = ModbusUtility.GetCrc16(byteArrData);
			byte[] byteArrCrc = new byte[2];
			byteArrCrc[0] = (byte)(iCrc >> 8);
			byteArrCrc[1] = (byte)iCrc;
			if(!ModbusConstants.bBigEndian)
			{
				byteArrCrc = ByteUtility.ReverseBytes(byteArrCrc);
			}
			byte[] byteArrRequest = ByteUtility.Combine(byteArrData,byteArrCrc);
			return byteArrRequest;
		}
		
		internal byte[] GetResponse(Stream objOutputStream)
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
				// CR (13) followed by LF (10) closes a line, and the collected bytes, terminator
				// included, are tested for the RTU tag.
				if(iPreviousValue == 13 && iReadStatus == 10)
				{
					byte[] byteArray = objReceiveStream.ToArray();
					lOffset += byteArray.Length;
					strResponse = Encoding.UTF8.GetString(byteArray);
					if(strResponse.Split(',')[0] == "RTU")
					{
						break;
					}
					else
						objReceiveStream.Clear();
				}
				iPreviousValue = iReadStatus;
			}
			// No line tagged RTU before the end of the stream.
			if(strResponse.Split(',')[0] != "RTU")
				return null;
			// Fields 2, 3 and 4 are joined and field 1 is skipped; a line with fewer than five
			// fields throws IndexOutOfRangeException.
			string strRtuHeader = strResponse.Split(',')[2];
			string strRtuHexData = strResponse.Split(',')[3];
			string strRtuFooter = strResponse.Split(',')[4];
			strResponse = strRtuHeader + strRtuHexData + strRtuFooter;
			int iLength = 0;
			// HexEncoding turns the joined text into bytes; the length it reports through iLength
			// is not used here.
			byte[] byteArrData = HexEncoding.GetBytes(strResponse,out iLength);
			return byteArrData;
		}
		#endregion
	}
}
