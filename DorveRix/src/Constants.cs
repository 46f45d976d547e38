using com.dalrodor.audittrail;
using com.dalrodor.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
namespace DorveRix
{
    /// <summary>
    /// Shared limits, file offsets, formats and helpers. Fields that are static but not const can
    /// be changed at run time by any caller.
    /// </summary>
    public class Constants 
    {
        public const long MILLISECONDS_PER_MINUTE = 60000L;
        public static double EIGHTY_PERCENT = 0.8;
        public static double NINTY_PERCENT = 0.9;
        public const double DEFAULT_MAX_BATTERY_VOLTAGE = 3.6;
        public static double EIGHTY_PERCENT_BATTERY_LEVEL;
        public static double NINTY_PERCENT_BATTERY_LEVEL;
        public static double LOW_BATTERY_LEVEL;
        public const int MODBUS_DEVICE_ADDRESS = 60;              // 60
        public static bool OFFLINE = false;
        public static DateTime TODAY;
        public enum enumCommunicatioinType { RS232 = 0, TCPIP, USB, RS232_WIFI };
        public static enumCommunicatioinType communicationType;
        public static bool LMDISPO = false; // whether LMDispo is set
        public const int CONFIG_DATA_SIZE = 6;
        public static int SCREEN_WIDTH = 1270;
        public static int SCREEN_HEIGHT = 1014;
        public static string DATE_AND_TIME_FORMAT = "dd-MM-yyyy HH:mm";
        public static string DATE_FORMAT = "dd-MM-yyyy";
        /// <summary>
        /// In .NET custom formats ':' becomes the current culture's time separator, so the output
        /// can differ between locales.
        /// </summary>
        public static string INTERVAL_FORMAT = "HH:mm:ss";
        /// <summary>
        /// MMM gives the current culture's month abbreviation, so this text changes with the
        /// locale.
        /// </summary>
        public const string TIME_FORMAT = "dd-MMM-yyyy HH:mm";
        public const int UNIT_CENT_INDEX = 0;
        public const int UNIT_FAREN_INDEX = 1;
        public enum enumBatchStatus { RUNNING = 0, STOPPED};
        public enum enumClearMemory { CM_COMMAND = 0, CM_IN_PROGRESS, CM_MEM_BLANK, CM_DATA_AVAILABLE };
        public enum enumMemoryConfiguration { ROLL_OVER = 0, STOP_ON_FULL};

        public const int REGISTERS_PER_FILE = 10000;
        public const int MAX_REGISTERS_PER_REQUEST = 16;	//the maximum number of registers in modbus request sent from master to slave

        public const int MaxFileNumber = 155;
        public const int MaxRecordNumber = 5000;
        public const int RecordNumberRegisterIncr = 16;     // 16 Records
        public const int MaxNaNDataCount = 10;
        /// <summary>
        /// One register holds two bytes, so a full request of 16 registers moves 32 bytes.
        /// </summary>
        public const short DATA_LENGTH_IN_BYTES = 2;
        public static double dSkipLimit = 305.83;
        public static short FileEndMarkerValue = 8000;
        public static int FileEndMarkerCount = 5;

        /* Header */
        public const int FILE_HEADER_SIZE = 61;
        public const string VERSION_NUMBER = "LMD1.0.1";
        public const double dVERSION_NUMBER = 2.1;
        // reg 0
        public const int MD5_SIZE = 16;
        public const int MD5_OFFSET = 0;
        // reg 1
        public const int HEADER_OFFSET = 16;
        // reg 2
        public const int RECORD_LENGTH_OFFSET = 18;
        // reg 3
        public const int DATA_LENGTH_OFFSET = 20; // 2 Byte
        /// <summary>
        /// From here the header fields run back to back: 16+2=18, 18+8=26, 26+8=34, 34+2=36,
        /// 36+11=47, 47+8=55, and 55+6 ends at 61, the header size.
        /// </summary>
        public const int INTERVAL_OFFSET = 16; // 2 Byte

        public const int ALARM_TEMP_HIGH_OFFSET = 18; // 8 Byte
        public const int ALARM_TEMP_LOW_OFFSET = 26; // 8 Byte
        public const int ALARM_DELAY = 34; // 2 Byte

        public const int PRODUCT_CODE_SIZE = 11;
        public const int PRODUCT_CODE_OFFSET = 36;

        public const int SERIAL_NUMBER_SIZE = 8;
        public const int SERIAL_NUMBER_OFFSET = 47;

        public const int VERSION_NUMBER_SIZE = 6;
        public const int VERSION_NUMBER_OFFSET = 55;
        // reg 10
        public const string PASSWORD_FILE = "001.bin";
        public const int PASSWORD_OFFSET = 1025;
        public const int PASSWORD_SIZE = 10;
  
        public const int SET_SCALE_AND_OFFSET = 69;

        public const int RESTORE_FACTORY_SETTINGS = 71; // Write 0xaaaa

        public const int STOP_BATCH = 75;
        /*****************************/

        public const int CURRENT_DATA_INTERVAL = 10000; // 10 Seconds

        public const string BATCH_NAME_PATTERN_STRING = "[a-zA-Z0-9_\\$\\.\\-]{1,10}+";

        /// <summary>
        /// Gets a value indicating whether the expression can be parsed as a number
        /// </summary>
        public static bool IsNumeric(System.Object Expression)
        {
            bool IsNum;
            Double retNum;
            // Invariant culture makes '.' the decimal point. NumberStyles.Any also accepts
            // thousands separators, currency signs, exponents and parentheses, so "(5)" parses as
            // -5. A null argument gives false.
            IsNum = Double.TryParse(Convert.ToString(Expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
            return IsNum;
        }

        public struct structData
        {
            public char code;
            public DateTime dateTime;
            public Double data;
        }

        /// <summary>
        /// Convert a byte array into a Date with day, month, year (since 2000),
        /// hour, minute and second as the first six bytes.
        /// The assumption here is that the byte array has already been
        /// reverse for proper register byte watch. This method doesn't do
        /// any reversing itself.
        /// </summary>
        public static  DateTime ByteArrToDateTime(byte[] byteArray)
        {
            DateTime dtResult = new DateTime();
            try
            {
                // Null or short input returns DateTime.MinValue instead of throwing.
                if (byteArray == null || byteArray.Length < 6)
                    return dtResult;

                int day = byteArray[0];
                int month = byteArray[1];
                int year = byteArray[2];
                int hour = byteArray[3];
                int minute = byteArray[4];
                int second = byteArray[5];
                // The year byte is an offset from 2000, so 0..255 maps to 2000..2255. An invalid
                // month, day or time throws here, and the catch returns DateTime.MinValue.
                dtResult = new DateTime(Convert.ToInt32(year)+2000, 
                    Convert.ToInt32(month), Convert.ToInt32(day), 
                    Convert.ToInt32(hour), Convert.ToInt32(minute), Convert.ToInt32(second));

                return dtResult;
            }
            catch (Exception)
            {
                return dtResult;
            }
        }

        public static byte[] ReverseRegister(byte[] byteArr)
        {
            byte[] byteArrReversed = new byte[byteArr.Length];
            Array.Copy(byteArr, 0, byteArrReversed, 0, byteArrReversed.Length);
            byteArrReversed = ByteUtility.ReverseBytesRegisterWise(byteArrReversed);
            Array.Copy(byteArrReversed, 0, byteArr, 0, byteArrReversed.Length);

            return byteArr;
        }

        /// <summary>
        /// Get status bits from status value. The bit location representation is as per
        /// the command line process.
        /// </summary>
        /// <returns>A bit array of 7 bits where each bit represents following property:
        /// e.g. 1[Set] for IsDoorOpen, 2[Reset] for door close
        ///     IsDoorOpen, IsDeviceOnMains, ALARM_SET_RESET, MemoryRollover, MemoryFull, BATCH_STATUS, BATCH_CONFIGURED_BY_KB
        /// </returns>
        public static BitArray  GetDataStatusBits(UInt16 usDataStatusValue)
        {
            // On a little-endian machine byte 0 is the low byte, so BitArray index n is bit n of
            // the value.
            Byte[] byteHighLow = BitConverter.GetBytes(usDataStatusValue);
            BitArray valueFlags = new BitArray(byteHighLow);   // 2 bytes: high byte and low byte

            // We need to only consider bit 0 though bit 6 since other bits are not
            // used in mode interpretation for identify status of door open / mains.
            BitArray statusBits = new BitArray(valueFlags.Length);
            // For an int-based enum, GetHashCode gives the member's value, which is used as the
            // bit position. Each value must be below 16 or Set throws. Bits that are not copied
            // stay false.
            statusBits.Set(enumStatusBits.DOOR_OPEN_CLOSE.GetHashCode(), valueFlags.Get(enumStatusBits.DOOR_OPEN_CLOSE.GetHashCode()));
            statusBits.Set(enumStatusBits.DEVICE_ON_BATTERY.GetHashCode(), valueFlags.Get(enumStatusBits.DEVICE_ON_BATTERY.GetHashCode()));
            statusBits.Set(enumStatusBits.ALARM_SET_RESET.GetHashCode(), valueFlags.Get(enumStatusBits.ALARM_SET_RESET.GetHashCode()));
            statusBits.Set(enumStatusBits.MEMORY_ROLLOVER.GetHashCode(), valueFlags.Get(enumStatusBits.MEMORY_ROLLOVER.GetHashCode()));
            statusBits.Set(enumStatusBits.MEMORY_FULL.GetHashCode(), valueFlags.Get(enumStatusBits.MEMORY_FULL.GetHashCode()));
            statusBits.Set(enumStatusBits.BATCH_STATUS.GetHashCode(), valueFlags.Get(enumStatusBits.BATCH_STATUS.GetHashCode()));
            statusBits.Set(enumStatusBits.BATCH_CONFIGURED_BY_KB.GetHashCode(), valueFlags.Get(enumStatusBits.BATCH_CONFIGURED_BY_KB.GetHashCode()));

            return statusBits;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Entries come back in
        /// this order.
        /// </summary>
        public static List<enumActivity> getViewAuditTrailActivitys()
        {
            List<enumActivity> activitys = new List<enumActivity>();
            activitys.Add(enumActivity.APP_START);
            activitys.Add(enumActivity.BATCH_START_REQUEST);
            activitys.Add(enumActivity.BATCH_STOP_REQUEST);
            activitys.Add(enumActivity.BATCH_NAME);
            activitys.Add(enumActivity.BATCH_INTERVAL);
            activitys.Add(enumActivity.ALARM_TEMP_HIGH);
            activitys.Add(enumActivity.ALARM_TEMP_LOW);
            activitys.Add(enumActivity.BATCH_PRODUCT_CODE);
            activitys.Add(enumActivity.BATCH_SERIAL_NO);
            activitys.Add(enumActivity.SET_DEVICE_SCALE_OFFSET);
            activitys.Add(enumActivity.CHART_SETUP_EDIT);
            activitys.Add(enumActivity.CHART_SETUP_OK);
            activitys.Add(enumActivity.FILE_OPEN);
            activitys.Add(enumActivity.FILE_CLOSE);
            activitys.Add(enumActivity.MONTH_ALARM);
            activitys.Add(enumActivity.ALARM_DELAY);
            activitys.Add(enumActivity.CUSTOMER_NAME);
            activitys.Add(enumActivity.LOCATION);
            activitys.Add(enumActivity.COMMENTS);
            return activitys;
        }
    }
}
