/*
 * Wraps a Modbus client library for a single device. The constructors set up a USB or TCP/IP
 * connection description and a ModbusDevice, and store the instance in a static field that
 * GetInstance returns. The public methods issue register writes, holding-register reads,
 * file-record reads and device-identification reads. Each one waits on its FutureResponse and
 * returns data (or true) only when the request completed in the SUCCESSFULL state with the
 * expected response type; otherwise it writes to a trace file and returns null or false. wakeupLM
 * sends both identification reads through one parser into structDeciceId_1, and closeCommPort
 * releases the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.dalrodor.modbus;
using com.dalrodor.comm;

using com.dalrodor.util;
using System.IO;
using com.dalrodor.modbus.util;
using GeneralUtility = com.dalrodor.modbus.GeneralUtility;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;


namespace DorveRix
{
    /// <summary>
    /// Every request goes through the modbusDevice built by a constructor, so an instance is usable
    /// only once one of the two constructors has run.
    /// </summary>
    public class modbus
    {

        #region Variables

        /// <summary>
        /// Transport service obtained from the library's GetInstance factory; closeCommPort flushes
        /// it.
        /// </summary>
        ModbusTransportService objModbusTransportService = null;
        /// <summary>
        /// Connection settings for either USB or TCP/IP; closeCommPort releases it.
        /// </summary>
        ConnectionInfo connectionInfo = null;
        /// <summary>
        /// Device handle used by every read and write method; it is bound to connectionInfo and to
        /// a byte device address.
        /// </summary>
        ModbusDevice modbusDevice = null;

        /// <summary>
        /// Set to this by both constructors, so GetInstance returns the most recently constructed
        /// object, or null before any has been built.
        /// </summary>
        private static modbus objModbus;

        /// <summary>
        /// Public copy of the parsed identification, refreshed at the end of each
        /// getDeviceidentification call; because the type is a struct, it is a snapshot, not a live
        /// view of objDeviceInfo.
        /// </summary>
        public deviceIdentification_1 structDeciceId_1;

        /// <summary>
        /// Parse target that accumulates fields across the basic and extended identification
        /// replies; wakeupLM resets it before the first reply.
        /// </summary>
        private deviceIdentification_1 objDeviceInfo;

        #endregion

        /// <summary>
        /// Does not create an instance; it only hands back whichever object last ran a constructor.
        /// </summary>
        public static modbus GetInstance()
        {
            return objModbus;

        }

        /// <summary>
        /// Header bytes are stored as decimal strings of the raw byte values, string objects as
        /// ASCII text, and numeric objects as ints.
        /// </summary>
        public struct deviceIdentification_1
        {
            public string DeviceAddress;
            public string FunctionCode;
            public string MEIType;
            public string ReadDevIdCode;
            public string ConformityLevel;
            public string MoreFollows;
            public string NextObjectId;
            public int NoOfObjects;
            public string CompanyName;
            public string ProductCode;
            public string Version;
            public string SerialNumber;
            public int MaxChannel;
            public int MemorySize;
            public int BatteryVoltage;

        }

        /// <summary>
        /// Decodes the ASCII string objects in identification replies.
        /// </summary>
        ASCIIEncoding ascii = new ASCIIEncoding();

        private string IPAddress = "";
        private int PortNumber = 0;
        private int DeviceAddr = 0;
        /// <summary>
        /// These delay values are passed by value to the transport service in the constructors, so
        /// changing them afterwards does not affect an instance that has already been built.
        /// </summary>
        public int charDelay = 10;
        public int lineDelay = 10;

        /// <summary>
        /// Retry count and read/write timeouts in these fields are passed to
        /// ConnectionInfo.GetInstance when the object is constructed.
        /// </summary>
        private int iRetry = 1;
        private int iReadTimeOut = 15000;
        private int iWriteTimeout = 15000;
        private bool bKeepAlive = true;

        private int iTotalRetry = 3;
        private bool isBigEndian = true;

        #region Constructor

        public modbus()
        {
            // Builds a USB transport and connection from fixed numeric settings, and a device
            // whose address is fixed in code rather than taken from an argument.
            objModbusTransportService = ModbusTransportService.GetInstance(enumCommunicationType.USB, this.charDelay, this.lineDelay);
            connectionInfo = ConnectionInfo.GetInstance(enumCommunicationType.USB, 1240, 63, iRetry, iReadTimeOut, iWriteTimeout, bKeepAlive);
            modbusDevice = new ModbusDevice(96, connectionInfo, "", 77);
            objModbus = this;
        }

        /// <summary>
        /// Device address must fit in a byte: Convert.ToByte throws OverflowException for values
        /// outside 0 to 255, which aborts construction.
        /// </summary>
        public modbus(string sIPAddress, int iPortNumber, int iDeviceAddr)
        {
            IPAddress = sIPAddress;
            PortNumber = iPortNumber;
            DeviceAddr = iDeviceAddr;

            // Library-wide settings (big-endian byte order and registers per file) are handed to
            // ModbusConstants.GetInstance before the transport, connection and device are created.
            Dictionary<string, object> dConfigData = new Dictionary<string, object>();
            dConfigData.Add("IsBigEndian", true);
            dConfigData.Add("NoOfRegisterPerFile", Constants.REGISTERS_PER_FILE);

            ModbusConstants.GetInstance(dConfigData);

            objModbusTransportService = ModbusTransportService.GetInstance(enumCommunicationType.TCPIP, this.charDelay, this.lineDelay);
            connectionInfo = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, IPAddress, PortNumber,
                                                        iRetry, iReadTimeOut, iWriteTimeout, bKeepAlive);
            // Unit address for every request sent through this device, taken from the constructor
            // argument.
            modbusDevice = new ModbusDevice(Convert.ToByte(DeviceAddr), connectionInfo, "", 77);
            objModbus = this;
        }

        #endregion

        /// <summary>
        /// Writes the two bytes 0x00, 0xFF as one register at address 66. Any exception is
        /// swallowed, so the caller sees only false; completion is checked separately with
        /// GetClearMemoryStatus.
        /// </summary>
        public bool StartClearMemory()
        {
            bool bReadSuccessStatus = false;
            try
            {
                ushort usRegisterAddress = 66;
                ushort usNumberofRegister = 1;
                byte[] data = new byte[2];
                data[0] = 0x00;
                data[1] = 0xFF;

                // The result comes straight from WriteMultipleRegisters: true only for a
                // successful write response.
                bReadSuccessStatus = WriteMultipleRegisters(usRegisterAddress, usNumberofRegister, data);

            }
            catch (Exception e)
            { }
            return bReadSuccessStatus;
        }

        /// <summary>
        /// Returns true only when register 66 reads back as two zero bytes. A failed read, which
        /// returns null, gives false, so a broken link looks the same as a clear still in progress.
        /// </summary>
        public bool GetClearMemoryStatus()
        {
            try
            {
                // The register goes back to 0 once the clear has finished.
                byte[] value = readHoldingRegisters(66, 1);
                if (value != null && value[0] == 0 && value[1] == 0)
                    return true;
            }
            catch (Exception e)
            { }
            return false;
        }

        /// <summary>
        /// Each object is checked for null before it is released, so the method can be called on an
        /// instance whose constructor failed part-way.
        /// </summary>
        public void closeCommPort()
        {
            if (connectionInfo != null)
                connectionInfo.ReleaseConnection();
            if (objModbusTransportService != null)
                objModbusTransportService.FlushInstance();
        }

        #region Public functions

        /// <summary>
        /// Returns true only when three conditions all hold: the future completed, its state is
        /// SUCCESSFULL, and the response is a WriteMultipleRegisterResponse. Every other outcome,
        /// including a thrown exception, is traced and returns false.
        /// </summary>
        public bool WriteMultipleRegisters(ushort usRegisterAddress, ushort usRegisterCount, byte[] byteArrRegisterValues)
        {
            AuditTrail.IxveLixLog.WriteMsg(">>>>> Preset Multiple Registers -> 16");

            string sResponse = "";
            try
            {
                // usRegisterCount is passed to the library separately from the byte array, so the
                // caller must keep them consistent: one register takes two bytes.
                FutureResponse objFutureResponse = modbusDevice.WriteMultipleRegister(usRegisterAddress, usRegisterCount, byteArrRegisterValues);
                Response objModbusResponse = objFutureResponse.GetModbusResponseWithoutTimeout();
                // When the future is not completed, nothing is traced and the method falls through
                // to return false.
                if (objFutureResponse.IsCompleted())
                {
                    if (objFutureResponse.GetState() == enumResponseState.SUCCESSFULL)
                    {
                        if (objModbusResponse.GetType() == typeof(WriteMultipleRegisterResponse))
                        {
                            byte[] byteResponse = objModbusResponse.GetData();
                            sResponse = ByteUtility.ByteArrayToString(byteResponse);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Response : " + sResponse);
                            return true;
                        }
                        else
                        {
                            // Any response that is not the expected type is cast to
                            // ExceptionResponse; if it is some other type, the cast throws
                            // InvalidCastException, which the outer catch traces.
                            ExceptionResponse exceptionResponse = (ExceptionResponse)objModbusResponse;
                            sResponse = ByteUtility.ByteArrayToString(objModbusResponse.GetData());
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : " + exceptionResponse.GetEnumExceptionCode().ToString() + " : " + sResponse);
                        }
                    }
                    else
                    {
                        // Reached for every state other than SUCCESSFULL, not only when the
                        // response is null.
                        GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : ModbusResponse Null");
                    }
                }

            }
            catch (Exception ex)
            {
                GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Exception : " + ex.ToString());
            }
            return false;

        }

        /// <summary>
        /// Sends a file-record read with reference type 0x06 and returns the library's response
        /// data unchanged. Unlike readHoldingRegisters, it does not strip a leading byte. Returns
        /// null on any failure.
        /// </summary>
        public byte[] readFileRecord(ushort usFileNumber, ushort usRecordNumber, ushort usRecordLength)
        {
            AuditTrail.IxveLixLog.WriteMsg(">>>>> Read File Record : FileNumber : " + usFileNumber.ToString() + ", RecordNumber : " + usRecordNumber.ToString() + ", RecordLength : " + usRecordLength.ToString() + " ");

            string sResponse = "";
            byte[] retByte = null;
            try
            {
                byte byteReferenceType = 0x06;
                FutureResponse objFutureResponse = modbusDevice.ReadFileRecord(byteReferenceType, usFileNumber, usRecordNumber, usRecordLength);
                Response objModbusResponse = objFutureResponse.GetModbusResponseWithoutTimeout();
                if (objFutureResponse.IsCompleted())
                {
                    if (objFutureResponse.GetState() == enumResponseState.SUCCESSFULL)
                    {
                        if (objModbusResponse.GetType() == typeof(ReadFileRecordResponse))
                        {
                            // Set only on this success path, so retByte stays null for exception
                            // responses, incomplete futures and thrown errors.
                            retByte = objModbusResponse.GetData();
                            sResponse = ByteUtility.ByteArrayToString(retByte);
                            AuditTrail.IxveLixLog.WriteMsg("Response : " + sResponse);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Response : " + sResponse);
                        }
                        else
                        {
                            ExceptionResponse exceptionResponse = (ExceptionResponse)objModbusResponse;
                            sResponse = ByteUtility.ByteArrayToString(objModbusResponse.GetData());
                            AuditTrail.IxveLixLog.WriteMsg("Response : " + sResponse);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : " + exceptionResponse.GetEnumExceptionCode().ToString() + " : " + sResponse);
                        }
                    }
                    else
                    {
                        GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : ModbusResponse Null");
                    }
                }

            }
            catch (Exception ex)
            {
                GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Exception : " + ex.ToString());
            }
            return retByte;
        }

        /// <summary>
        /// Returns the register bytes, or null on any failure. GetClearMemoryStatus depends on the
        /// reply for one register coming back as exactly two bytes.
        /// </summary>
        public byte[] readHoldingRegisters(ushort usRegisterAddress, ushort usRegisterCount)
        {
            AuditTrail.IxveLixLog.WriteMsg(">>>>> Read Holding Registers -> 3");

            string sResponse = "";
            byte[] retByte = null;
            try
            {
                FutureResponse objFutureResponse = modbusDevice.ReadMultipleRegister(usRegisterAddress, usRegisterCount);
                Response objModbusResponse = objFutureResponse.GetModbusResponseWithoutTimeout();
                if (objFutureResponse.IsCompleted())
                {
                    if (objFutureResponse.GetState() == enumResponseState.SUCCESSFULL)
                    {
                        if (objModbusResponse.GetType() == typeof(ReadMultipleRegisterResponse))
                        {
                            byte[] retbytes = objModbusResponse.GetData();
                            // The result is GetData without its first byte: a 3-byte payload
                            // becomes 2 bytes starting at offset 1. An empty payload would make
                            // the length -1, which throws; the catch then traces it and the method
                            // returns null.
                            retByte = new byte[retbytes.Length - 1];
                            System.Array.Copy(retbytes, 1, retByte, 0, retByte.Length);
                            sResponse = ByteUtility.ByteArrayToString(retByte);
                            AuditTrail.IxveLixLog.WriteMsg("Response : " + sResponse);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Response : " + sResponse);
                        }
                        else
                        {
                            ExceptionResponse exceptionResponse = (ExceptionResponse)objModbusResponse;
                            sResponse = ByteUtility.ByteArrayToString(objModbusResponse.GetData());
                            AuditTrail.IxveLixLog.WriteMsg("Response : " + sResponse);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : " + exceptionResponse.GetEnumExceptionCode().ToString() + " : " + sResponse);
                        }
                    }
                    else
                    {
                        GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : ModbusResponse Null");
                    }
                }

            }
            catch (Exception ex)
            {
                GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Exception : " + ex.ToString());
            }

            return retByte;
        }

        public void SetMEI(string modelNo, string version, string serialno, string size)
        {
        }

        /// <summary>
        /// Resets objDeviceInfo, then parses the basic reply followed by the extended reply into
        /// it, so the extended reply's header bytes overwrite the basic ones while each object
        /// fills only its own field. Returns true or throws; it never returns false.
        /// </summary>
        public bool wakeupLM()
        {
            byte[] retByte = null;
            try
            {
                objDeviceInfo = new deviceIdentification_1();
                // If the read fails and returns null, ascii.GetString(null) in the parser throws
                // ArgumentNullException, and the catch below turns it into an Exception.
                retByte = readDeviceIdentificationBasic();
                getDeviceidentification(retByte);
                retByte = readDeviceIdentificationExtended();
                getDeviceidentification(retByte);
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception type and stack trace
                // are not kept in the new Exception.
                throw new Exception(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Turns the text into its ASCII bytes and parses those bytes, so the string must hold the
        /// raw reply bytes and not hexadecimal digits.
        /// </summary>
        private void getDeviceidentification(string hexstr)
        {
            byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(hexstr);
            getDeviceidentification(byteArray);
        }

        /// <summary>
        /// Reads a six-byte header (MEI type, read code, conformity, more-follows, next id, object
        /// count), then NoOfObjects entries. Each entry is an id byte, a length byte and a value.
        /// Any read past the end throws InvalidDataException through EnsureAvailable.
        /// </summary>
        private void getDeviceidentification(byte[] byteArray)
        {
            int index = 0;
            // Also throws ArgumentNullException when byteArray is null, before any bounds check
            // runs.
            string strResponse = ascii.GetString(byteArray);

            EnsureAvailable(byteArray, index, 6);
            objDeviceInfo.MEIType = byteArray[index++].ToString();
            objDeviceInfo.ReadDevIdCode = byteArray[index++].ToString();
            objDeviceInfo.ConformityLevel = byteArray[index++].ToString();
            objDeviceInfo.MoreFollows = byteArray[index++].ToString();
            objDeviceInfo.NextObjectId = byteArray[index++].ToString();
            // The object count is taken from the reply itself, so the loop trusts the device for
            // how many entries follow.
            objDeviceInfo.NoOfObjects = Convert.ToInt32(byteArray[index++]);



            for (int i = 0; i < objDeviceInfo.NoOfObjects; i++)
            {
                EnsureAvailable(byteArray, index, 1);
                int ObjectId = Convert.ToInt32(byteArray[index++]);
                int ObjectLength;
                switch (ObjectId)
                {
                    case 0:
                        EnsureAvailable(byteArray, index, 1);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        EnsureAvailable(byteArray, index, ObjectLength);
                        // Decodes ObjectLength bytes as ASCII from the value start. The index++
                        // here plus the ObjectLength - 1 on the next line moves the index exactly
                        // ObjectLength bytes: with length 5 at index 8, the text is bytes 8 to 12
                        // and the index ends at 13.
                        objDeviceInfo.CompanyName = ascii.GetString(byteArray, index++, ObjectLength);
                        index = index + (ObjectLength - 1);
                        break;
                    case 1:
                        EnsureAvailable(byteArray, index, 1);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        EnsureAvailable(byteArray, index, ObjectLength);
                        objDeviceInfo.ProductCode = ascii.GetString(byteArray, index++, ObjectLength);
                        index = index + (ObjectLength - 1);
                        break;
                    case 2:
                        EnsureAvailable(byteArray, index, 1);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        EnsureAvailable(byteArray, index, ObjectLength);
                        objDeviceInfo.Version = ascii.GetString(byteArray, index++, ObjectLength);
                        index = index + (ObjectLength - 1);
                        break;
                    case 128:
                        EnsureAvailable(byteArray, index, 1);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        EnsureAvailable(byteArray, index, ObjectLength);
                        objDeviceInfo.SerialNumber = ascii.GetString(byteArray, index++, ObjectLength);
                        index = index + (ObjectLength - 1);
                        break;
                    case 129:
                        // Checks only the length byte and one value byte. The first value byte
                        // becomes MaxChannel, and the remaining ObjectLength - 1 bytes are skipped
                        // without being read.
                        EnsureAvailable(byteArray, index, 2);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        objDeviceInfo.MaxChannel = Convert.ToInt32(byteArray[index++]);
                        index = index + (ObjectLength - 1);
                        break;
                    case 130:
                        EnsureAvailable(byteArray, index, 1);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);

                        // Accepts a value of at most two bytes, which are copied into memory in
                        // wire order.
                        byte[] memory = new byte[2];
                        if (ObjectLength > memory.Length)
                            throw new InvalidDataException("Device identification memory size object has an unexpected length.");
                        EnsureAvailable(byteArray, index, ObjectLength);
                        for (int j = 0; j < ObjectLength; j++)
                            memory[j] = byteArray[index++];

                        // Reversing the bytes and placing them in the low bytes of a zeroed 4-byte
                        // array turns a most-significant-first value into an int on a
                        // little-endian machine. For example, 0x01 0x02 becomes {0x02, 0x01, 0,
                        // 0}, which gives 258; a one-byte 0x05 gives 5.
                        Array.Reverse(memory, 0, ObjectLength);
                        byte[] dataBytes = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
                        for (int k = 0; k < ObjectLength; k++)
                            dataBytes[k] = memory[k];
                        objDeviceInfo.MemorySize = BitConverter.ToInt32(dataBytes, 0);
                        // The copy loop has already moved index past the value.
                        break;
                    case 131:
                        EnsureAvailable(byteArray, index, 2);
                        ObjectLength = Convert.ToInt32(byteArray[index++]);
                        objDeviceInfo.BatteryVoltage = Convert.ToInt32(byteArray[index++]);
                        index = index + (ObjectLength - 1);
                        break;
                    // An unrecognised id advances the index past its id byte only.
                    default:
                        break;
                }


            }
            // Copied after every entry has parsed, so a reply that throws part-way leaves this
            // public field at its previous value.
            structDeciceId_1 = objDeviceInfo;

        }

        /// <summary>
        /// Throws when fewer than count bytes remain from index. With a 10-byte array, index 8 and
        /// count 3 gives 11 &gt; 10, so it throws; index 8 and count 2 passes.
        /// </summary>
        private static void EnsureAvailable(byte[] data, int index, int count)
        {
            if (index < 0 || count < 0 || index + count > data.Length)
                throw new InvalidDataException("Device identification response is truncated or malformed.");
        }

        /// <summary>
        /// The request string is only written to the log; the bytes actually sent come from the
        /// three arguments passed below. Any exception is swallowed and null is returned.
        /// </summary>
        public byte[] readDeviceIdentificationBasic()
        {
            string sRequest = "602B0E0100";
            AuditTrail.IxveLixLog.WriteMsg("Request : " + sRequest);
            byte[] retByte = null;
            try
            {
                byte byteMeiType = 0x0E;
                byte byteReadDeviceIdCode = 0x01;
                byte byteObjectId = 0x00;
                retByte = ReadEncapsulatedInterfaceTransport(byteMeiType, byteReadDeviceIdCode, byteObjectId);

            }
            catch (Exception e)
            { }
            return retByte;
        }

        /// <summary>
        /// Same pattern as the basic read, but with read code 0x03 and starting object 0x80. Its
        /// data is the second reply that wakeupLM parses.
        /// </summary>
        public byte[] readDeviceIdentificationExtended()
        {
            string sRequest = "602B0E0380";
            AuditTrail.IxveLixLog.WriteMsg("Request : " + sRequest);

            byte[] retByte = null;
            try
            {
                byte byteMeiType = 0x0E;
                byte byteReadDeviceIdCode = 0x03;
                byte byteObjectId = 0x80;
                retByte = ReadEncapsulatedInterfaceTransport(byteMeiType, byteReadDeviceIdCode, byteObjectId);

            }
            catch (Exception e)
            { }
            return retByte;
        }

        /// <summary>
        /// Shared by both identification reads. It returns the library's response data unchanged,
        /// which getDeviceidentification parses from offset 0 as the MEI type byte. Returns null
        /// when the future is incomplete, the state is not SUCCESSFULL, the response is of another
        /// type, or an exception occurs.
        /// </summary>
        private byte[] ReadEncapsulatedInterfaceTransport(byte byteMeiType, byte byteReadDeviceIdCode, byte byteObjectId)
        {
            string sResponse = "";
            byte[] retByte = null;
            try
            {
                FutureResponse objFutureResponse = modbusDevice.ReadEncapsulatedInterfaceTransport(byteMeiType, byteReadDeviceIdCode, byteObjectId);
                Response objModbusResponse = objFutureResponse.GetModbusResponseWithoutTimeout();
                if (objFutureResponse.IsCompleted())
                {
                    if (objFutureResponse.GetState() == enumResponseState.SUCCESSFULL)
                    {
                        if (objModbusResponse.GetType() == typeof(ReadEncapsulatedInterfaceTransportResponse))
                        {
                            // Not trimmed the way readHoldingRegisters trims its data, so the
                            // parser's header layout has to match exactly what GetData returns
                            // here.
                            retByte = objModbusResponse.GetData();
                            sResponse = ByteUtility.ByteArrayToString(retByte);
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Response : " + sResponse);
                        }
                        else
                        {
                            ExceptionResponse exceptionResponse = (ExceptionResponse)objModbusResponse;
                            sResponse = ByteUtility.ByteArrayToString(objModbusResponse.GetData());
                            GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : " + exceptionResponse.GetEnumExceptionCode().ToString() + " : " + sResponse);
                        }
                    }
                    else
                    {
                        GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "exception : ModbusResponse Null");
                    }
                }

            }
            catch (Exception ex)
            {
                GeneralUtility.TraceService("CommTest_ModbusRequestResponse.txt", "Exception : " + ex.ToString());
            }

            return retByte;
        }
        #endregion




    }
}
