/*
 * Answers serial requests for tests from a background thread. The thread reads each request from
 * the far pty end, keeps it in LastRequest and writes whatever the answer function returns. RTU
 * requests are read as exactly eight bytes and ASCII requests as one line up to LF. The thread
 * ends without a trace once a read or write throws, as it does after Dispose kills socat.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using com.dalrodor.modbus.util;

namespace DorveRix.Tests
{
    // A pseudo-terminal pair made by socat: the code under test opens Port, the peer answers on
    // the other end, framing each reply as RTU (CRC) or ASCII (':' hex LRC CRLF), sent `copies`
    // times at once; a null reply sends nothing.
    public sealed class SerialPeer : IDisposable
    {
        private readonly Process socat;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pty-" + Guid.NewGuid().ToString("N"));
        public string Port { get { return Path.Combine(dir, "a"); } }
        public byte[] LastRequest;

        public SerialPeer(bool ascii, Func<byte[], byte[]> answer, bool corruptCheck = false, int copies = 1)
        {
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + Path.Combine(dir, "b")) { UseShellExecute = false });
            // Waits up to 5 s, 100 tries of 50 ms, for socat to create both links before b is
            // opened.
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(Path.Combine(dir, "b"))); i++) Thread.Sleep(50);
            // A buffer size of 1 makes each Write reach the pty without waiting in a FileStream
            // buffer.
            FileStream peer = new FileStream(Path.Combine(dir, "b"), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Eight bytes fits an RTU read request of six bytes plus the CRC, so in
                        // RTU mode only eight-byte requests are read whole.
                        byte[] request = ascii ? FromAscii(ReadLine(peer)) : ReadExactly(peer, 8);
                        LastRequest = request;
                        byte[] frame = answer(request);
                        // A null answer writes nothing, so the request goes unanswered and the
                        // caller's wait has to end on its timeout.
                        if (frame == null) continue;
                        byte[] wire = ascii ? ToAscii(frame, corruptCheck) : WithCrc(frame, corruptCheck);
                        for (int i = 0; i < copies; i++) peer.Write(wire, 0, wire.Length);
                        peer.Flush();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) <= 0) throw new EndOfStreamException();
            return buffer;
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n';)
                if (b < 0) throw new EndOfStreamException(); else line.Append((char)b);
            return line.ToString().Trim();
        }

        // ":AABB..LL" without its LRC
        private static byte[] FromAscii(string line)
        {
            // Removes the colon, halves the rest and subtracts one for the LRC: ":010300B00002"
            // plus two LRC digits is 15 characters, and (15 - 1) / 2 - 1 gives 6 bytes.
            byte[] bytes = new byte[(line.Length - 1) / 2 - 1];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(line.Substring(1 + i * 2, 2), 16);
            return bytes;
        }

        private static byte[] ToAscii(byte[] frame, bool corrupt)
        {
            // Corruption adds one to the LRC, and the byte cast wraps 255 around to 0.
            byte lrc = (byte)(ModbusUtility.CalculateLrc(frame) + (corrupt ? 1 : 0));
            return Encoding.ASCII.GetBytes(":" + BitConverter.ToString(frame).Replace("-", "") + lrc.ToString("X2") + "\r\n");
        }

        private static byte[] WithCrc(byte[] frame, bool corrupt)
        {
            // XOR with 1 flips the lowest CRC bit. Bits 8-15 of the returned value go out first,
            // then bits 0-7.
            int crc = ModbusUtility.GetCrc16(frame) ^ (corrupt ? 1 : 0);
            byte[] wire = new byte[frame.Length + 2];
            frame.CopyTo(wire, 0);
            wire[frame.Length] = (byte)(crc >> 8);
            wire[frame.Length + 1] = (byte)crc;
            return wire;
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when socat has already exited, which is
            // ignored here.
            try { socat.Kill(); } catch (InvalidOperationException) { }
        }
    }
}
