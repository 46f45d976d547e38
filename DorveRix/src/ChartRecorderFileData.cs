/*
 * Loads a chart recorder batch file. The constructor seeks to fixed header offsets to read
 * big-endian interval, alarm limits, alarm delay and identification strings, then calls
 * getCCRDatas. That method reads every 16-byte record after the header, turns status-bit changes
 * into event codes and returns five time-sorted lists. The header reads must come first because
 * getCCRDatas closes the reader and stream. Start and stop times come from the first and last
 * entries of the combined list, and errors are shown in a message box and logged instead of
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using System.Runtime.Serialization.Json;

namespace DorveRix
{
	public class ChartRecorderFileData
	{
		/// <summary>
		/// Shared by every read helper, which all read from the current position, so each header
		/// read is preceded by a Seek.
		/// </summary>
		private FileStream fs;
		private BinaryReader br;

		private string productCode;
		private string serialNumber;
		private string versionNumber;

		private string sStartTime;
		private string sStopTime;
		private long startTime;
		private long stopTime;
		private long firstEntryTime;
		private long filterStartTime;
		private long filterStopTime;
		private int interval;
		private int alarmDelay;
		private double alarmTempHigh;
		private double alarmTempLow;

		/// <summary>
		/// Five lists filled by getCCRDatas in this order: all entries, records whose data type is
		/// 'N', door events, temperature alarm events, battery events.
		/// </summary>
		private List<List<Constants.structData>> arrData;
		/// <summary>
		/// Scratch buffers that the read helpers replace with each ReadBytes result, so their
		/// starting sizes do not bound what is read.
		/// </summary>
		private byte[] sByte = new byte[2];
		private byte[] lByte = new byte[8];


		public ChartRecorderFileData(string fileName)
		{
			try
			{

				fs = File.OpenRead(fileName);
				br = new BinaryReader(fs);

				fs.Seek(Constants.INTERVAL_OFFSET, SeekOrigin.Begin);

				interval = readShort();

				fs.Seek(Constants.ALARM_TEMP_HIGH_OFFSET, SeekOrigin.Begin);
				alarmTempHigh = readDouble();

				fs.Seek(Constants.ALARM_TEMP_LOW_OFFSET, SeekOrigin.Begin);
				alarmTempLow = readDouble();

				fs.Seek(Constants.ALARM_DELAY, SeekOrigin.Begin);
				alarmDelay = readShort();

				fs.Seek(Constants.PRODUCT_CODE_OFFSET, SeekOrigin.Begin);
				productCode = readString(Constants.PRODUCT_CODE_SIZE);

				fs.Seek(Constants.SERIAL_NUMBER_OFFSET, SeekOrigin.Begin);
				serialNumber = readString(Constants.SERIAL_NUMBER_SIZE);


				fs.Seek(Constants.VERSION_NUMBER_OFFSET, SeekOrigin.Begin);
				versionNumber = readString(Constants.VERSION_NUMBER_SIZE);



				// arrData[0] comes back sorted by time, so index 0 is the earliest entry and the
				// last index the latest; when it is empty the start and stop fields stay 0 and
				// null.
				arrData = getCCRDatas();


				// Start and Stop Times
				List<Constants.structData> arrNormalData = arrData[0];
				if (arrNormalData.Count > 0)
				{

					startTime = arrNormalData[0].dateTime.Ticks;
					sStartTime = getDateTime(startTime).ToString("dd-MMM-yyyy HH:mm");

					stopTime = arrNormalData[arrNormalData.Count - 1].dateTime.Ticks;
					sStopTime = getDateTime(stopTime).ToString("dd-MMM-yyyy HH:mm");
				}

				// The stream was already closed by getCCRDatas; closing a FileStream again has no
				// further effect.
				fs.Close();


			}
			catch (Exception ex)
			{
				// Any failure ends up here, including a missing file or a data area whose length
				// is not a multiple of 16. The object is still constructed with whatever fields
				// were set before the error.
				MessageBox.Show(ex.Message);
				AuditTrail.IxveLixLog.WriteMsg("Error reading file.");
			}
		}



		public int getRowCount()
		{
			// Counts interval-sized steps between the filter bounds, both ends included: a span of
			// exactly three interval lengths gives 4 rows, and a partial step is dropped by
			// integer division.
			return (int)((filterStopTime - filterStartTime) / (interval * Constants.MILLISECONDS_PER_MINUTE)) + 1;
		}
		public string getProductCode()
		{
			return productCode;
		}
		public string getSerialNumber()
		{
			return serialNumber;
		}
		public string getVersionNumber()
		{
			return versionNumber;
		}
		public long getStartTime()
		{
			return startTime;
		}
		public string getsStartTime()
		{
			return sStartTime;
		}
		protected long getFilterStartTime()
		{
			return filterStartTime;
		}
		public long getStopTime()
		{
			return stopTime;
		}
		public string getsStopTime()
		{
			return sStopTime;
		}
		protected long getFilterStopTime()
		{
			return filterStopTime;
		}
		public int getInterval()
		{
			return interval;
		}
		public int getRowOffset()
		{
			// Ceiling division of the gap from the first entry to the filter start by one interval
			// length: a gap of 1.5 interval lengths gives 2, a gap of 0 gives 0.
			return (int)((filterStartTime - firstEntryTime + interval * Constants.MILLISECONDS_PER_MINUTE - 1L) / (interval * Constants.MILLISECONDS_PER_MINUTE)); // 60x1000
		}
		public char getUnit()
		{
			// Always Celsius; no unit is read from the file.
			return 'C';
		}
		public double getAlarmTempHigh()
		{
			return alarmTempHigh;
		}
		public double getAlarmTempLow()
		{
			return alarmTempLow;
		}
		public double getAlarmDelay()
		{
			return alarmDelay;
		}

		public long getFirstEntryTime()
		{
			return firstEntryTime;
		}
		/// <summary>
		/// Read back only by getFirstEntryTime and getRowOffset.
		/// </summary>
		public void setFirstEntryTime(long firstEntryTime)
		{
			this.firstEntryTime = firstEntryTime;
		}
		#region readData

		/// <summary>
		/// Reverses the two bytes so a big-endian value in the file decodes with BitConverter on a
		/// little-endian machine; readInt, readLong and readDouble do the same for 4 and 8 bytes.
		/// </summary>
		private short readShort()
		{
			sByte = br.ReadBytes(2);
			Array.Reverse(sByte);
			return BitConverter.ToInt16(sByte, 0);
		}
		private string readString(int length)
		{
			// Reads length characters, not bytes, using the reader's default UTF-8 encoding, so
			// the byte count equals length only for ASCII text.
			char[] data = br.ReadChars(length);
			return new string(data);
		}
		private char readChar()
		{
			sByte = br.ReadBytes(2);
			// Unlike the other helpers, this one keeps the bytes in file order.
			return BitConverter.ToChar(sByte, 0);
		}
		private int readInt()
		{
			lByte = br.ReadBytes(4);
			Array.Reverse(lByte);
			return BitConverter.ToInt32(lByte, 0);
		}
		private long readLong()
		{
			lByte = br.ReadBytes(8);
			Array.Reverse(lByte);
			return BitConverter.ToInt64(lByte, 0);
		}
		private double readDouble()
		{
			lByte = br.ReadBytes(8);
			Array.Reverse(lByte);
			return BitConverter.ToDouble(lByte, 0);
		}

		#endregion readData

		private DateTime getDateTime(long lDateTime)
		{
			// Expects DateTime tick counts, as stored by the constructor from DateTime.Ticks.
			long ticks = lDateTime;
			return new DateTime(ticks);
		}

		/// <summary>
		/// Parses a text layout where each 16-character entry holds two hex digits of event code,
		/// ten digits of ddMMyyHHmm time and four hex digits of value in tenths. Its result lists
		/// are ordered all, battery, door, temperature alarm, humidity alarm, which differs from
		/// the order getCCRDatas returns.
		/// </summary>
		private ArrayList getCCRData()
		{
			// data -> dataCode + dateTime + dataValue

			String val;
			ArrayList arrData = new ArrayList();
			ArrayList arrNormalData = new ArrayList();
			ArrayList arrBattery = new ArrayList();
			ArrayList arrDoor = new ArrayList();
			ArrayList arrAlarmTemp = new ArrayList();
			ArrayList arrAlarmHum = new ArrayList();

			int pos = Constants.FILE_HEADER_SIZE;    // begin at 61th location and take data till EOF
			while (pos < fs.Length)
			{
				Constants.structData sd = new Constants.structData();

				// read data code
				fs.Seek(pos, SeekOrigin.Begin);
				val = readString(2);
				int num;
				// The two hex digits are the event character's code, e.g. "4F" gives 79, which is
				// 'O'.
				num = Convert.ToInt32(val, 16);
				char c = Convert.ToChar(num);
				sd.code = c;
				pos = pos + 2;

				// read date-time
				fs.Seek(pos, SeekOrigin.Begin);
				val = readString(10);
				DateTime dt;
				try
				{
					dt = DateTime.ParseExact(val, "ddMMyyHHmm", null);
				}
				catch
				{
					// pos has already moved past the 2-character code, so 14 more skips the whole
					// 16-character entry.
					pos += 14;
					continue;
				}
				sd.dateTime = dt;
				pos += 10;

				// read data
				fs.Seek(pos, SeekOrigin.Begin);
				val = readString(2); // first byte
				pos = pos + 2;
				fs.Seek(pos, SeekOrigin.Begin);
				val = val + readString(2); // second byte - decimal place (1)
				// Four hex digits are read as a signed 16-bit value in tenths: "00A5" gives 165,
				// so 16.5, and "FFFF" gives -1, so -0.1.
				num = Convert.ToInt16(val, 16);
				sd.data = num / 10d;
				pos = pos + 2;

				// add into ArrayList
				arrNormalData.Add(sd);

				// Every parsed entry is already in the full list; the switch adds it to at most
				// one category list, and unknown codes stay only in the full list.
				switch (c)
				{
					case 'X': arrBattery.Add(sd); break;
					case 'O': arrDoor.Add(sd); break;
					case 'C': arrDoor.Add(sd); break;
					case 'H': arrAlarmTemp.Add(sd); break;
					case 'R': arrAlarmTemp.Add(sd); break;
					case 'M': arrAlarmHum.Add(sd); break;
					case 'B': arrAlarmHum.Add(sd); break;
				}
			}


			arrData.Add(arrNormalData);

			arrData.Add(arrBattery);
			arrData.Add(arrDoor);
			arrData.Add(arrAlarmTemp);
			arrData.Add(arrAlarmHum);



			return arrData;
		}

		private List<List<Constants.structData>> getCCRDatas()
		{
			// The data area starts after a 61-byte header; the reader and stream are closed here,
			// so nothing can seek the file after this call.
			fs.Seek(61, SeekOrigin.Begin);

			byte[] buff = br.ReadBytes(Convert.ToInt32(fs.Length - 61));
			br.Close();
			fs.Close();

			List<List<Constants.structData>> arrData = new List<List<Constants.structData>>();

			List<Constants.structData> arrNormalData = new List<Constants.structData>();
			List<Constants.structData> arrBattery = new List<Constants.structData>();
			List<Constants.structData> arrDoor = new List<Constants.structData>();
			List<Constants.structData> arrAlarmTemp = new List<Constants.structData>();
			List<Constants.structData> arrAlarmHum = new List<Constants.structData>();


			// True only until the first valid record is processed; that record sets the baseline
			// status bits and produces no change events.
			bool doorStatus = true;
			bool prevDoorOpenStatus = false;
			bool prevBatteryLowStatus = false;
			bool prevAlarmHighStatus = false;
			bool prevAlarmLowStatus = false;


			bool doorOpenStatus = false;
			bool batteryLowStatus = false;
			bool alarmHighStatus = false;
			bool alarmLowStatus = false;
			// Set once any valid record is older than the one before it; the baseline door and
			// battery entries are then not appended at the end.
			bool dateTimeWentBack = false;

			Constants.structData openStatus = new Constants.structData();
			Constants.structData closeStatus = new Constants.structData();
			DateTime prevDateTime = new DateTime();
			AuditTrail.IxveLixLog.WriteMsg("Read Data -----------------------------------------------------------");

			int ptr = 0;
			while (ptr < buff.Length)
			{
				byte[] tempBuff = new byte[16];
				// Each record is 16 bytes: status flags at 0-1, data type at 2, a 6-byte time at
				// 4-9 and a 32-bit float value at 10-13. The copy throws if fewer than 16 bytes
				// remain.
				Array.Copy(buff, ptr, tempBuff, 0, 16);
				var logString = "Data : ";
				Constants.structData sd = new Constants.structData();
				char eventCode = 'N';
				List<char> tempArrEvents = new List<char>();
				// Status is read in machine byte order, unlike the big-endian header fields.
				var dataStatus = BitConverter.ToUInt16(tempBuff, 0);
				System.Collections.BitArray bitArray = Constants.GetDataStatusBits(dataStatus);

				var dataType = tempBuff[2];
				if (dataType == 'N')
					tempArrEvents.Add('N');

				DateTime dateTime;
				try
				{
					byte[] datetimeBuffer = new byte[6];
					Buffer.BlockCopy(tempBuff, 4, datetimeBuffer, 0, datetimeBuffer.Length);
					var temp = Constants.ByteArrToDateTime(datetimeBuffer);
					// Seconds are dropped so times line up on whole minutes.
					dateTime = new DateTime(temp.Year, temp.Month, temp.Day, temp.Hour, temp.Minute, 0);
					sd.dateTime = dateTime;

					if (sd.dateTime == DateTime.MinValue)
					{
						ptr = ptr + 16;
						continue;// bad data so skip this line
					}

				}
				catch (Exception) 
				{
					ptr = ptr + 16;
					continue;// bad data so skip this line
				}

				var dataFloat = BitConverter.ToSingle(tempBuff, 10);

				// Values of 99999 or more mark a missing reading and become NaN.
				if (dataFloat >= 99999) dataFloat = float.NaN;
				// Truncates toward zero to two decimals: 23.4567 gives 23.45, and -1.239 gives
				// -1.23.
				var dataDouble = Math.Truncate(dataFloat * 100) / 100;
				sd.data = dataDouble;

				sd.code = eventCode;

				// Both branches read bits 0, 1, 2 and 6 as door open, battery low, high alarm and
				// low alarm. Only later records compare them with the previous record.
				if (doorStatus)
				{
					doorOpenStatus = bitArray[0];
					batteryLowStatus = bitArray[1];
					alarmHighStatus = bitArray[2];
					alarmLowStatus = bitArray[6];
				}
				else
				{
					doorOpenStatus = bitArray[0];
					batteryLowStatus = bitArray[1];
					alarmHighStatus = bitArray[2];
					alarmLowStatus = bitArray[6];
					// Changes are reported only when time does not go backwards; the
					// previous-state fields below are updated either way.
					if (dateTime >= prevDateTime)
					{
						if (doorOpenStatus != prevDoorOpenStatus)
						{
							// Each change adds one code: door O or C, battery M (low) or B, high
							// alarm H or R, low alarm L or S. One record can yield several codes.
							eventCode = doorOpenStatus ? 'O' : 'C';
							tempArrEvents.Add(eventCode);
						}

						if (batteryLowStatus != prevBatteryLowStatus)
						{
							eventCode = batteryLowStatus ? 'M' : 'B';
							tempArrEvents.Add(eventCode);
						}

						if (alarmHighStatus != prevAlarmHighStatus)
						{
							eventCode = alarmHighStatus ? 'H' : 'R';
							tempArrEvents.Add(eventCode);
						}

						if (alarmLowStatus != prevAlarmLowStatus)
						{
							eventCode = alarmLowStatus ? 'L' : 'S';
							tempArrEvents.Add(eventCode);
						}
					}
					else
					{
						dateTimeWentBack = true;
					}
				}

				prevDoorOpenStatus = doorOpenStatus;
				prevBatteryLowStatus = batteryLowStatus;
				prevAlarmHighStatus = alarmHighStatus;
				prevAlarmLowStatus = alarmLowStatus;
				prevDateTime = dateTime;

				logString += $"{sd.dateTime.ToString()}, dataStatus : {dataStatus}, dataType : {((char)dataType).ToString()}, dataValue : {dataDouble.ToString()}, bDoorStatus : {doorOpenStatus.ToString()}, bBetteryStatus : {batteryLowStatus.ToString()}, bAlarmHighStatus : {alarmHighStatus.ToString()}, bAlarmLowStatus : {alarmLowStatus.ToString()}";


				// One entry per code goes to the full list and to one category list; records with
				// no codes (data type not 'N' and no change) are added nowhere.
				foreach (char code in tempArrEvents)
				{
					sd.code = code;
					arrNormalData.Add(sd);

					logString += $", {code.ToString()}";

					switch (sd.code)
					{
						// Readings of data type 'N' are collected in the list named arrAlarmHum,
						// which is returned at index 1.
						case 'N': arrAlarmHum.Add(sd); break;

						case 'C':
						case 'O': arrDoor.Add(sd); break;

						case 'H':
						case 'L':
						case 'R':
						case 'S': arrAlarmTemp.Add(sd); break;

						case 'B':
						case 'M': arrBattery.Add(sd); break;

						case 'I': break;
						case 'J': break;
						case 'K': break;
						case 'P': break;
						case 'Q': break;
					}

				}


				// The first valid record seeds two baseline entries at its time and value: door
				// state as O or C, and battery state as M or B.
				if (doorStatus)
				{
					doorStatus = false;
					openStatus = new Constants.structData();
					openStatus.data = dataDouble;
					openStatus.dateTime = sd.dateTime;
					if (doorOpenStatus)
						openStatus.code = 'O';
					else
						openStatus.code = 'C';

					logString += $", {openStatus.code.ToString()}";

					closeStatus = new Constants.structData();
					closeStatus.data = dataDouble;
					closeStatus.dateTime = sd.dateTime;
					if (batteryLowStatus)
						closeStatus.code = 'M';
					else
						closeStatus.code = 'B';
				}

				AuditTrail.IxveLixLog.WriteMsg(logString);
				ptr = ptr + 16;

			}

			// Only a valid first record seeds them; with none they stay unset and are not added.
			if (!dateTimeWentBack && !doorStatus)
			{
				arrDoor.Add(openStatus);
				arrBattery.Add(closeStatus);

				arrNormalData.Add(openStatus);
				arrNormalData.Add(closeStatus);
			}

			// OrderBy is stable, so codes from one record keep the order they were added in, and
			// the baseline entries appended last sort after other entries with the same time.
			arrData.Add(arrNormalData.OrderBy(d => d.dateTime).ToList());	//  Sorting list
			arrData.Add(arrAlarmHum.OrderBy(d => d.dateTime).ToList());		//  Sorting list
			arrData.Add(arrDoor.OrderBy(d => d.dateTime).ToList());		//  Sorting list
			arrData.Add(arrAlarmTemp.OrderBy(d => d.dateTime).ToList());		//  Sorting list
			arrData.Add(arrBattery.OrderBy(d => d.dateTime).ToList());		//  Sorting list

			return arrData;
		}

		public List<List<Constants.structData>> getBatchData()
		{
			return arrData;
		}

		public DataTable BatchConfigurationDataTable()
		{
			// Builds a two-column label and value table; interval and alarm delay are taken as
			// seconds and shown in minutes, e.g. an interval of 300 gives 5.
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("Sr.No");
			dataTable.Columns.Add("Sr");

			DataRow dataRow = dataTable.NewRow();
			dataRow[0] = "Start Time";
			dataRow[1] = getDateTime(startTime);
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "Stop Time";
			dataRow[1] = getDateTime(stopTime);
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "Interval (min)";
			TimeSpan t;
			t = TimeSpan.FromSeconds((double)interval);
			dataRow[1] = t.TotalMinutes;
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "Alarm Temp Low (c)";
			dataRow[1] = alarmTempLow;
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "Alarm Temp High (c)";
			dataRow[1] = alarmTempHigh;
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "Alarm Delay (min)";
			t = TimeSpan.FromSeconds((double)alarmDelay);
			dataRow[1] = t.TotalMinutes;
			dataTable.Rows.Add(dataRow);
			return dataTable;
		}

		private ArrayList GetFullData(List<Constants.structData> arrNormalData)
		{
			// Entries at DateTime.MinValue are ignored when choosing the bounds, and an empty
			// result makes lsTemp[0] throw. The list must be time-sorted for its first and last
			// entries to be the bounds.
			List<Constants.structData> lsTemp = new List<Constants.structData>(arrNormalData.Where(x => x.dateTime != DateTime.MinValue).ToList());
			DateTime startTime = lsTemp[0].dateTime;
			DateTime stopTime = lsTemp[lsTemp.Count - 1].dateTime;

			//  start creating fulldata from first actual date
			ArrayList arr = new ArrayList();
			// Steps from start in interval-second steps while before stop, so stop itself is never
			// emitted: start 10:00, stop 10:15 and interval 300 give 10:00, 10:05 and 10:10. Each
			// matching time adds every entry at that time, and each gap gets an 'X' entry with NaN
			// data.
			for (DateTime time = startTime; time < stopTime; time = time.AddSeconds((double)interval))
			{
				// Exists and FindAll each scan the whole list for every step.
				if (arrNormalData.Exists(x => x.dateTime == time))
				{
					List<Constants.structData> lsd = arrNormalData.FindAll(x => x.dateTime == time);
					foreach (Constants.structData sd in lsd)
						arr.Add(sd);
				}
				else
				{
					Constants.structData sd = new Constants.structData();
					sd.code = 'X';
					sd.dateTime = time;
					sd.data = double.NaN;
					arr.Add(sd);
				}
			}

			return arr;
		}

		private ArrayList GetFullNormalData(List<Constants.structData> arrFullData, List<Constants.structData> arrNormalData)
		{
			// Same walk as GetFullData, but the bounds come from arrFullData and only the first
			// arrNormalData entry at each time is taken.
			DateTime startTime = arrFullData[0].dateTime;
			DateTime stopTime = arrFullData[arrFullData.Count - 1].dateTime;

			ArrayList arr = new ArrayList();
			for (DateTime time = startTime; time < stopTime; time = time.AddSeconds((double)interval))
			{
				if (arrNormalData.Exists(x => x.dateTime == time))
				{
					Constants.structData sdNormal = arrNormalData.Find(x => x.dateTime == time);
					arr.Add(sdNormal);
				}
				else
				{
					Constants.structData sd = new Constants.structData();
					sd.code = 'X';
					sd.dateTime = time;
					sd.data = double.NaN;
					arr.Add(sd);
				}
			}

			return arr;
		}


	}
}
