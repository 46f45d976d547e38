/*
 * Holds the Modbus function and exception codes, two ranges of user-defined function codes, and
 * two process-wide settings. The settings are the big-endian flag and the registers-per-file
 * count, and the first GetInstance call loads both from a configuration dictionary.
 */
using System;
using System.Collections.Generic;

namespace com.dalrodor.modbus {
    public class ModbusConstants
    {
        private static ModbusConstants objModbusConstants;

        public const byte bUserDefinedFunctionStartFrom_0 = 65;
        public const byte bUserDefinedFunctionEndTo_0 = 72;
        
        public const byte bUserDefinedFunctionStartFrom_1 = 100;
        public const byte bUserDefinedFunctionEndTo_1 = 110;

        // Start : DalrodorNo : 2012170001
        public static bool bBigEndian = true;
        /// <summary>
        /// Used as it stands until GetInstance loads a value from the dictionary.
        /// </summary>
        public static ushort usNoOfRegisterPerFile = 10000;
        // End : DalrodorNo : 2012170001
        // Start :DalrodorNo : 2012170001
        public enum ExceptionCode : byte
        {
            /// <summary>
            /// 0x01 to 0x0B follow the standard Modbus exception codes; 0x51 to 0x57 lie outside
            /// that standard set.
            /// </summary>
            IllegalFunctionCode = 0x01,
            IllegalDataAddress = 0x02,
            IllegalDataValue = 0x03,
            SlaveDeviceFailure = 0x04,
            Acknowledge = 0x05,
            SlaveDeviceBusy = 0x06,
            MemoryParityError = 0x08,
            GetwayPathUnavailable = 0x0A,
            GetwayTargetDeviceFailedToResponse = 0x0B,
            ColonNotPresent = 0x51,
            LRCError = 0x52,
            CRCError = 0x53,
            TransactionIndentifierError = 0x54,
            WrongFunctionCode = 0x55,
            PDULengthInvalid = 0x56,
            SerialNumberError = 0x57
        }

        /// <summary>
        /// Standard Modbus function code numbers, used as the function byte of each request built
        /// by NonModbusDevice.
        /// </summary>
        public enum FunctionCode : byte
        {
            ReadMultipleRegister = 0x03,
            ReadInputRegisters = 0x04,
            WriteSingleRegister = 0x06,
            WriteMultipleRegister = 0x10,
            ReadEncapsulatedInterfaceTransport = 0x2B,
            ReadFileRecord = 0x14
        }

        public enum ModbusByteOrder
        {
            BigEndian = 0,
            LittleEndian = 1,
            ModbusBigEndian = 2,
            ModbusLittleEndian = 3
        }
        // End :DalrodorNo : 2012170001

        // Start : DalrodorNo : 2012170001
        public static ModbusConstants GetInstance (Dictionary<String, Object> objDictionary)
        {
            // Only the first call reads the dictionary; later calls return the same instance and
            // ignore their argument.
            if (objModbusConstants == null)
            {
				objModbusConstants = new ModbusConstants ();
				// The instance is stored before loading, so if LoadVariables throws, later calls
				// return it without trying to load again.
				LoadVariables (objDictionary);
			}
            return objModbusConstants;
        }

        /// <summary>
        /// Both keys must be present, or the dictionary indexer throws KeyNotFoundException. Values
        /// go through Convert, so strings such as "true" or "500" also work, and a count above
        /// 65535 throws OverflowException.
        /// </summary>
        private static void LoadVariables (Dictionary<String, Object> objDictionary) {
            bBigEndian = Convert.ToBoolean(objDictionary["IsBigEndian"]);
            usNoOfRegisterPerFile = Convert.ToUInt16(objDictionary["NoOfRegisterPerFile"]);
        }
        // End : DalrodorNo : 2012170001
    }
}
