namespace com.dalrodor.audittrail
{
    /// <summary>
    /// The activities an audit trail entry records. Entries store the int value, and readers map it
    /// back by position in the value list, so the values run from 0 without gaps.
    /// </summary>
    public enum enumActivity
    {
        Signout = 0,
        VIEW_AUDIT_TRAIL,
        GENERATE_REPORT,
        DATABASE_BACKUP,
        DATABASE_RESTORE,
        APP_START,
        BATCH_START_REQUEST,
        BATCH_STOP_REQUEST,
        BATCH_NAME,
        BATCH_INTERVAL,
        ALARM_TEMP_HIGH,
        ALARM_TEMP_LOW,
        BATCH_PRODUCT_CODE,
        BATCH_SERIAL_NO,
        SET_DEVICE_SCALE_OFFSET,
        CHART_SETUP_EDIT,
        CHART_SETUP_OK,
        FILE_OPEN,
        FILE_CLOSE,
        MONTH_ALARM,
        ALARM_DELAY,
        CUSTOMER_NAME,
        LOCATION,
        COMMENTS
    }
}
