/*
 * Talks to a chart-recorder logger through modbus.GetInstance() and mirrors its settings into
 * local objects. ChartRecorderDevice reads the device identity in its constructor. It then decodes
 * holding-register blocks for batch state (64), store interval (70), factory calibration (16),
 * channel settings (80) and live readings (176), and encodes writes back to the same areas.
 * GetBatchUsingFtp pulls stored records through file-record reads and appends them after a header
 * in a ChartRecorderFile. ChartRecorderFile keeps an MD5 digest of everything past HEADER_OFFSET
 * at the start of the file and recomputes it after every write, so checkMD5 can later verify the
 * contents.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using com.dalrodor.util;
namespace DorveRix{
/// <summary>
/// Holds the cached identity, batch configuration and channel configuration for one connected
/// recorder; every device call goes through modbus.GetInstance().
/// </summary>
public class ChartRecorderDevice:refObject
 {
    progressBar pb = null;
    BatchConfiguration config = null;
    ChannelConfig objChannelConfig = null;
    ChartRecorderMain ChartRecorderMain = null;
    String saveFileName;
    string serialNumber = "";
    string productCode = "";
    double currentBatteryVoltage = 0.0;
    /// <summary>
    /// Set once in the constructor to the device-reported size divided by 8 with integer division,
    /// so 1000 becomes 125 and 1003 also becomes 125.
    /// </summary>
    int memorySize = 0;
    /// <summary>
    /// DateTime ticks of the last successful getCurrentData register read; it stays 0 until one
    /// succeeds.
    /// </summary>
    long lastReadingTime = 0L;
    System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
    System.Text.Encoding unicode = System.Text.Encoding.Unicode;
    double[] lastValues = new double[4];

    /// <summary>
    /// Each row is a {low, high} pair; the float literals widen to double.
    /// </summary>
    double[,] temperatureRange = { { -40.0f, 50.0f }, { -40.0f, 122.0f } };
    double[] humidityRange = { 0.0f, 100.0f };
    bool firstUse = true;
    
    /// <summary>
    /// Construction needs a live connection. Identity fields come from the modbus device-id
    /// structure, then the batch and channel configuration are read from the device, so any read
    /// failure surfaces as an exception from the constructor.
    /// </summary>
    public ChartRecorderDevice()  {
        config = objBatchConfiguration;
        this.ChartRecorderMain = refObject.objChartRecorderMain; 
        Constants.LMDISPO = false;
        try {
            productCode = modbus.GetInstance().structDeciceId_1.ProductCode;
            serialNumber = modbus.GetInstance().structDeciceId_1.SerialNumber;
            AuditTrail.IxveLixLog.WriteMsg("SerialNumber ~~~~~~~~~~~~~~~~~~ " + modbus.GetInstance().structDeciceId_1.SerialNumber);

            memorySize = modbus.GetInstance().structDeciceId_1.MemorySize;
            memorySize = memorySize / 8;
        } 
        catch (System.IO.IOException ex) {
            // I/O failures switch the app to offline mode and warn the user before rethrowing, so
            // the caller still sees the failure.
            AuditTrail.IxveLixLog.WriteMsg("Error : constructor ChartRecorderDevice \r" + ex.Message);
            Constants.OFFLINE = true;
            MyMessageBox.ShowBox("Error : C0009\nError Communicating With Device....\nSwitching To Offline Mode", "Warning",
            MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);

            throw;
        }
        catch (System.Exception ex) {
            AuditTrail.IxveLixLog.WriteMsg("Error : constructor ChartRecorderDevice \r" + ex.Message);
            Constants.OFFLINE = true;
            // A message of "errorDeviceInfo" is rethrown without the warning dialog; every other
            // exception still marks OFFLINE and shows the dialog first.
            if (ex.Message == "errorDeviceInfo") throw;
            MyMessageBox.ShowBox("Error : C0009\nError Communicating With Device....\nSwitching To Offline Mode", "Warning",
            MyMessageBox.MyMessageButtons.OK, MyMessageBox.MyMessageIcon.Warning);

            throw;
        }
       // Runs only after identity succeeded. readBatchConfiguration also pulls factory calibration
       // and the store interval, and the channel config result becomes the field that
       // GetChannelConfig returns.
       readBatchConfiguration();
       objChannelConfig = readChannelConfig();
    }

    /// <summary>
    /// Packs a 6-byte block (three registers), writes it from register 0, then re-reads the batch
    /// configuration so config reflects the device. The layout is the interval as one byte, alarm
    /// high and alarm low as tenths in two-byte words, and the alarm delay as one byte. Exceptions
    /// are logged and rethrown.
    /// </summary>
    public void setUpBatchConfiguration(int interval, double alarmHiTemp, double alarmLowTemp, int alarmDelay) {      
        AuditTrail.IxveLixLog.WriteMsg(">>> Setting batch config :: ");
        AuditTrail.IxveLixLog.WriteMsg("    Interval : " + interval.ToString());
        AuditTrail.IxveLixLog.WriteMsg("    Temp. Alarm : " + alarmLowTemp.ToString() + ", " + alarmHiTemp.ToString());
        AuditTrail.IxveLixLog.WriteMsg("    Alarm Delay : " + alarmDelay.ToString());

        byte[] data=new byte[6];
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms, System.Text.Encoding.BigEndianUnicode);

        // The cast keeps only the low 8 bits, so an interval of 300 goes out as 44; the same holds
        // for alarmDelay below.
        writer.Write((byte)interval);

        // Stored as tenths and truncated toward zero, so 25.57 gives 255 and -10.0 gives -100;
        // values beyond ±3276.7 don't fit in a short.
        short h = (short) (alarmHiTemp * 10);
        byte[] bufHigh = BitConverter.GetBytes(h);
        // BitConverter gives host byte order; reversing puts the high byte first on a
        // little-endian host, so 255 goes out as 00 FF.
        Array.Reverse(bufHigh);
        writer.Write(bufHigh);

        short l = (short) (alarmLowTemp * 10);
        byte[] bufLow = BitConverter.GetBytes(l);
        Array.Reverse(bufLow);
        writer.Write(bufLow);

        writer.Write((byte)alarmDelay);

        byte[] buf = ms.ToArray();
        // Six bytes make three 16-bit registers.
        ushort numRegister = (ushort)(buf.Length / 2);

        try
        {
            // readBatchConfiguration below runs whatever boolean the write returns, as long as the
            // call doesn't throw.
            bool isSuccess = modbus.GetInstance().WriteMultipleRegisters(0, numRegister, buf);

            readBatchConfiguration();
            
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : setUpBatchConfiguration \r" + ex.Message);
            throw;
        }
    }

    #region setStoreInterval
    /// <summary>
    /// Splits a period in seconds into its hours and minutes and writes them as two bytes to
    /// register 70. Leftover seconds are dropped, so 5400 and 5430 both give 1 and 30. Returns
    /// false only when the write throws; otherwise it returns true.
    /// </summary>
    public bool setStoreInterval(short interval)
    {

        try
        {
            // TimeSpan.Hours is the hour-of-day component, but a short can't exceed 32767 seconds
            // (about 9 hours), so no day part is lost.
            int storeIntervalHours = TimeSpan.FromSeconds(Convert.ToDouble(interval)).Hours;
            int storeIntervalMinutes = TimeSpan.FromSeconds(Convert.ToDouble(interval)).Minutes;

            byte[] storeIntervalData = new byte[2];
            storeIntervalData[0] = (byte)storeIntervalHours;
            storeIntervalData[1] = (byte)storeIntervalMinutes;

            bool isSuccess = modbus.GetInstance().WriteMultipleRegisters(70, 1, storeIntervalData);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : setUpBatchConfiguration \r" + ex.Message);
            return false;
        }
        return true;
    }
    #endregion setStoreInterval

    #region getStoreInterval
    /// <summary>
    /// Inverse of setStoreInterval: register 70 holds hours in its first byte and minutes in its
    /// second, returned as seconds, so 1 and 30 give 5400. Read failures are logged and rethrown.
    /// </summary>
    public int getStoreInterval()
    {
        AuditTrail.IxveLixLog.WriteMsg(">>> Reading batch config");
        byte[] buf = null;
        try
        {
            buf = modbus.GetInstance().readHoldingRegisters(70, 1);

        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            throw;
        }

        Stream s = new MemoryStream(buf);
        s.Seek(0, SeekOrigin.Begin);

        int storeIntervalHours = buf[0];
        int storeIntervalMinutes = buf[1];

        int interval = storeIntervalMinutes * 60 + storeIntervalHours * 60 * 60;

        return interval;
    }
    #endregion getStoreInterval

    /// <summary>
    /// Writes 1 into register 64, the word that readBatchConfiguration reads back as batch status,
    /// where any positive value means RUNNING. Returns false if the write throws.
    /// </summary>
    public bool startBatch() {
        try{
        // BitConverter.GetBytes(int) yields four bytes in host order, while the request names a
        // single register.
        byte[] data = BitConverter.GetBytes(1);
        bool ret = modbus.GetInstance().WriteMultipleRegisters(64, 1, data);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : setUpBatchConfiguration \r" + ex.Message);

            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes 0 to register 64, which readBatchConfiguration then reports as STOPPED. Returns false
    /// if the write throws.
    /// </summary>
    public bool stopBatch()
    {
        try
        {
            byte[] data = BitConverter.GetBytes(0);
            bool ret = modbus.GetInstance().WriteMultipleRegisters(64, 1, data);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : setUpBatchConfiguration \r" + ex.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Refreshes config from three device reads in order: factory calibration (logged only), the
    /// seven-register block at 64, and the store interval at 70. Read failures propagate to the
    /// caller. Words here are decoded with BitConverter in host byte order, without the reversal
    /// used in setUpBatchConfiguration.
    /// </summary>
    public void  readBatchConfiguration()
    {
        readFactoryCalibration();

        AuditTrail.IxveLixLog.WriteMsg(">>> Reading batch config");
        byte[] buf = null;
        try
        {
            buf = modbus.GetInstance().readHoldingRegisters(64, 7);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            throw;
        }
        
        Stream s = new MemoryStream(buf);
        s.Seek(0, SeekOrigin.Begin);
        
        // A zero or negative word reads as STOPPED, so only a positive status word means RUNNING.
        int bStart = BitConverter.ToInt16(buf,0);
        if (bStart > 0)
            config.setBatchStatus(Constants.enumBatchStatus.RUNNING);
        else
            config.setBatchStatus(Constants.enumBatchStatus.STOPPED);

        int memConfig = BitConverter.ToInt16(buf,2);
        // A positive word selects STOP_ON_FULL; zero or negative selects ROLL_OVER.
        if (memConfig > 0)
            config.setMemoryConfiguration(Constants.enumMemoryConfiguration.STOP_ON_FULL);
        else
            config.setMemoryConfiguration(Constants.enumMemoryConfiguration.ROLL_OVER);

        int clearMem = BitConverter.ToInt16(buf, 4);

        // Clear-memory mode is set to CM_COMMAND whatever the word at offset 4 holds.
        config.setClearMemory(Constants.enumClearMemory.CM_COMMAND);

        byte[] newDateTimeBuf = new byte[6];
        // Bytes 6 to 11 hold a date-time in the six-byte form that Constants.ByteArrToDateTime
        // decodes.
        Array.Copy(buf, 6, newDateTimeBuf, 0, newDateTimeBuf.Length);

        DateTime dt = Constants.ByteArrToDateTime(newDateTimeBuf);
        string hexStringDate = HexEncoding.ToString(newDateTimeBuf);

        // Issues a separate read of register 70 and stores the interval in seconds.
        config.setInterval(getStoreInterval());
    }

    #region readFactoryCalibration
    /// <summary>
    /// Reads four registers from 16 (8 bytes): a 32-bit offset at byte 0 and a 32-bit float
    /// multiplier at byte 4, both in host byte order. The values are only logged. A read failure is
    /// rethrown, so it also aborts readBatchConfiguration.
    /// </summary>
    public void readFactoryCalibration()
    {
        AuditTrail.IxveLixLog.WriteMsg(">>> Reading Factory Calibration");
        byte[] buf = null;
        try
        {
            buf = modbus.GetInstance().readHoldingRegisters(16, 4);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            throw;
        }
        int iOffset = BitConverter.ToInt32(buf, 0);
        float fMulti = BitConverter.ToSingle(buf, 4);
        AuditTrail.IxveLixLog.WriteMsg("Factory Calibration iOffset: " + iOffset.ToString() + " - Multiplier : "  + fMulti.ToString() );
    }
    #endregion readFactoryCalibration

    /// <summary>
    /// Decodes the 32-byte channel block at register 80 into a new ChannelConfig;
    /// writeChannelConfig encodes the same layout. Offsets are 0 sensor type, 1 group and
    /// resolution nibbles, 2 range low, 4 span, 6 offset, 8 multiplier, 10 alarm high, 12 alarm
    /// high group, 14 alarm low, 16 alarm low group, 18 alarm delay, 20 units and 26 channel tag.
    /// Read failures are logged and rethrown.
    /// </summary>
    public ChannelConfig readChannelConfig()
    {
        AuditTrail.IxveLixLog.WriteMsg(">>> Reading batch config");
        byte[] buf = null;
        try
        {
            buf = modbus.GetInstance().readHoldingRegisters(80, 16);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            throw;
        }
        // This local shadows the field; the constructor stores the returned object into the field.
        ChannelConfig objChannelConfig = new ChannelConfig();
        
        int sensorType = buf[0];
        // Byte 1 carries two values, one per nibble; writeChannelConfig rebuilds it with
        // CombineNibble in the same order.
        int channelGroup = ByteUtility.GetHigherNibble(buf[1]);
        int resolution = ByteUtility.GetLowerNibble(buf[1]);
        
        char cCOD1 = (char)buf[0];
        char cCOD2 = (char)buf[1];

        objChannelConfig.SetTypeOfSensor((enumSensorType)sensorType);
        objChannelConfig.SetChannelGroup(channelGroup);
        objChannelConfig.SetResolution(resolution);

        // Temperatures are signed tenths, so a raw 255 becomes 25.5 and -400 becomes -40.0.
        double dRange = (double)(BitConverter.ToInt16(buf, 2));     /* in 10 bC */
        objChannelConfig.SetRangeLow(dRange / 10);

        double dSpan = (double)(BitConverter.ToInt16(buf, 4));     /* in 10 bC */
        objChannelConfig.SetSpan(dSpan / 10);

        double dOffset = (double)(BitConverter.ToInt16(buf, 6));    /* in 10 bC */
        objChannelConfig.SetOffset(dOffset / 10);

        double dMulti = (double)(BitConverter.ToInt16(buf, 8));
        // The multiplier is in thousandths, so a raw 1000 becomes 1.0; the signed 16-bit word
        // limits it to about ±32.767.
        objChannelConfig.SetMultiplier(dMulti / 1000);

        double dAlarmHigh = (double)(BitConverter.ToInt16(buf, 10)); /* in 10 bC */
        objChannelConfig.SetAlarmHigh(dAlarmHigh / 10);

        short dAlarmHighGroup = BitConverter.ToInt16(buf, 12);
        objChannelConfig.SetAlarmHighGroup(dAlarmHighGroup);

        double dAlarmLow = (double)(BitConverter.ToInt16(buf, 14)); /* in 10 bC */
        objChannelConfig.SetAlarmLow(dAlarmLow / 10);

        short dAlarmLowGroup = BitConverter.ToInt16(buf, 16);
        objChannelConfig.SetAlarmLowGroup(dAlarmLowGroup);

        short dAlarmDelay = BitConverter.ToInt16(buf, 18);
        objChannelConfig.SetAlarmDelay(dAlarmDelay);

        // Code page 0 is the system default ANSI encoding. Any space padding written by
        // writeChannelConfig stays in the returned strings.
        string units = Encoding.GetEncoding(0).GetString(buf, 20, 6);
        objChannelConfig.SetUnits(units);

        string channelTag = Encoding.GetEncoding(0).GetString(buf, 26, 6);
        objChannelConfig.SetChannelTag(channelTag);
        return objChannelConfig;
    }

    /// <summary>
    /// Serialises objChannelConfig to the register-80 layout and writes 16 registers. Scaled values
    /// are truncated toward zero by the short casts, so 25.57 becomes 255 tenths. Both group words
    /// go out as 0xFFFF whatever the object holds. Returns the write result, or false if the write
    /// throws.
    /// </summary>
    public bool writeChannelConfig(ChannelConfig objChannelConfig)
    {
        bool bRet = false;
        byte[] data = null;
        byte[] s = new byte[2];

        enumSensorType enumSensorType = objChannelConfig.GetTypeOfSensor();
      
        int sensorType = (int)enumSensorType;
        s[0] = (Byte)sensorType;
        Byte channelGroup = (Byte)objChannelConfig.GetChannelGroup(); ;
        Byte resoluion = (Byte)objChannelConfig.GetResolution();
        // Sensor type goes in byte 0; group and resolution are packed into byte 1.
        s[1] = ByteUtility.CombineNibble(channelGroup, resoluion);
        data = s;
        byte[] newOffset =  BitConverter.GetBytes((short)(objChannelConfig.GetRangeLow() * 10));
        data = ByteUtility.Combine(data, newOffset);

        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetSpan() * 10));
        data = ByteUtility.Combine(data, newOffset);

        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetOffset() * 10));
        data = ByteUtility.Combine(data, newOffset);

        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetMultiplier() * 1000)); 
        data = ByteUtility.Combine(data, newOffset);

        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetAlarmHigh() * 10));
        data = ByteUtility.Combine(data, newOffset);

        //Keeping as 65535 for Alarm High Group
        byte[] padBytes = new byte[2];
        padBytes[0] = 0xFF;
        padBytes[1] = 0xFF;
        data = ByteUtility.Combine(data, padBytes);

        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetAlarmLow() * 10));
        data = ByteUtility.Combine(data, newOffset);

        //Keeping as 65535 for Alarm Low Group
        padBytes = new byte[2];
        padBytes[0] = 0xFF;
        padBytes[1] = 0xFF;
        data = ByteUtility.Combine(data, padBytes);


        newOffset = BitConverter.GetBytes((short)(objChannelConfig.GetAlarmDealy()));
        data = ByteUtility.Combine(data, newOffset);

        // PadRight only lengthens a string, so the 32-byte layout holds only when units and tag
        // are each at most six characters, each encoded as one byte.
        newOffset = Encoding.GetEncoding(0).GetBytes(objChannelConfig.GetUnits().PadRight(6));
        data = ByteUtility.Combine(data, newOffset);
        newOffset = Encoding.GetEncoding(0).GetBytes(objChannelConfig.GetChannelTag().PadRight(6));
        data = ByteUtility.Combine(data, newOffset);
        try
        {
            bRet = modbus.GetInstance().WriteMultipleRegisters(80, 16, data);
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            bRet = false;
        }
        return bRet;
    }

    /// <summary>
    /// These helpers read a big-endian value on a little-endian host by reversing the bytes before
    /// BitConverter. If Stream.Read returns fewer bytes than asked, the unfilled part of the word
    /// stays zero.
    /// </summary>
    short readShort(Stream s) {
        byte[] word = new byte[2];
        s.Read(word, 0, 2);
        Array.Reverse(word);
        return BitConverter.ToInt16(word, 0);
    }
    int readInt(Stream s) {
        byte[] word = new byte[4];
        s.Read(word, 0, 4);
        Array.Reverse(word);
        return BitConverter.ToInt32(word, 0);
    }
    long readLong(Stream s) {
        byte[] word = new byte[8];
        s.Read(word, 0, 8);
        Array.Reverse(word);
        return BitConverter.ToInt64(word, 0);
    }
    
    /// <summary>
    /// Reads seven registers from 176 (14 bytes) and builds a CurrentData snapshot: a status word
    /// at 0, a counter at 2, a six-byte device time at 4 and a float reading at 10. The read
    /// timestamp is recorded only after the read succeeds. Read failures are logged and rethrown.
    /// </summary>
    public CurrentData getCurrentData() {
        AuditTrail.IxveLixLog.WriteMsg(">>> Getting current data ");
        byte[] buf = null;
        try
        {
            buf = modbus.GetInstance().readHoldingRegisters(176, 7);
            lastReadingTime = DateTime.Now.Ticks;
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("Error : " + ex.Message);
            throw;
        }
        
        CurrentData currentData = new CurrentData();

        ushort status = BitConverter.ToUInt16(buf, 0);
        // Bits 0 to 6 of the status word map in order to door open, mains, high alarm, rollover,
        // memory full, batch running and low alarm.
        System.Collections.BitArray stat = Constants.GetDataStatusBits(status);
        currentData.IsDoorOpen = stat[0];
        currentData.IsDeviceOnMains = stat[1];
        currentData.IsAlarmHigh = stat[2];
        currentData.IsMemoryRollover = stat[3];
        currentData.IsMemoryFull = stat[4];
        currentData.IsBatchRunning = stat[5];
        currentData.IsAlarmLow = stat[6];

        // A time that fails to decode is swallowed, leaving DeviceTime at whatever CurrentData
        // starts with, so a bad clock value doesn't lose the reading.
        try
        {
            ushort counter = BitConverter.ToUInt16(buf, 2);
            byte[] dtBuf = new byte[6];
            Buffer.BlockCopy(buf, 4, dtBuf, 0, dtBuf.Length);
            DateTime currDt = Constants.ByteArrToDateTime(dtBuf);
            // Rebuilding the value from its fields drops any sub-second part.
            DateTime dtTime = new DateTime(currDt.Year, currDt.Month, currDt.Day, currDt.Hour, currDt.Minute, currDt.Second);
            currentData.DeviceTime = dtTime;
        }
        catch (Exception ex)
        {
        }

        float channelData = BitConverter.ToSingle(buf, 10);
        // Readings of 99999 and above mean no value and become NaN, which stays NaN through the
        // truncation below.
        if (channelData >= 99999)
        {
            channelData = float.NaN;
        }

        double temp;
        // Truncates toward zero to two decimals, so 21.567 gives 21.56 and -1.237 gives -1.23. The
        // multiply by 100 is done in float precision before widening.
        temp = System.Math.Truncate((double)(channelData * 100)) / 100;
        currentData.ChannelData = temp;
        return currentData;
    }

    #region GetBatchUsingFtp
    /// <summary>
    /// Downloads the stored batch into FILE_NAME. It writes the header fields at fixed offsets,
    /// then walks file numbers 1 to MaxFileNumber and, within each, record numbers from 0 in chunks
    /// of at most MAX_REGISTERS_PER_REQUEST, appending each non-empty chunk after the header. It
    /// stops early after MaxNaNDataCount consecutive chunks made entirely of 0x77 bytes. Failures
    /// are logged and rethrown, and the file and progress window are closed in every case.
    /// </summary>
    public void GetBatchUsingFtp()
    {
        ChartRecorderFile logBatchFile = new ChartRecorderFile(this.ChartRecorderMain.FILE_NAME, "rw");       
        Encoding enc = Encoding.GetEncoding("ISO-8859-1");
        progressBar downloadPB = null;

        try
        {
            downloadPB = new progressBar("Download"); //Another object
            downloadPB.StartPosition = FormStartPosition.CenterScreen;
            downloadPB.Show(DorveRix);
            downloadPB.progressLabel.Text = "     Download in progress...Please wait...     ";
            downloadPB.Refresh();

            //Write File Header
            AuditTrail.IxveLixLog.WriteMsg("Writing file headers Start Time :" + DateTime.Now.ToString("HH:mm:ss"));
            // Sizing the file to the header first makes records start at FILE_HEADER_SIZE. Each
            // header write below also rehashes the file through ChartRecorderFile.writeMD5.
            logBatchFile.setLength(Constants.FILE_HEADER_SIZE);        //setLength
            
            logBatchFile.seek(Constants.INTERVAL_OFFSET);                           //Seek(16)
            logBatchFile.seek(Constants.INTERVAL_OFFSET);                           //Seek(16)
            logBatchFile.writeShort((short)config.getInterval());         //writeShort
            logBatchFile.seek(Constants.ALARM_TEMP_HIGH_OFFSET);                           //Seek(18)
            // The alarm values come from objChartRecorderDevice's channel config, not this
            // instance's field, and are written as byte-reversed doubles.
            logBatchFile.writeDouble(objChartRecorderDevice.GetChannelConfig().GetAlarmHigh());      //writeDouble
            logBatchFile.seek(Constants.ALARM_TEMP_LOW_OFFSET);                           //Seek(26)
            logBatchFile.writeDouble(objChartRecorderDevice.GetChannelConfig().GetAlarmLow());       //writeDouble
            logBatchFile.seek(Constants.ALARM_DELAY);                           //Seek(34)
            logBatchFile.writeShort((short)objChartRecorderDevice.GetChannelConfig().GetAlarmDealy());    //writeShort
            logBatchFile.seek(Constants.PRODUCT_CODE_OFFSET);                           //Seek(36)
            String productId = this.getProductCode();
            // ISO-8859-1 maps each character to one byte, so the byte length equals the character
            // count.
            byte[] outProductCodeBytes = enc.GetBytes(productId);
            logBatchFile.write(outProductCodeBytes);                    //writebytes
            logBatchFile.seek(Constants.PRODUCT_CODE_OFFSET);                           //Seek(36)
            logBatchFile.seek(Constants.SERIAL_NUMBER_OFFSET);                           //Seek(47)
            String serialNum = this.getSerialNumber();
            byte[] serialNumBytes = enc.GetBytes(serialNum);
            logBatchFile.write(serialNumBytes);                //writebytes
            logBatchFile.seek(Constants.VERSION_NUMBER_OFFSET);                           //Seek(55)
            String version = this.getVersion();
            byte[] versionBytes = enc.GetBytes(version);
            logBatchFile.write(versionBytes);                   //writebytes
            logBatchFile.seek(Constants.FILE_HEADER_SIZE);                          //Seek(61)

            //Get file records from modbus
            ushort current_file = 1;
            ushort usLastRemainingByteCount = 0;
            ushort usFirstRemainingByteCount = 0;
            int iNaNDataCount = 0;

                AuditTrail.IxveLixLog.WriteMsg("DownloadData.log", "File download start------------ " + DateTime.Now.ToString());

                while (current_file <= Constants.MaxFileNumber)
                {
                    AuditTrail.IxveLixLog.WriteMsg("@GetBatchUsingFtp = FileNumber START : *********** " + current_file + " ***************");
                    ushort current_record = 0;
                    while (current_record < Constants.MaxRecordNumber)
                    {
                        AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile = RecordNumber : " + current_record);
                        // There are three cases. A chunk that would run past MaxRecordNumber reads
                        // only the remainder and remembers its size. The first chunk of a later
                        // file after such a tail reads the complement so requests realign.
                        // Otherwise a full chunk is read. With a limit of 100 per request and 250
                        // records, the read at 200 takes 50, so the next file starts with a read
                        // of 50 and then full reads from 50.
                        if (current_record + Constants.MAX_REGISTERS_PER_REQUEST > Constants.MaxRecordNumber)
                        {
                            usLastRemainingByteCount = (ushort)(Constants.MaxRecordNumber - current_record);
                            AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile = usLastRemainingByteCount : " + usLastRemainingByteCount);
                            byte[] b = modbus.GetInstance().readFileRecord(current_file, current_record, usLastRemainingByteCount);
                            byte[] buffer = new byte[usLastRemainingByteCount * Constants.DATA_LENGTH_IN_BYTES];
                            // The first three bytes of each file-record reply are skipped; the
                            // rest holds DATA_LENGTH_IN_BYTES bytes per record.
                            Array.Copy(b, 3, buffer, 0, usLastRemainingByteCount * Constants.DATA_LENGTH_IN_BYTES);

                            string strByteArr = ByteUtility.ByteArrayToString(buffer);
                            AuditTrail.IxveLixLog.WriteMsg("DownloadData.log", strByteArr);

                            // A chunk of only 0x77 bytes counts as empty: it is not written, the
                            // empty counter grows, and the record number still advances. Any
                            // written chunk resets the counter.
                            if (buffer.All(i => i.Equals(0x77)))
                            {
                                iNaNDataCount++;
                                AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE if = NaNDataCount : " + iNaNDataCount);
                                // This break leaves only the record loop; the check after that
                                // loop ends the file loop too.
                                if (iNaNDataCount >= Constants.MaxNaNDataCount) { break; }
                                else { current_record = (ushort)(current_record + Constants.RecordNumberRegisterIncr); continue; }
                            }
                            else
                            {
                                logBatchFile.write(buffer);
                                iNaNDataCount = 0;
                                AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE else = NaNDataCount : " + iNaNDataCount);
                            }
                            current_record = (ushort)(current_record + Constants.RecordNumberRegisterIncr);
                        }
                        else
                            if (usLastRemainingByteCount > 0 && current_file > 1)
                            {
                                // This is the complement of the previous file's tail, for example
                                // 100 - 50 = 50. Both counts reset after this read, so the branch
                                // fires once per tail.
                                usFirstRemainingByteCount = (ushort)(Constants.MAX_REGISTERS_PER_REQUEST - usLastRemainingByteCount);
                                AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile = usFirstRemainingByteCount : " + usFirstRemainingByteCount);
                                byte[] b = modbus.GetInstance().readFileRecord(current_file, current_record, usFirstRemainingByteCount);
                                byte[] buffer = new byte[usFirstRemainingByteCount * Constants.DATA_LENGTH_IN_BYTES];
                                Array.Copy(b, 3, buffer, 0, usFirstRemainingByteCount * Constants.DATA_LENGTH_IN_BYTES);

                                string strByteArr = ByteUtility.ByteArrayToString(buffer);
                                AuditTrail.IxveLixLog.WriteMsg("DownloadData.log", strByteArr);

                                if (buffer.All(i => i.Equals(0x77)))
                                {
                                    iNaNDataCount++;
                                    AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE if = NaNDataCount : " + iNaNDataCount);
                                    if (iNaNDataCount >= Constants.MaxNaNDataCount) { break; }
                                    else { current_record = (ushort)(current_record + usFirstRemainingByteCount); continue; }
                                }
                                else
                                {
                                    logBatchFile.write(buffer);
                                    iNaNDataCount = 0;
                                    AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE else = NaNDataCount : " + iNaNDataCount);
                                }
                                current_record = (ushort)(current_record + usFirstRemainingByteCount);
                                usFirstRemainingByteCount = 0;
                                usLastRemainingByteCount = 0;
                            }
                            else
                            {
                                byte[] b = modbus.GetInstance().readFileRecord(current_file, current_record, Constants.MAX_REGISTERS_PER_REQUEST);
                                byte[] buffer = new byte[Constants.MAX_REGISTERS_PER_REQUEST * Constants.DATA_LENGTH_IN_BYTES];
                                Array.Copy(b, 3, buffer, 0, Constants.MAX_REGISTERS_PER_REQUEST * Constants.DATA_LENGTH_IN_BYTES);

                                string strByteArr = ByteUtility.ByteArrayToString(buffer);
                                AuditTrail.IxveLixLog.WriteMsg("DownloadData.log", strByteArr);

                                if (buffer.All(i => i.Equals(0x77)))
                                {
                                    iNaNDataCount++;
                                    AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE if = NaNDataCount : " + iNaNDataCount);
                                    if (iNaNDataCount >= Constants.MaxNaNDataCount) { break; }
                                    else { current_record = (ushort)(current_record + Constants.RecordNumberRegisterIncr); continue; }
                                }
                                else
                                {
                                    logBatchFile.write(buffer);
                                    iNaNDataCount = 0;
                                    AuditTrail.IxveLixLog.WriteMsg("@WriteByteArrToFile INSIDE else = NaNDataCount : " + iNaNDataCount);
                                }
                                current_record = (ushort)(current_record + Constants.RecordNumberRegisterIncr);
                            }
                        //***************************************************************************

                        downloadPB.downloadProgressBar.Position = (int)(((current_file * 100) / Constants.MaxFileNumber));
                        // Progress counts whole files only, so the bar doesn't move within one
                        // file; file 3 of 10 shows 30 %.
                        downloadPB.downloadProgressBar.Text = (((current_file * 100) / Constants.MaxFileNumber)).ToString() + " %";
                        downloadPB.Refresh();

                        //***************************************************************************

                    }
                    AuditTrail.IxveLixLog.WriteMsg("@GetBatchUsingFtp = FileNumber END : *********** " + current_file + " ***************");
                    // Ends the whole download once the empty-chunk limit was reached inside this
                    // file.
                    if (iNaNDataCount >= Constants.MaxNaNDataCount){ break;}
                    current_file++;
                }
        }
        catch (Exception ex)
        {
            AuditTrail.IxveLixLog.WriteMsg("@GetBatchUsingFtp = ERROR in GetBatchUsingFtp()");
            throw;
        }
        finally
        {
            logBatchFile.close();
            downloadPB.Close();
        }

    }
    #endregion GetBatchUsingFtp

    #region other functions
    /// <summary>
    /// The product code is read live from the modbus device-id structure on each call, while
    /// getSerialNumber returns the value cached by the constructor.
    /// </summary>
    public string getProductCode() {
        return modbus.GetInstance().structDeciceId_1.ProductCode;
    }

    public string getVersion() {
        return modbus.GetInstance().structDeciceId_1.Version;
    }
    
    public string getSerialNumber() {
        return serialNumber;
    }
    
    public BatchConfiguration getBatchConfiguration(){
        return config;
    }

    public long getLastReadingTime() {
        return lastReadingTime;
    }

    public bool isFirstUse(){
        return firstUse;
    }

    /// <summary>
    /// Accepts product codes starting with G or D; an empty code makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    bool validProductCode() {
        if (productCode.Substring(0, 1) == "G" || productCode.Substring(0, 1) == "D") return true;
        return false;
    }
    #endregion

    #region other getters and setters
    public ChannelConfig GetChannelConfig()
    {
        return objChannelConfig;
    }
    public void SetChannelConfig(ChannelConfig _objChannelConfig)
    {
        objChannelConfig = _objChannelConfig;
    }
    #endregion
}

/// <summary>
/// Binary file whose first MD5_SIZE bytes hold an MD5 of everything from HEADER_OFFSET to the end.
/// Every write method rehashes the file after writing, and checkMD5 compares the stored and
/// computed digests.
/// </summary>
public class ChartRecorderFile{
    /* for csr header */
    BinaryWriter ixvelixFile = null;
    BinaryReader br = null;
    FileStream fs = null;
    Stream s = new MemoryStream();

    /// <summary>
    /// Mode "r" opens an existing file read-only; any other mode opens or creates it for reading
    /// and writing. Both modes lock the file with FileShare.None. In "r" mode File.Open fails on a
    /// missing file, so the new-file branch only runs in write mode.
    /// </summary>
    public ChartRecorderFile(String fileName, String mode) {
        bool isExist = File.Exists(fileName);
        if (mode == "r") {
            fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
            br = new BinaryReader(fs);
        } else {
            fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            ixvelixFile = new BinaryWriter(fs);
            br = new BinaryReader(fs);
        }

        if (!isExist) {
            // A new file gets a digest of the bytes of "MD5" written at offset 0, and the same
            // digest again at the end, after the MD5_SIZE-byte length set here.
            fs.SetLength(Constants.MD5_SIZE);
            byte[] StreamArray = new byte[Constants.MD5_SIZE];
            MD5 md5 = null;
            try{
            md5 = new MD5CryptoServiceProvider();
            }
            catch(Exception exc){
                MessageBox.Show(exc.StackTrace);
            }

            StreamArray = md5.ComputeHash(System.Text.Encoding.Default.GetBytes("MD5"));
            ixvelixFile.Seek(0, SeekOrigin.Begin);
            ixvelixFile.Write(StreamArray);
            ixvelixFile.Seek((int)fs.Length, SeekOrigin.Begin);
            ixvelixFile.Write(StreamArray);

        }
    }

    public void close()
    {
        // Closing the BinaryWriter also closes the FileStream it wraps.
        ixvelixFile.Close();
    }

    public void seek(long pos) {
        // Positions beyond int.MaxValue don't fit the int cast.
        ixvelixFile.Seek((int)pos, SeekOrigin.Begin);
    }

    public void setLength(long newLength) {
        fs.SetLength(newLength);
    }

    /// <summary>
    /// BinaryWriter writes the int as four little-endian bytes, without the reversal that
    /// writeShort and the other typed writers apply.
    /// </summary>
    public void write(int b) {
        ixvelixFile.Write(b);
        this.writeMD5();
    }

    public void write(byte[] b) {
        ixvelixFile.Write(b);
        this.writeMD5();
    }

    /// <summary>
    /// The bytes are reversed so the value is stored high byte first on a little-endian host; 300
    /// is written as 01 2C.
    /// </summary>
    public void writeShort(short v) {
        byte[] myByteArray = new byte[2];
        myByteArray = BitConverter.GetBytes(v);
        Array.Reverse(myByteArray);

        ixvelixFile.Write(myByteArray);
        this.writeMD5();
    }

    public void writeChar(char v) {
        byte[] myByteArray = new byte[2];
        myByteArray = BitConverter.GetBytes(v);
        Array.Reverse(myByteArray);

        ixvelixFile.Write(myByteArray);
        this.writeMD5();
    }

    public void writeLong(long v) {
        byte[] myByteArray = new byte[8];
        myByteArray = BitConverter.GetBytes(v);
        Array.Reverse(myByteArray);

        ixvelixFile.Write(myByteArray);
        this.writeMD5();
    }

    public void writeDouble(double v) {
        byte[] myByteArray = new byte[8];
        myByteArray = BitConverter.GetBytes(v);
        Array.Reverse(myByteArray);

        ixvelixFile.Write(myByteArray);
        this.writeMD5();
    }
    
    /// <summary>
    /// Returns false for a file shorter than HEADER_OFFSET. Otherwise it reads the stored digest at
    /// 0, hashes the bytes from HEADER_OFFSET to the end and compares them. On that path the
    /// FileStream is closed before returning either way, so the object can't read afterwards.
    /// </summary>
    public Boolean checkMD5() {
        long seek_length;
        long temp_seek;
        seek_length = fs.Length;
        temp_seek = fs.Position;

        if (seek_length < Constants.HEADER_OFFSET) {
            return false;
        }

        byte[] data = new byte[seek_length - Constants.HEADER_OFFSET];
        byte[] md5 = new byte[Constants.MD5_SIZE];
        byte[] md5Computed = new byte[Constants.MD5_SIZE];

        MD5 md5Hasher = null;
        try {
            md5Hasher = new MD5CryptoServiceProvider();
        } catch (Exception exc) {
            MessageBox.Show(exc.StackTrace);
        }
        fs.Seek(0, SeekOrigin.Begin);
        br.Read(md5, 0, md5.Length);
        fs.Seek(Constants.HEADER_OFFSET, SeekOrigin.Begin);
        br.Read(data, 0, data.Length);
        md5Computed = md5Hasher.ComputeHash(data);
        for(int i=0; i < md5Computed.Length && i < md5.Length; i++)
        {
            if (md5Computed[i] != md5[i])
            {
                fs.Close();
                return false;
            }
            
        }

        fs.Close();
        return true;
    }

    /// <summary>
    /// Hashes everything from HEADER_OFFSET to the end, writes the digest at offset 0 and restores
    /// the previous position, so the caller's next write continues where it left off. The whole
    /// body is reread on every write, so the cost grows with file size. The file must already be at
    /// least HEADER_OFFSET long.
    /// </summary>
    public void writeMD5() {
        long ts_len;
        long temp_seek;
        ts_len = fs.Length;
        temp_seek = fs.Position;

        byte[] data = new byte[ts_len - Constants.HEADER_OFFSET];
        byte[] md5 = new byte[Constants.MD5_SIZE];
        MD5 md5Hasher = null;
        try {
            md5Hasher = new MD5CryptoServiceProvider();
        } catch (Exception exc) {
            MessageBox.Show(exc.StackTrace);
        }
        fs.Seek(Constants.HEADER_OFFSET, SeekOrigin.Begin);
        br.Read(data, 0, data.Length);

        md5 = md5Hasher.ComputeHash(data);
        this.seek(0);
        ixvelixFile.Write(md5);
        this.seek(temp_seek);
    }
}
}
