/*
 * Exercises the com.dalrodor transports and utilities directly against local peers: SerialPeer
 * pseudo-terminals for RTU and ASCII, a temporary request/reply file, raw TcpListener sockets, the
 * Recorder server, an FTP server on loopback, and the crypto and serialization helpers. Serial
 * tests reset the sender through ModbusDeviceTests.UseSender, build a ConnectionInfo and send
 * through a ModbusDevice or NonModbusDevice. They then wait on the returned future with a 5 s
 * timeout and release the connection, so the next exchange can open the port again.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using com.dalrodor.comm;
using com.dalrodor.modbus;
using com.dalrodor.nonmodbus;
using com.dalrodor.util;
using Xunit;

namespace DorveRix.Tests
{
    // The library paths of 001-003 that the program itself does not take.
    public class LibraryTests
    {
        /// <summary>
        /// The reply body without check bytes: unit 1, function 3, byte count 4, then registers
        /// 0x1234 and 0x0102 high byte first. SerialPeer appends the CRC or LRC.
        /// </summary>
        private static readonly byte[] TwoRegisters = { 1, 3, 4, 0x12, 0x34, 0x01, 0x02 };

        /// <summary>
        /// Resets the sender for this framing before opening peer.Port at 9600 baud with no parity
        /// or handshake, for unit 1.
        /// </summary>
        private static ConnectionInfo Serial(enumCommunicationType type, SerialPeer peer)
        {
            ModbusDeviceTests.UseSender(type);
            return ConnectionInfo.GetInstance(type, peer.Port, 9600, Parity.None, Handshake.None, 1, 300, 500, true);
        }

        /// <summary>
        /// Reads two holding registers at address 176 of unit 1. The finally releases the
        /// connection even when the wait throws, so a later test can still open the same kind of
        /// port.
        /// </summary>
        private static Response Read(ConnectionInfo connection)
        {
            try
            {
                // On the wire this is 1, 3, 0, 176, 0, 2: unit, function, address 176 as two bytes
                // and a count of 2. The tests compare it with peer.LastRequest.
                return new ModbusDevice(1, connection).ReadMultipleRegister(176, 2).GetModbusResponseWithTimeout(5000);
            }
            finally
            {
                connection.ReleaseConnection();
            }
        }

        [Fact]
        public void RtuReadsRegistersAndReportsABadCrc()
        {
            using (SerialPeer peer = new SerialPeer(false, request => TwoRegisters))
            {
                ReadMultipleRegisterResponse read = Assert.IsType<ReadMultipleRegisterResponse>(Read(Serial(enumCommunicationType.RTU, peer)));
                Assert.Equal(new[] { 0x1234, 0x0102 }, read.GetRegisterValues());
                // SerialPeer reads eight bytes in RTU mode, so Take(6) drops the two CRC bytes the
                // transport appended.
                Assert.Equal(new byte[] { 1, 3, 0, 176, 0, 2 }, peer.LastRequest.Take(6));
                Assert.Equal(read.GetData().Skip(1), read.GetData(1));
            }
            // Function 4 and a user-defined function carry the same byte count and registers; a
            // reply too short to hold them fails.
            using (SerialPeer peer = new SerialPeer(false, request => request[3] == 9 ? new byte[] { 1, 4 } : new byte[] { 1, request[1], 4, 0x12, 0x34, 0x01, 0x02 }))
            {
                // This one connection carries three requests, so it is released by hand at the end
                // instead of through Read.
                ConnectionInfo connection = Serial(enumCommunicationType.RTU, peer);
                ModbusDevice device = new ModbusDevice(1, connection);
                // ReadInputRegister sends function 4, and the peer echoes request[1] as the
                // function, so the reply carries the same byte count and registers as the function
                // 3 case.
                Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadInputRegisterResponse>(device.ReadInputRegister(176, 2).GetModbusResponseWithTimeout(5000)).GetRegisterValues());
                // Function 65 with payload 0, 176, 0, 2 gets the same reply bytes back, yet the
                // expected values are 0x3412 and 0x0201. The user-defined response therefore
                // decodes each register with its bytes swapped.
                Assert.Equal(new[] { 0x3412, 0x0201 }, Assert.IsType<UserDefinedFunctionResponse>(device.UserDefinedFunction(65, new byte[] { 0, 176, 0, 2 }).GetModbusResponseWithTimeout(5000)).GetRegisterValues());
                // Address 9 puts 9 in request[3], the low address byte, so the peer answers with
                // only unit and function 4. With no byte count or registers the result is FAILED,
                // not an exception response.
                Assert.Equal(enumResponseState.FAILED, device.ReadInputRegister(9, 2).GetModbusResponseWithTimeout(5000).GetState());
                connection.ReleaseConnection();
            }
            // corruptCheck flips the low bit of the CRC. The device reports this as an
            // ExceptionResponse carrying CRCError rather than as a failed state.
            using (SerialPeer peer = new SerialPeer(false, request => TwoRegisters, corruptCheck: true))
                Assert.Equal(ModbusConstants.ExceptionCode.CRCError, Assert.IsType<ExceptionResponse>(Read(Serial(enumCommunicationType.RTU, peer))).GetEnumExceptionCode());
        }

        [Fact]
        public void AsciiReadsRegistersAndReportsABadLrc()
        {
            using (SerialPeer peer = new SerialPeer(true, request => TwoRegisters))
            {
                Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadMultipleRegisterResponse>(Read(Serial(enumCommunicationType.ASCII, peer))).GetRegisterValues());
                // In ASCII mode SerialPeer decodes the hex line and leaves out the LRC, so
                // LastRequest is exactly the six request bytes and needs no Take(6).
                Assert.Equal(new byte[] { 1, 3, 0, 176, 0, 2 }, peer.LastRequest);
            }
            // Here the LRC is sent one higher than computed, which must come back as LRCError.
            using (SerialPeer peer = new SerialPeer(true, request => TwoRegisters, corruptCheck: true))
                Assert.Equal(ModbusConstants.ExceptionCode.LRCError, Assert.IsType<ExceptionResponse>(Read(Serial(enumCommunicationType.ASCII, peer))).GetEnumExceptionCode());
        }

        [Fact]
        public void TheFileTransportAnswersEveryRequestWithKeepAliveOff()
        {
            string file = Path.GetTempFileName();
            // Each line holds a request in hex, a comma, then its reply in hex. The second line's
            // request is the one the loop sends (unit 1, function 3, address 0x00B0, count 2), and
            // its reply holds 0x1234 and 0x0102.
            File.WriteAllText(file, "0103000A0001,0103020064\r\n010300B00002,01030412340102\r\n");
            ModbusDeviceTests.UseSender(enumCommunicationType.FILE);

            // The loop sends the same request twice, and both sends must get the registers, so the
            // file must answer again after the first request.
            ConnectionInfo connection = ConnectionInfo.GetInstance(enumCommunicationType.FILE, file, 1, 300, 500, false);
            ModbusDevice device = new ModbusDevice(1, connection);
            for (int i = 0; i < 2; i++)
                Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadMultipleRegisterResponse>(device.ReadMultipleRegister(176, 2).GetModbusResponseWithTimeout(5000)).GetRegisterValues());
            connection.ReleaseConnection();
        }

        /// <summary>
        /// WriteData blocks until a reply or a timeout, so it runs on a pool thread while this
        /// thread plays the peer. The peer reads the request, up to 16 bytes, and sends reply
        /// unless it is null. The write must then return within 5 s.
        /// </summary>
        private static byte[] Exchange(TcpClient peer, Func<byte[]> write, byte[] reply)
        {
            Task<byte[]> exchange = Task.Run(write);
            peer.GetStream().Read(new byte[16], 0, 16);
            if (reply != null) peer.GetStream().Write(reply, 0, reply.Length);
            Assert.True(exchange.Wait(5000), "WriteData did not return");
            return exchange.Result;
        }

        /// <summary>
        /// Read returning 0 means the transport closed its end. The 3 s receive timeout turns a
        /// socket that is still open into an exception instead of a hang.
        /// </summary>
        private static void AssertClosed(TcpClient peer)
        {
            peer.ReceiveTimeout = 3000;
            Assert.Equal(0, peer.GetStream().Read(new byte[16], 0, 16));
        }

        [Fact]
        public void TheTcpTransportsConnectReplyAndReleaseTheirSockets()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // request is an eight-byte TCP header ending in unit 1 and function 3. The test
            // expects the transport to hand back reply's three bytes as they are.
            byte[] request = { 0, 1, 0, 0, 0, 2, 1, 3 }, reply = { 9, 8, 7 };

            // GetOutputStream opens a connection, accepted below as first. After each WriteData
            // the asserts expect that socket closed, and the next GetOutputStream connects again
            // as second.
            TcpIpTransportAsync async = new TcpIpTransportAsync(enumCommunicationType.TCPIP, "127.0.0.1", port, 1, 3000, 3000, false);
            Assert.NotNull(async.GetOutputStream());
            TcpClient first = listener.AcceptTcpClient();
            Assert.Equal(reply, Exchange(first, () => async.WriteData(request), reply));
            Assert.NotNull(async.GetOutputStream());
            AssertClosed(first);
            TcpClient second = listener.AcceptTcpClient();
            async.ReleaseOutputStream();
            AssertClosed(second);
            Assert.NotNull(async.GetOutputStream());
            TcpClient third = listener.AcceptTcpClient();
            // A linger time of 0 makes Close send a reset, so the transport's next write or read
            // on third fails at once.
            third.Client.LingerState = new LingerOption(true, 0);
            third.Close();
            // A peer that drops ends the exchange, with no stale reply.
            Task<byte[]> dropped = Task.Run(() => async.WriteData(request));
            Assert.True(dropped.Wait(5000), "WriteData did not return");
            Assert.NotEqual(reply, dropped.Result);
            async.ReleaseOutputStream();

            // The same address through ConnectionInfo.GetInstance gives the synchronous transport
            // with 300 ms timeouts. Unlike the async one, it keeps fourth open across both
            // exchanges below.
            TcpIpTransportSync sync = (TcpIpTransportSync)ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", port, 1, 300, 300, false);
            sync.GetOutputStream();
            TcpClient fourth = listener.AcceptTcpClient();
            Assert.Equal(reply, Exchange(fourth, () => sync.WriteData(request), reply));
            // With no reply, WriteData returns null once the 300 ms timeout passes. The socket
            // then stays open until ReleaseOutputStream closes it.
            Assert.Null(Exchange(fourth, () => sync.WriteData(request), null));
            sync.ReleaseOutputStream();
            AssertClosed(fourth);

            listener.Stop();
            // The listener is stopped, so the connect is refused and GetOutputStream returns null
            // instead of throwing.
            ConnectionInfo refused = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", port, 1, 300, 300, false);
            Assert.Null(refused.GetOutputStream());
            refused.ReleaseOutputStream();
        }

        [Fact]
        public void NonModbusDeviceReadsOverTcpRtuAndAscii()
        {
            // Flushes any TCP service another test left behind before getting a fresh one. Each
            // framing below likewise flushes the previous service before getting its own.
            NonModbusTransportService.GetInstance(enumCommunicationType.TCPIP, 0, 0).FlushInstance();
            NonModbusTransportService service = NonModbusTransportService.GetInstance(enumCommunicationType.TCPIP, 0, 0);
            using (RecorderStandIn.Recorder recorder = new RecorderStandIn.Recorder(0))
            {
                recorder.Start();
                ConnectionInfo tcp = ConnectionInfo.GetInstance(enumCommunicationType.TCPIP, "127.0.0.1", recorder.Port, 1, 3000, 3000, true);
                Response response = new NonModbusDevice(1, tcp).ReadMultipleRegister(80, 2).GetModbusResponseWithTimeout(5000);
                // The second register comes back as -400, so NonModbusDevice returns register
                // values as signed 16-bit numbers.
                Assert.Equal(new[] { 0x1100, -400 }, Assert.IsType<ReadMultipleRegisterResponse>(response).GetRegisterValues());
            }
            service.FlushInstance();
            service = NonModbusTransportService.GetInstance(enumCommunicationType.RTU, 0, 0);
            // request[1] is the function code: a function 4 request gets only unit and function
            // back, too short to hold any registers.
            using (SerialPeer peer = new SerialPeer(false, request => request[1] == 4 ? new byte[] { 1, 4 } : TwoRegisters))
            {
                ConnectionInfo rtu = ConnectionInfo.GetInstance(enumCommunicationType.RTU, peer.Port, 9600, Parity.None, Handshake.None, 1, 300, 500, true);
                Response response = new NonModbusDevice(1, rtu).ReadMultipleRegister(176, 2).GetModbusResponseWithTimeout(5000);
                // A reply too short to hold the registers fails.
                Response tooShort = new NonModbusDevice(1, rtu).ReadInputRegister(176, 2).GetModbusResponseWithTimeout(5000);
                // Released before the asserts, so the port is freed even when an assert below
                // fails.
                rtu.ReleaseConnection();
                Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadMultipleRegisterResponse>(response).GetRegisterValues());
                Assert.Equal(enumResponseState.FAILED, tooShort.GetState());
            }
            service.FlushInstance();
            service = NonModbusTransportService.GetInstance(enumCommunicationType.ASCII, 0, 0);
            // The peer answers the first request twice at once and the second not at all.
            int asked = 0;
            // The second request gets no reply, so its expected registers can only come from the
            // duplicate frame left on the line by the first answer.
            using (SerialPeer peer = new SerialPeer(true, request => asked++ == 0 ? TwoRegisters : null, copies: 2))
            {
                ConnectionInfo ascii = ConnectionInfo.GetInstance(enumCommunicationType.ASCII, peer.Port, 9600, Parity.None, Handshake.None, 1, 300, 500, true);
                NonModbusDevice device = new NonModbusDevice(1, ascii);
                for (int i = 0; i < 2; i++)
                    Assert.Equal(new[] { 0x1234, 0x0102 }, Assert.IsType<ReadMultipleRegisterResponse>(device.ReadMultipleRegister(176, 2).GetModbusResponseWithTimeout(5000)).GetRegisterValues());
                ascii.ReleaseConnection();
            }
            service.FlushInstance();
        }

        [Fact]
        public void FtpClientUploadsListsRenamesDownloadsAndDeletes()
        {
            // The FTP server that .ci/run starts (ftp-server.py): 127.0.0.1:21, user dorverix, serving /tmp/dorverix-ftp.
            string root = "/tmp/dorverix-ftp", name = Guid.NewGuid().ToString("N");
            // Remote paths below are relative to the server root, which the test also reads
            // directly as root through File and Directory.
            FtpClient ftp = new FtpClient("ftp://127.0.0.1", "dorverix", "ftp-pass");
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "batch data");

            ftp.CreateDirectory(name);
            ftp.UploadFile(name + "/a.cr", local);
            Assert.Equal("batch data", File.ReadAllText(Path.Combine(root, name, "a.cr")));
            // GetFileSize returns the size as a string: "batch data" is ten ASCII bytes.
            Assert.Equal("10", ftp.GetFileSize(name + "/a.cr"));
            // The expected string is DateTime.ToString of the file's UTC last-write time, so both
            // sides are formatted with the current culture.
            Assert.Equal(File.GetLastWriteTimeUtc(Path.Combine(root, name, "a.cr")).ToString(), ftp.GetFileCreatedDateTime(name + "/a.cr"));
            // Each listing entry is trimmed before the match, so surrounding whitespace in a line
            // does not matter.
            Assert.Contains("a.cr", ftp.GetDirectoryListSimple(name).Select(x => x.Trim()));
            Assert.Equal(new[] { "a.cr" }, ftp.GetFtpListItemArr(name).Select(x => x.Name));

            // RenameFile takes the new bare name and the file stays in the same directory, since
            // b.cr is then downloaded from under name.
            ftp.RenameFile(name + "/a.cr", "b.cr");
            string downloaded = Path.GetTempFileName();
            ftp.DownloadFile(name + "/b.cr", downloaded);
            Assert.Equal("batch data", File.ReadAllText(downloaded));

            ftp.DeleteFile(name + "/b.cr");
            Assert.Empty(Directory.GetFiles(Path.Combine(root, name)));

            // A download whose local writes fail part way reports it.
            File.WriteAllBytes(local, new byte[20000]);
            ftp.UploadFile(name + "/big.cr", local);
            // On Linux, /dev/full can be opened but every write fails with no space left, so
            // DownloadFile must let the IOException through.
            Assert.ThrowsAny<IOException>(() => ftp.DownloadFile(name + "/big.cr", "/dev/full"));
        }

        [Fact]
        public void WriteSerializeFileReportsAnObjectItCannotWrite()
        {
            // LibraryTests has no [Serializable] attribute, and WriteSerializeFile is expected to
            // pass the resulting SerializationException to the caller.
            Assert.ThrowsAny<System.Runtime.Serialization.SerializationException>(() => com.dalrodor.util.GeneralUtility.WriteSerializeFile(Path.GetTempFileName(), new LibraryTests()));
        }

        [Fact]
        public void PasswordUtilityDecryptsWithTheRightPassphraseOnly()
        {
            // The same pass phrase must round-trip the text; another phrase must throw
            // CryptographicException rather than return wrong text.
            string secret = PasswordUtility.EncryptString("Admin@123", "pass phrase");
            Assert.Equal("Admin@123", PasswordUtility.DecryptString(secret, "pass phrase"));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => PasswordUtility.DecryptString(secret, "other phrase"));
        }
    }
}
