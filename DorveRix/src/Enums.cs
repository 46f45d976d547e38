namespace DorveRix
{
    /// <summary>
    /// Bit positions in a record's or the current data's status word.
    /// </summary>
    public enum enumStatusBits
    {
        DOOR_OPEN_CLOSE = 0,
        DEVICE_ON_BATTERY = 1,
        ALARM_SET_RESET = 2,
        MEMORY_ROLLOVER = 3,
        MEMORY_FULL = 4,
        BATCH_STATUS = 5,
        BATCH_CONFIGURED_BY_KB = 6
    }

    /// <summary>
    /// The sensor type code of a channel configuration, as the recorder stores it in register 80.
    /// </summary>
    public enum enumSensorType
    {
    }
}
