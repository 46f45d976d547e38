/*
 * Answers requests from a text stream rather than from a device. CreateBytes passes the PDU's
 * frame through without framing. WriteData stores the frame's hex string in strRequest and appends
 * it with a timestamp to Req_Res.log in the working directory. ReadData calls GetResponse, which
 * scans the stream from its start for a CR LF-terminated line whose first comma field equals that
 * string, and decodes the second field from hex. WriteData must therefore run before ReadData for
 * each request.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Collections.Generic;
using com.dalrodor.comm;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
	internal class ModbusFileSender: ModbusSender
	{
		#region private field
		byte[] byteArrColon = new byte[]{0x3A}; 
		byte[] byteArrNewLine = new byte[]{0x0D,0x0A}; 
		long lOffset = 0;
		/// <summary>
		/// Hex text of the last written request. GetResponse matches lines against it and clears it
		/// in its finally block, so each WriteData pairs with one lookup.
		/// </summary>
		string strRequest = "";
		StreamWriter streamWriterReqRes = null;
		#endregion
		
		#region constructor
		internal ModbusFileSender(int iSenderId, BlockingCollection<ModbusRequestConnectionResponseInfo> objRequestBlockingCollection):base(iSenderId,objRequestBlockingCollection)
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
			byte[] byteArrData = objDalrodorModbusPDU.GetRequestFrame();
			return byteArrData;
		}

		internal override void WriteData(Stream objOutputStream, byte[] byteArrDataToWrite)
		{
			strRequest = ByteUtility.ByteArrayToString(byteArrDataToWrite);
			using(StreamWriter w = File.AppendText("Req_Res.log")) 
			{
				w.WriteLine(DateTime.Now.ToString("dd-MM-yy HH:mm:ss") + " : " + strRequest);
		   	}			
		}

		internal override byte[] ReadData(Stream objOutputStream,ConnectionInfo objConnectionInfo)
		{
			string strResponse = GetResponse(objOutputStream);
			byte[] byteArrData = ByteUtility.GetByteArrayFromHexString(strResponse);
			return byteArrData;
		}
		#endregion
		
		#region internal method
		internal string GetResponse(Stream objOutputStream)
		{
			List<byte> objReceiveStream = new System.Collections.Generic.List<byte>();
			string strResponse = "";
			try
			{
				// Reset to 0 on every call, so each lookup searches the whole stream from its
				// start and the first matching line wins.
				lOffset = 0;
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
						strResponse = Encoding.UTF8.GetString(byteArray);
						// The first comma field must equal the request text exactly; a line
						// 'R,S\r\n' is taken when R equals strRequest.
						if(strResponse.Split(',')[0] == strRequest)
						{
							break;
						}
						else
						{
							strResponse = "";
							objReceiveStream.Clear();
						}
					}
					iPreviousValue = iReadStatus;
				}
				// Field 1 is returned. When the line has only two fields, the result keeps the
				// line's CR LF, which ReadData hands to the hex parser.
				if(strResponse != "")
					strResponse = strResponse.Split(',')[1];
			}
			catch(Exception){}
			finally
			{
				strRequest = "";
			}
			return strResponse;
		}
		#endregion
	}
}
