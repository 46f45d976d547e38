/*
 * Tests ModbusDevice over TCP against the Recorder server and a bare TcpListener, and checks how
 * ModbusUtility splits an address. UseSender and ReadOverTcp are also called from other test
 * classes to reset the sender and to read from a newly started recorder.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using com.dalrodor.comm;
using com.dalrodor.modbus;
using com.dalrodor.modbus.util;
using RecorderStandIn;
using Xunit;

namespace DorveRix.Tests
{
    public class ModbusDeviceTests
    {
        // The transport service keeps the first sender it starts, so a test sets the one it needs.
        // FlushInstance only signals the old sender's thread, which shares the request queue, so
        // it is given time to stop before a request can be queued.
        public static void UseSender(enumCommunicationType type)
        {
            ModbusTransportService.GetInstance(type, 0, 0).FlushInstance();
            Thread.Sleep(200);
            ModbusTransportService.GetInstance(type, 0, 0);
        }

        public static Response ReadOverTcp(ushort register, ushort count)
        {
            using (Recorder recorder = new Recorder(0))
            {
                recorder.Start();
                UseSender(enumCommunicationType.TCPIP);
                // The connection is created after UseSender, so its requests go through a TCP
                // sender. The response has already arrived before the using block disposes the
                // recorder.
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

        [Fact]
        public void AReplyInPiecesIsJoinedAndAReplyCutShortFails()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            UseSender(enumCommunicationType.TCPIP);
            ConnectionInfo connection = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 1, 500, 500, true);
            ModbusDevice device = new ModbusDevice(1, connection);

            FutureResponse future = device.ReadMultipleRegister(176, 2);
            using (NetworkStream peer = listener.AcceptTcpClient().GetStream())
            {
                peer.ReadTimeout = 5000;
                byte[] request = new byte[12];
                peer.Read(request, 0, 12);
                // The reply echoes the transaction id from request bytes 0-1, then protocol 0 and
                // length 7. The 7 counts unit, function, byte count and four data bytes: 1 + 1 + 1
                // + 4. Unit 1, function 3 and the two registers follow.
                byte[] reply = { request[0], request[1], 0, 0, 0, 7, 1, 3, 4, 0x12, 0x34, 0x01, 0x02 };
                // Each pair is an offset and a count, covering bytes 0-2, 3-8 and 9-12. The first
                // two pieces split the header itself, and 100 ms passes between pieces.
                foreach (int[] piece in new[] { new[] { 0, 3 }, new[] { 3, 6 }, new[] { 9, 4 } })
                {
                    peer.Write(reply, piece[0], piece[1]);
                    Thread.Sleep(100);
                }
                // The reply is set before the caller waits for it without a timeout.
                for (int i = 0; i < 500 && !future.IsCompleted(); i++) Thread.Sleep(10);
                // The wait without a timeout runs on a task, so a hang shows up as the 5 s Wait
                // failing instead of blocking the test run.
                Task<Response> waiting = Task.Run(() => future.GetModbusResponseWithoutTimeout());
                Assert.True(waiting.Wait(5000), "the set reply was waited for");
                Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadMultipleRegisterResponse>(waiting.Result).GetRegisterValues());

                future = device.ReadMultipleRegister(176, 2);
                peer.Read(request, 0, 12);
                // Only the six-byte header arrives, announcing seven more bytes that never come.
                // The 500 ms timeout then ends the read as FAILED, not as an exception response.
                peer.Write(new byte[] { request[0], request[1], 0, 0, 0, 7 }, 0, 6);
                Response cut = future.GetModbusResponseWithTimeout(5000);
                Assert.IsNotType<ExceptionResponse>(cut);
                Assert.Equal(enumResponseState.FAILED, cut.GetState());
            }
            connection.ReleaseConnection();
            listener.Stop();
        }

        [Fact]
        public void EveryAddressHasAFileAndOffset()
        {
            // 23456 gives 2 and 3456, which is the address divided by 10000 and its remainder;
            // 65535 likewise gives 6 and 5535.
            Assert.Equal(new ushort[] { 2, 3456 }, ModbusUtility.GetFileNoAndOffset(23456));
            Assert.Equal(new ushort[] { 6, 5535 }, ModbusUtility.GetFileNoAndOffset(65535));
        }
    }
}
