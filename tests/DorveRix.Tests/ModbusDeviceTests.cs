using com.dalrodor.comm;
using com.dalrodor.modbus;
using Xunit;

namespace DorveRix.Tests
{
    public class ModbusDeviceTests
    {
        private static ModbusDevice Device(ModbusPeer peer)
        {
            ModbusPeer.UseSender(enumCommunicationType.TCPIP);
            ConnectionInfo connection = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", peer.Port, 3, 3000, 3000, true);
            return new ModbusDevice(1, connection);
        }

        [Fact]
        public void ReadsHoldingRegistersOverTcp()
        {
            byte[] request = null;
            using (ModbusPeer peer = new ModbusPeer(pdu => { request = pdu; return new byte[] { 3, 4, 0x12, 0x34, 0x01, 0x02 }; }))
            {
                Response response = Device(peer).ReadMultipleRegister(176, 2).GetModbusResponseWithTimeout(5000);

                Assert.Equal(new byte[] { 3, 0, 176, 0, 2 }, request);
                ReadMultipleRegisterResponse registers = Assert.IsType<ReadMultipleRegisterResponse>(response);
                Assert.Equal(new[] { 0x1234, 0x0102 }, registers.GetRegisterValues());
            }
        }

        [Fact]
        public void ReportsTheExceptionCodeThePeerSends()
        {
            using (ModbusPeer peer = new ModbusPeer(pdu => new byte[] { (byte)(pdu[0] | 0x80), 0x02 }))
            {
                Response response = Device(peer).ReadMultipleRegister(9999, 1).GetModbusResponseWithTimeout(5000);

                ExceptionResponse exception = Assert.IsType<ExceptionResponse>(response);
                Assert.Equal(ModbusConstants.ExceptionCode.IllegalDataAddress, exception.GetEnumExceptionCode());
            }
        }
    }
}
