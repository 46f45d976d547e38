using com.dalrodor.comm;
using com.dalrodor.modbus;
using RecorderStandIn;
using Xunit;

namespace DorveRix.Tests
{
    public class ModbusDeviceTests
    {
        // The transport service keeps the first sender it starts, so a test sets the one it needs.
        public static void UseSender(enumCommunicationType type)
        {
            ModbusTransportService.GetInstance(type, 0, 0).FlushInstance();
            ModbusTransportService.GetInstance(type, 0, 0);
        }

        public static Response ReadOverTcp(ushort register, ushort count)
        {
            using (Recorder recorder = new Recorder(0))
            {
                recorder.Start();
                UseSender(enumCommunicationType.TCPIP);
                ConnectionInfo connection = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", recorder.Port, 3, 3000, 3000, true);
                return new ModbusDevice(1, connection).ReadMultipleRegister(register, count).GetModbusResponseWithTimeout(5000);
            }
        }

        [Fact]
        public void ReportsTheExceptionCodeThePeerSends()
        {
            ExceptionResponse exception = Assert.IsType<ExceptionResponse>(ReadOverTcp(9999, 1));
            Assert.Equal(ModbusConstants.ExceptionCode.IllegalDataAddress, exception.GetEnumExceptionCode());
        }
    }
}
