/*
 * Holds one channel's sensor, scaling, alarm, chart and labeling settings. Each value sits behind
 * a Get/Set pair that stores and returns it unchanged, with no range checks or derived values.
 * Only the two alarm limits start with values other than their type defaults.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace DorveRix
{
	public class ChannelConfig
	{
		private enumSensorType objEnumSensorType;

		private int iChannelGroup;	// displays channel configuration [1-3]
		private int iResolution;			// displays resolution
		private double dRangeLow;			// displays range low
		private double dSpan;			// displays span
		private double dOffset;			// displays offset
		private double dMultiplier;		// displays multiplier
		/// <summary>
		/// The alarm limits start at the extremes of a signed 16-bit integer, 32767 and -32768.
		/// They stay there until SetAlarmHigh or SetAlarmLow runs.
		/// </summary>
		private double dAlarmHigh = 32767;			// displays reading alarm high
		private double dAlarmLow = -32768;			// displays reading alarm low
		private int iAlarmHighGroup;	// displays alarm high group
		private int iAlarmLowGroup;		// displays alarm low group
		private int iChartScale;			// displays chart scale
		private int iChartRangeLow;		// displays chart low range
		private int iAlarmDelay;			// displays alarm Delay
        private string strUnits;            // displays sensor engg units   
        /// <summary>
        /// Tag text for the channel, which is null until SetChannelTag runs.
        /// </summary>
        private string strChannelTag;


		public enumSensorType GetTypeOfSensor()
		{
            return objEnumSensorType;
		}
		public void SetTypeOfSensor(enumSensorType objEnumSensorType)
		{
			this.objEnumSensorType=objEnumSensorType;
		}


		public int GetChannelGroup()
		{
			return iChannelGroup;
		}
		/// <summary>
		/// Stores any integer, so the range noted on iChannelGroup is not enforced here.
		/// </summary>
		public void SetChannelGroup(int iChannelGroup)
		{
			this.iChannelGroup=iChannelGroup;
		}


		public int GetResolution()
		{
			return iResolution;
		}
		public void SetResolution(int iResolution)
		{
			this.iResolution=iResolution;
		}


		public double GetRangeLow()
		{
			return dRangeLow;
		}
		public void SetRangeLow(double dRangeLow)
		{
			this.dRangeLow=dRangeLow;
		}


		public double GetSpan()
		{
			return dSpan;
		}
		public void SetSpan(double dSpan)
		{
			this.dSpan=dSpan;
		}


		public double GetOffset()
		{
			return dOffset;
		}
		public void SetOffset(double dOffset)
		{
			this.dOffset=dOffset;
		}


		public double GetMultiplier()
		{
			return dMultiplier;
		}
		/// <summary>
		/// Despite its name, the parameter is a double, and it is stored as is.
		/// </summary>
		public void SetMultiplier(double iMultiplier)
		{
			dMultiplier=iMultiplier;
		}


		public double GetAlarmHigh()
		{
			return dAlarmHigh;
		}
		public void SetAlarmHigh(double dAlarmHigh)
		{
			this.dAlarmHigh=dAlarmHigh;
		}


		public double GetAlarmLow()
		{
			return dAlarmLow;
		}
		public void SetAlarmLow(double dAlarmLow)
		{
			this.dAlarmLow=dAlarmLow;
		}


		public int GetAlarmHighGroup()
		{
			return iAlarmHighGroup;
		}
		public void SetAlarmHighGroup(int iAlarmHighGroup)
		{
			this.iAlarmHighGroup=iAlarmHighGroup;
		}


		public int GetAlarmLowGroup()
		{
			return iAlarmLowGroup;
		}
		public void SetAlarmLowGroup(int iAlarmLowGroup)
		{
			this.iAlarmLowGroup=iAlarmLowGroup;
		}


        public String GetUnits()
		{
            return strUnits;
		}
        public void SetUnits(String strUnits)
        {
            this.strUnits = strUnits;
		}

        public String GetChannelTag()
        {
            return strChannelTag;
        }
        public void SetChannelTag(String strChannelTag)
        {
            this.strChannelTag = strChannelTag;
        }    


		public int GetChartScale()
		{
			return iChartScale;
		}


		public int GetChartRangeLow()
		{
			return iChartRangeLow;
		}


		/// <summary>
		/// Chart scale and chart low range are integers, unlike the double range low and span. A
		/// double value must therefore be cast before it is passed here.
		/// </summary>
		public void SetChartScale(int dChartScale)
		{
			iChartScale=dChartScale;
		}

		public void SetChartRangeLow(int dChartRangeLow)
		{
			iChartRangeLow=dChartRangeLow;
		}


		/// <summary>
		/// Returns the value stored by SetAlarmDelay. The getter and setter names are spelled
		/// differently, so callers must use each name as it stands.
		/// </summary>
		public int GetAlarmDealy()
		{
			return iAlarmDelay;
		}

		public void SetAlarmDelay(int dAlarmDelay)
		{
			iAlarmDelay=dAlarmDelay;
		}
	}
}
