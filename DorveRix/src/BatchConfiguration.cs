/*
 * Holds one batch's settings: names, start time, logging interval, alarm delay, temperature alarm
 * limits, unit, and the batch status, memory and clear-memory choices. Each setting sits behind a
 * plain getter and setter with no checks. Only the unit gets a value at construction, and every
 * other field keeps its type default until a setter runs.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace DorveRix
{
	public class BatchConfiguration
	{
		private String operatorName;

		private String batchName;

		private DateTime startTime;

		private int interval;

		private int alarmDelay;

		private double alarmTempLow;

		private double alarmTempHigh;

		private char unit;

		private Constants.enumBatchStatus batchStatus;

		private Constants.enumMemoryConfiguration memoryConfiguration;

		private Constants.enumClearMemory clearMemory;



		public BatchConfiguration()
		{
			// Temperatures default to Celsius. setUnit replaces this with any character.
			unit='C';
		}


		public double getAlarmTempHigh()
		{
			return alarmTempHigh;
		}


		public double getAlarmTempLow()
		{
			return alarmTempLow;
		}




		public String getBatchName()
		{
			return batchName;
		}


		public int getInterval()
		{
			return interval;
		}

		public int getAlarmDelay()
		{
			return alarmDelay;
		}


		public String getOperatorName()
		{
			return operatorName;
		}



		public DateTime getStartTime()
		{
			return startTime;
		}


		public void setStartTime(DateTime dtStartTime)
		{
			startTime = dtStartTime;
		}



		public char getUnit()
		{
			return unit;
		}


		public void setAlarmTempHigh(double alarmTempHigh)
		{
			this.alarmTempHigh=alarmTempHigh;
		}

		public void setAlarmTempLow(double alarmTempLow)
		{
			this.alarmTempLow=alarmTempLow;
		}



		public void setBatchName(String batchName)
		{
			this.batchName=batchName;
		}


		public void setInterval(int interval)
		{
			this.interval=interval;
		}

		public void setAlarmDelay(int delay)
		{
			this.alarmDelay = delay;
		}


		public void setOperatorName(String operatorName)
		{
			this.operatorName=operatorName;
		}

		public void setUnit(char unit)
		{
			this.unit=unit;
		}

		public String toLongString()
		{
			// Puts the interval, the high and low alarm limits and the alarm delay on separate
			// CRLF lines with default number formatting, for example "Interval:5" followed by
			// "Temperature Alarm Hi:8".
			return "Interval:" + interval + "\r\nTemperature Alarm Hi:" + alarmTempHigh + "\r\nTemperature Alarm Low:" + alarmTempLow + "\r\nAlarm Delay:"+alarmDelay;
		}


		/// <summary>
		/// Lower-case toString does not override object.ToString, so string conversion and
		/// interpolation do not use this text. It must be called by name.
		/// </summary>
		public String toString()
		{
			return "BatchName:" + batchName;
		}

		public void setBatchStatus(Constants.enumBatchStatus enumBatchStatus)
		{
			batchStatus = enumBatchStatus;
		}

		public Constants.enumBatchStatus getBatchStatus()
		{
			return batchStatus;
		}

		public void setMemoryConfiguration(Constants.enumMemoryConfiguration enumMemoryConfiguration)
		{
			memoryConfiguration = enumMemoryConfiguration;
		}

		public Constants.enumMemoryConfiguration getMemoryConfiguration()
		{
			return memoryConfiguration;
		}


		public void setClearMemory(Constants.enumClearMemory enumClearMemory)
		{
			clearMemory = enumClearMemory;
		}

		public Constants.enumClearMemory getClearMemory()
		{
			return clearMemory;
		}
	}
}
