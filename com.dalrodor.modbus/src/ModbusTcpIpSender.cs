/*
 * Builds Modbus TCP frames with a 6-byte header (transaction identifier, protocol identifier 0,
 * length) and reads replies back the same way. GetTcpIpRequest, reached through CreateBytes, takes
 * the next value from a counter shared by all instances and keeps it in
 * usThisTransactionIdentifier. ReadData later compares the reply's first two bytes with that
 * value. For INTERNET_DATA_EXPLORE connections, the PDU frame is first wrapped in a length byte,
 * an identifier byte, the serial number text and a CRC-16. ReadData unwraps and checks that
 * envelope against the serial number and identifier stored by the last request, so CreateBytes
 * must run before ReadData on the same instance.
 */
using System;
using log4net;
using System.Collections.Concurrent;
using System.IO;
using com.dalrodor.comm;
using com.dalrodor.util;
using com.dalrodor.modbus.util;

namespace com.dalrodor.modbus
{
	internal class ModbusTcpIpSender: ModbusSender
	{
		/// <summary>
		/// Shared by all instances. It is a ushort, so the increment after 65535 wraps it to 0.
		/// </summary>
		private static ushort usTransactionIdentifier = 0;
		// Guards the shared counter for every instance.
		private static readonly object objTransactionIdentifierLock = new object();
		
		private static ILog modbusTcpIpSenderLogger = LogManager.GetLogger("ModbusTcpIpSenderLogger");
		/// <summary>
		/// Identifier of this instance's latest request; GetTransactionIdentifier returns it so
		/// ReadData can match the reply.
		/// </summary>
		private ushort usThisTransactionIdentifier = 0;		
		/// <summary>
		/// Serial number and identifier of the last INTERNET_DATA_EXPLORE request, kept to check
		/// the reply envelope.
		/// </summary>
		private string strSerialNumber = "";		
		private int iIdentifier = 0;		
		long lOffset = 0;
		
		internal ModbusTcpIpSender(int iSenderId,BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection):base(iSenderId,objRequestBlockingCollection)
		{
		}
		
		internal override ushort GetTransactionIdentifier()
		{
			return usThisTransactionIdentifier;
		}

		internal override byte[] CreateBytes(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo)
		{
			byte[] byteArrData = GetTcpIpRequest(objDalrodorModbusPDU,objConnectionInfo);
			
			return byteArrData;
		}

		internal override void WriteData(Stream objOutputStream, byte[] byteArrData)
		{
			objOutputStream.Write(byteArrData, 0, byteArrData.Length);
			Console.WriteLine("Request : " + ByteUtility.ByteArrayToString(byteArrData));
		}
		
		internal override byte[] ReadData(Stream objOutputStream,ConnectionInfo objConnectionInfo)
		{
			// The 6-byte header is read first, because its last two bytes say how many bytes
			// follow.
			byte[] byteArrMBAPHeader = new byte[6];
			try
			{
				// A short count means the stream ended inside the header. Like a read exception,
				// which is logged, it yields null rather than an exception.
				int iBytesRead = NonModbusTcpIpSender.ReadFully(objOutputStream, byteArrMBAPHeader);
				modbusTcpIpSenderLogger.Info("@ReadData = MBAP Read Length : " + iBytesRead.ToString());
				if(iBytesRead < byteArrMBAPHeader.Length)
				{
					return null;
				}
			}
			catch(Exception ex)
			{
				modbusTcpIpSenderLogger.Error("@ReadData = Exception(MBAPHeaderRead) : " + ex.ToString());                                
				return null;
			}
			byte[] temp = new byte[2];
			temp[0] = byteArrMBAPHeader[4];
			temp[1] = byteArrMBAPHeader[5];
			// BitConverter decodes in host order, so with bBigEndian the pair is swapped first. On
			// a little-endian host, bytes 00 06 become 6.
			if(ModbusConstants.bBigEndian)
			{
				temp = ByteUtility.ReverseBytes(temp);
			}
			ushort usMessageLength = BitConverter.ToUInt16(temp, 0);
			modbusTcpIpSenderLogger.Info("@ReadData = MBAP Header : " + ByteUtility.ByteArrayToString(byteArrMBAPHeader));
			modbusTcpIpSenderLogger.Info("@ReadData = MessageLength : " + usMessageLength.ToString());
			
			// The block holds exactly the announced number of bytes; anything after it stays in
			// the stream for the next read.
			byte[] byteArrDataBlock = new byte[usMessageLength];
			try
			{
				if(NonModbusTcpIpSender.ReadFully(objOutputStream, byteArrDataBlock) < byteArrDataBlock.Length)
					return null;
				modbusTcpIpSenderLogger.Info("@ReadData = Read ByteArray : " + ByteUtility.ByteArrayToString(byteArrDataBlock));
			}
			catch(Exception ex)
			{
				modbusTcpIpSenderLogger.Error("@ReadData = Exception(DataRead) : " + ex.ToString());
				return null;
			}
			byte[] byteArrFrame = ByteUtility.Combine(byteArrMBAPHeader,byteArrDataBlock);
			// The expected identifier is encoded the same way as the request header, so its two
			// bytes can be compared directly with the reply's.
			ushort usTransactionIdentifierTemp = GetTransactionIdentifier();
			byte[] temp2 = BitConverter.GetBytes(usTransactionIdentifierTemp);
			if(ModbusConstants.bBigEndian)
			{
				temp2 = ByteUtility.ReverseBytes(temp2);
			}
			
			// The data is the frame without its 6-byte header, which is the block just read.
			byte[] byteArrData = ByteUtility.GetTruncatedBytesStartFrom(byteArrFrame,6,byteArrFrame.Length - 6);			
			
			// On an identifier mismatch this reply is dropped and exactly one more frame is read
			// by ReadDataExtra, which throws if that one also mismatches.
			if (temp2[0] != byteArrFrame[0] || temp2[1] != byteArrFrame[1])
			{
				return ReadDataExtra(objOutputStream);
			}
			else
			{
				if(objConnectionInfo.GetCommunicationType() == enumCommunicationType.INTERNET_DATA_EXPLORE)
				{
					// The envelope needs at least 12 bytes: a length byte, an identifier byte, 8
					// serial-number bytes and 2 CRC bytes, with the payload between the serial
					// number and the CRC.
					if(byteArrData.Length < 12)
					{
						modbusTcpIpSenderLogger.Info("@ReadData = Recived Data Length less then 12. Length : " + byteArrData.Length);
						return null;
					}
					// The first envelope byte must equal the block's own length. A 16-byte block
					// needs 16 there and carries 4 payload bytes.
					int iNoOfCharacter = byteArrData[0];
					if(iNoOfCharacter != byteArrData.Length)
					{
						modbusTcpIpSenderLogger.Info("@ReadData = No of Bytes not match with real byte count. No Of RF bytes : " + iNoOfCharacter + ", ByteArr Length : " + byteArrData.Length);
						return null;
					}
					int iIdentifierTemp = byteArrData[1];
					// A reply for another identifier is skipped for the next one.
					if(iIdentifier != iIdentifierTemp)
						return ReadData(objOutputStream,objConnectionInfo);
					
					// Bytes 2 to 9 are decoded as ASCII and must equal the whole stored serial
					// number, so a stored serial that is not 8 characters long never matches.
					byte[] byteArrSerialNumber = ByteUtility.GetTruncatedBytesStartFrom(byteArrData,2,8);
					string strSerialNumberTemp = System.Text.Encoding.ASCII.GetString(byteArrSerialNumber);
					if(strSerialNumber != strSerialNumberTemp)
					{
						modbusTcpIpSenderLogger.Info("@ReadData = Serial Number does not match. Device Serial Number : " + strSerialNumber + ", Response Serial Number : " + strSerialNumberTemp);
						return null;
					}
					byte[] byteArrCrc = ByteUtility.GetTruncatedBytesStartFrom(byteArrData,byteArrData.Length - 2,2);			
					// Returns the bytes from index 10 up to the two CRC bytes; for a 16-byte
					// envelope these are indexes 10 to 13.
					byte[] byteArrPayload = ByteUtility.GetTruncatedBytesStartFrom(byteArrData,10,byteArrData.Length - 12);
					return byteArrPayload;
				}
				else
					return byteArrData;
			}
		}
		
		/// <summary>
		/// Reads one more header and block just as ReadData does, but with no envelope handling. It
		/// throws ModbusResponseCheckException if the identifier still differs, and returns null on
		/// short reads or read errors.
		/// </summary>
		internal byte[] ReadDataExtra(Stream objOutputStream)
		{
			byte[] byteArrMBAPHeader = new byte[6];
			try
			{
				int iBytesRead = NonModbusTcpIpSender.ReadFully(objOutputStream, byteArrMBAPHeader);
				modbusTcpIpSenderLogger.Info("@ReadDataExtra = MBAP Read Length : " + iBytesRead.ToString());
				// As in ReadData, a header cut short by the end of the stream gives null.
				if(iBytesRead < byteArrMBAPHeader.Length)
				{
					return null;
				}
			}
			catch(Exception ex)
			{
				modbusTcpIpSenderLogger.Error("@ReadDataExtra = Exception(MBAPHeaderRead) : " + ex.ToString());                                
				return null;
			}
			byte[] temp = new byte[2];
			temp[0] = byteArrMBAPHeader[4];
			temp[1] = byteArrMBAPHeader[5];
			// Same host-order decoding of the length field as in ReadData.
			if(ModbusConstants.bBigEndian)
			{
				temp = ByteUtility.ReverseBytes(temp);
			}
			ushort usMessageLength = BitConverter.ToUInt16(temp, 0);
			modbusTcpIpSenderLogger.Info("@ReadDataExtra = MBAP Header : " + ByteUtility.ByteArrayToString(byteArrMBAPHeader));
			modbusTcpIpSenderLogger.Info("@ReadDataExtra = MessageLength : " + usMessageLength.ToString());
			
			byte[] byteArrDataBlock = new byte[usMessageLength];
			try
			{
				if(NonModbusTcpIpSender.ReadFully(objOutputStream, byteArrDataBlock) < byteArrDataBlock.Length)
					return null;
				modbusTcpIpSenderLogger.Info("@ReadDataExtra = Read ByteArray : " + ByteUtility.ByteArrayToString(byteArrDataBlock));
			}
			catch(Exception ex)
			{
				modbusTcpIpSenderLogger.Error("@ReadDataExtra = Exception(DataRead) : " + ex.ToString());
				return null;
			}
			byte[] byteArrFrame = ByteUtility.Combine(byteArrMBAPHeader,byteArrDataBlock);
			ushort usTransactionIdentifierTemp = GetTransactionIdentifier();
			byte[] temp2 = BitConverter.GetBytes(usTransactionIdentifierTemp);
			if(ModbusConstants.bBigEndian)
			{
				temp2 = ByteUtility.ReverseBytes(temp2);
			}
			
			byte[] byteArrData = ByteUtility.GetTruncatedBytesStartFrom(byteArrFrame,6,byteArrFrame.Length - 6);			
			
			if (temp2[0] != byteArrFrame[0] || temp2[1] != byteArrFrame[1])
				throw new ModbusResponseCheckException(byteArrData, ModbusConstants.ExceptionCode.TransactionIndentifierError);
			return byteArrData;
		}
		
		internal byte[] GetTcpIpRequest(DalrodorModbusPDU objDalrodorModbusPDU, ConnectionInfo objConnectionInfo)
		{
			byte[] byteArrData = objDalrodorModbusPDU.GetRequestFrame();
			ushort usCurrentTransactionIdentifier = 0;
			lock(objTransactionIdentifierLock)
			{
				// Increment and capture happen under one lock, so concurrent senders get different
				// values until the counter wraps. The per-instance copy is what the reply check
				// uses.
				usTransactionIdentifier += 1;
				usCurrentTransactionIdentifier = usTransactionIdentifier;
				usThisTransactionIdentifier = usCurrentTransactionIdentifier;
			}
			ushort usProtocolIdentifier = 0;
			// Convert.ToUInt16 throws OverflowException for a frame longer than 65535 bytes.
			ushort usLength = Convert.ToUInt16(byteArrData.Length);
			byte [] byteArrCompleteDataTemp;
			byte [] byteArrInternetFrame = null;
			if(objConnectionInfo.GetCommunicationType() == enumCommunicationType.INTERNET_DATA_EXPLORE)
			{
				strSerialNumber = objDalrodorModbusPDU.GetSerialNumber();
				iIdentifier = objDalrodorModbusPDU.GetIdentifier();
				byte[] byteArrSerialNumber = System.Text.Encoding.ASCII.GetBytes(objDalrodorModbusPDU.GetSerialNumber());
				byte [] byteArrLengthAndSlave = new byte[2];
				// The length byte counts itself, the identifier byte, the serial bytes, the frame
				// and 2 CRC bytes, so an 8-character serial and a 6-byte frame give 18. The byte
				// cast keeps only the low 8 bits, so totals above 255 wrap.
				int length = 2 + byteArrSerialNumber.Length + byteArrData.Length + 2;
				byteArrLengthAndSlave[0] = (byte)length;
				byteArrLengthAndSlave[1] = (byte)objDalrodorModbusPDU.GetIdentifier();
				byte [] byteArrCompleteData = ByteUtility.Combine(byteArrLengthAndSlave,byteArrSerialNumber,byteArrData);
				// The CRC covers the length byte, identifier, serial and frame, and its byte order
				// follows the same bBigEndian rule as the RTU sender.
				int iCrc = ModbusUtility.GetCrc16(byteArrCompleteData);
				byte[] byteArrCrc = new byte[2];
				byteArrCrc[0] = (byte)(iCrc >> 8);
				byteArrCrc[1] = (byte)iCrc;
				if(!ModbusConstants.bBigEndian)
				{
					byteArrCrc = ByteUtility.ReverseBytes(byteArrCrc);
				}
				byteArrInternetFrame = ByteUtility.Combine(byteArrCompleteData,byteArrCrc);
				// The header length then counts the whole envelope, not just the PDU frame.
				usLength = Convert.ToUInt16(byteArrInternetFrame.Length);
			}
			
			byte [] temp1 = BitConverter.GetBytes(usCurrentTransactionIdentifier);
			byte [] temp2 = BitConverter.GetBytes(usProtocolIdentifier);
			byte [] temp3 = BitConverter.GetBytes(usLength);
			// BitConverter gives host order. With bBigEndian all three fields are reversed, which
			// puts the high byte first on a little-endian host.
			if(ModbusConstants.bBigEndian)
			{
				temp1 = ByteUtility.ReverseBytes(temp1);
				temp2 = ByteUtility.ReverseBytes(temp2);
				temp3 = ByteUtility.ReverseBytes(temp3);
			} 
			
			// The header is 6 bytes: identifier, protocol identifier and length, 2 bytes each.
			byte [] temp4 = ByteUtility.Combine(temp1,temp2,temp3);
			if(objConnectionInfo.GetCommunicationType() == enumCommunicationType.INTERNET_DATA_EXPLORE)
			{
				byteArrCompleteDataTemp = ByteUtility.Combine(temp4, byteArrInternetFrame);
			}
			else
			{
				byteArrCompleteDataTemp = ByteUtility.Combine(temp4, byteArrData);
			}
			return byteArrCompleteDataTemp;
		}

		internal byte[] GetResponse(Stream objOutputStream)
		{
			System.Collections.Generic.List<byte> objReceiveStream = new System.Collections.Generic.List<byte>();
			string strResponse = "";
			// Needs a seekable stream; each call continues after the last line that was taken.
			objOutputStream.Seek(lOffset,SeekOrigin.Begin);
			int iReadStatus;
			int iPreviousValue = 0;
			while((iReadStatus = objOutputStream.ReadByte()) != -1)
			{
				objReceiveStream.Add((byte)iReadStatus);
				if(iPreviousValue == 13 && iReadStatus == 10)
				{
					byte[] byteArray = objReceiveStream.ToArray();
					lOffset += byteArray.Length;
					strResponse = System.Text.Encoding.UTF8.GetString(byteArray);
					if(strResponse.Split(',')[0] == "TCPIP")
					{
						break;
					}
					else
						objReceiveStream.Clear();
				}
				iPreviousValue = iReadStatus;
			}
			// No line tagged TCPIP before the end of the stream.
			if(strResponse.Split(',')[0] != "TCPIP")
				return null;
			// Fields 2, 3 and 4 are joined and field 1 is skipped; a line with fewer than five
			// fields throws IndexOutOfRangeException.
			string strTcpIpHeader = strResponse.Split(',')[2];
			string strTcpIpHexData = strResponse.Split(',')[3];
			string strTcpIpFooter = strResponse.Split(',')[4];
			strResponse = strTcpIpHeader + strTcpIpHexData + strTcpIpFooter;
			int iLength = 0;
			byte[] byteArrData = HexEncoding.GetBytes(strResponse,out iLength);
		
			return byteArrData;
		}
	}
}
