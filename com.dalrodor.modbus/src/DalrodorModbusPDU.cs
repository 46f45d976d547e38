using System;

using com.dalrodor.util;
using com.dalrodor.comm;

namespace com.dalrodor.modbus {
    /// <summary>
    /// Request PDU before framing: device address, function code and data. Each sender turns it
    /// into the bytes for its link.
    /// </summary>
    public class DalrodorModbusPDU {
		private byte byteDeviceAddress;
		private byte byteFunctionCode;
		private byte[] byteArrData;
		private String strSerialNumber;
		private int iIdentifier;

		internal DalrodorModbusPDU () {
		}

		internal void Create () {
		}

		// function to set the value of class variable - byteDeviceAddress
		// input parameter - device address
		// return type - void
		internal void SetDeviceAddress (byte byteDeviceAddress) { this.byteDeviceAddress = byteDeviceAddress; }

		// function to return the value of class variable - byteDeviceAddress
		// input parameter - 
		// return type - device address
		internal byte GetDeviceAddress () { return byteDeviceAddress; }
        
		// function to set the value of class variable - byteFunctionCode
		// input parameter - function code
		// return type - void
		internal void SetFunctionCode (byte byteFunctionCode) { this.byteFunctionCode = byteFunctionCode; }
        
		// function to return the value of class variable - byteFunctionCode
		// input parameter - 
		// return type - function code
		internal byte GetFunctionCode () { return byteFunctionCode; }
        
		// function to set the value of class variable - byteArrData
		// input parameter - data byte array
		// return type - void
		internal void SetData (byte[] byteArrData) { this.byteArrData = byteArrData; }
        
		// function to return the value of class variable - byteArrData
		// input parameter - 
		// return type - data byte array
		internal byte[] GetData () { return byteArrData; }

		// function to set the value of class variable - strSerialNumber
		// input parameter - serial number
		// return type - void
		internal void SetSerialNumber (String strSerialNumber) { this.strSerialNumber = strSerialNumber; }

		// function to return the value of class variable - strSerialNumber
		// input parameter - 
		// return type - serial number
		internal String GetSerialNumber () { return strSerialNumber; }
        
		// function to set the value of class variable - iIdentifier
		// input parameter - identifier
		// return type - void
		internal void SetIdentifier (int iIdentifier) { this.iIdentifier = iIdentifier; }
        
		// function to return the value of class variable - iIdentifier
		// input parameter - 
		// return type - identifier
		internal int GetIdentifier () { return iIdentifier; }

		// function to return the modbus PDU send to slave
		// input parameter - 
		// return type - byte[] 
		public byte[] GetRequestFrame () {
            byte[] byteArrDeviceAddress = new byte[1] { byteDeviceAddress };
            byte[] byteArrFunctionCode = new byte[1] { byteFunctionCode };

			byte[] byteArrRequestFrame = null;
			// Start :DalrodorNo : 2012170004
			byteArrRequestFrame = ByteUtility.Combine(byteArrDeviceAddress, byteArrFunctionCode, byteArrData);
			// End :DalrodorNo : 2012170004
            return byteArrRequestFrame;
		}

    }
}
