using System;
namespace DorveRix
{
    /// <summary>
    /// Latest reading and status flags from the device. These are plain properties with no
    /// validation, so flags start false and ChannelData starts at 0.
    /// </summary>
    public class CurrentData
    {
        public bool IsDoorOpen { get; set; }
        public bool IsDeviceOnMains { get; set; }
        public bool IsMemoryRollover { get; set; }

        /// <summary>
        /// When Memory is full and rollover not set we stop reading data
        /// </summary>
        public bool IsMemoryFull { get; set; }
        public bool IsBatchRunning { get; set; }
        public bool IsAlarmHigh { get; set; }
        public bool IsAlarmLow { get; set; }
        public DateTime DeviceTime { get; set; }
        public double ChannelData { get; set; }
    }
}
