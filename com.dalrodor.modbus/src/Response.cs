/*
 * Serves as the base for parsed replies and as the entry point that picks the reply class.
 * GetInsance stores the connection settings in static fields. It then hands frames that look like
 * download data to DownloadResponse and all other frames to ModbusResponse, while a null or empty
 * frame gives a ModbusResponse marked FAILED. SetFrame keeps the whole frame, copies everything
 * after its first two bytes as the data and opens a DataStream on that copy for subclasses to
 * read. Because isRegisterSwap and objConnectionInfo are static, the last call sets them for every
 * instance and thread.
 */
using System;
using com.dalrodor.comm;
using com.dalrodor.util;
using com.dalrodor.modbus;
using com.dalrodor.modbus.util;
using log4net;
using System.Collections.Concurrent;

namespace com.dalrodor.modbus
{
	public class Response
	{
		/// <summary>
		/// Set from the connection on every GetInsance call, before the frame check, and read by
		/// subclass constructors.
		/// </summary>
		protected static bool isRegisterSwap = true;
		public static ConnectionInfo objConnectionInfo;
		
		public static Response GetInsance(DalrodorModbusPDU objDalrodorModbusPDU,byte[] byteArrResponseFrame, ConnectionInfo _objConnectionInfo)
		{
			isRegisterSwap = _objConnectionInfo.IsRegisterSwap;
			if(byteArrResponseFrame != null && byteArrResponseFrame.Length != 0)
			{
				// Must be assigned before IsDownloadDataResponse, which reads the communication
				// type from it.
				objConnectionInfo = _objConnectionInfo;
				if(IsDownloadDataResponse(byteArrResponseFrame))
					return DownloadResponse.GetInsance(objDalrodorModbusPDU,byteArrResponseFrame);
				else
					return ModbusResponse.GetInsance(objDalrodorModbusPDU,byteArrResponseFrame);
			}
			else{
				ModbusResponse objResponse = new ModbusResponse();
				objResponse.SetState(enumResponseState.FAILED);
				return objResponse;
			}
		}
		
		private byte[] byteArrResponseFrame;
		public byte[] byteArrFrameData;
		private int iDataLength;
		protected DataStream dataStream;
		
		private enumResponseState enumResponseStateValue;

		#region constructor
		public Response()
		{
		}
		#endregion
		
		#region public method
		internal void SetFrame(byte[] byteArrResponseFrame) {
			this.byteArrResponseFrame = byteArrResponseFrame;
			// The data is the frame without its address and function bytes. A frame shorter than 2
			// bytes makes the array size negative, and the allocation throws.
			iDataLength = byteArrResponseFrame.Length - 2;
			byteArrFrameData = new byte[iDataLength];
			Array.Copy(byteArrResponseFrame,2, byteArrFrameData,0,iDataLength);
			dataStream = new DataStream(byteArrFrameData); 
		}

		public byte GetDeviceAddress() {
			return  byteArrResponseFrame[0];
		}

		public byte GetFunction() {
			return  byteArrResponseFrame[1];
		}

		public byte[] GetData() {
			return byteArrFrameData;
		}
		
		public byte[] GetResponse() {
			return byteArrResponseFrame;
		}
		/// <summary>
		/// Returns the data from iOffset to the end; 5 data bytes with offset 2 give 3 bytes. An
		/// offset past the last byte throws.
		/// </summary>
		public byte[] GetData(int iOffset) {
			if(iOffset > iDataLength-1) {
				throw new Exception("OutofBounds");
			}
			byte[] byteArrData = new byte[iDataLength-iOffset];
			Array.Copy(byteArrFrameData, iOffset,byteArrData,0,iDataLength-iOffset);
			return byteArrData;
		}
		
		public void Reset() {
			byteArrResponseFrame = null;
			byteArrFrameData = null;
			iDataLength = 0;
			dataStream = null;
		}
		
		public bool LogResponse() {
			return false;
		}
		
		/// <summary>
		/// Only ASCII and RTU connections can return true. Each compares the ByteArrayToString text
		/// with its own markers: either an exact end marker, or a string that ends with a closing
		/// marker and either starts with the opening marker or holds it at a fixed index (3 for
		/// ASCII, 4 for RTU).
		/// </summary>
		private static bool IsDownloadDataResponse(byte[] byteArrResponseFrame)
		{
			string strResponse = ByteUtility.ByteArrayToString(byteArrResponseFrame);
			if(objConnectionInfo.GetCommunicationType() == enumCommunicationType.ASCII)
			{
				if(strResponse.Equals("EOF"))
					return true;
				if((strResponse.Length > 3 && strResponse.Substring(3, 1).Equals("<") || strResponse.StartsWith("<")) && strResponse.EndsWith(">"))
					return true;
			}
			if(objConnectionInfo.GetCommunicationType() == enumCommunicationType.RTU)
			{
				if(strResponse.Equals("454F46"))
					return true;
				if((strResponse.Length > 5 && strResponse.Substring(4, 2).Equals("3C") || strResponse.StartsWith("3C")) && strResponse.EndsWith("3E"))
					return true;
			}
			return false;
		}
		
		public enumResponseState GetState() {
			return enumResponseStateValue;
		}
		
		public void SetState(enumResponseState enumResponseStateValue) {
			this.enumResponseStateValue = enumResponseStateValue;
		}
		#endregion
	}
}
