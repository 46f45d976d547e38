// Stand-in for the CCR chart recorder, a device that is not on this machine: a plain Modbus TCP
// server on 127.0.0.1 that answers what DorveRix asks (function codes 0x2B/0x0E, 0x03, 0x10, 0x14),
// keeps what is written to it and serves it back. Its stored readings and current reading and
// status are the ones it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RecorderStandIn
{
    public class Recorder : IDisposable
    {
        public const int StatusDoorOpen = 1, StatusOnMains = 2, StatusAlarmHigh = 4, StatusBatchRunning = 32;

        private readonly TcpListener listener;
        private readonly object state = new object();
        private readonly ushort[] registers = new ushort[256];
        private readonly List<byte[]> records = new List<byte[]>();
        private float currentReading;
        private ushort currentStatus = StatusOnMains;

        private static readonly string Company = "Stand-in Instruments", ProductCode = "CCR-T100", Version = "V1.0.0", SerialNumber = "SB000001";
        private static readonly byte MaxChannels = 1, BatteryVoltage = 36;
        private static readonly ushort MemorySize = 1024;

        public Recorder(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            SetBytes(18, BitConverter.GetBytes(1.0f));                 // factory multiplier
            SetBytes(70, new byte[] { 0, 10 });                          // store interval: 0 h 10 min
            MemoryStream channel = new MemoryStream();
            foreach (short value in new short[] { 0x1100, -400, 900, 0, 1000, 80, -1, 20, -1, 0 })
                channel.Write(BitConverter.GetBytes(value), 0, 2);      // sensor, group/resolution, range, span, offset, multiplier, alarms, delay
            channel.Write(Encoding.ASCII.GetBytes("C     CH1   "), 0, 12); // units, channel tag
            SetBytes(80, channel.ToArray());
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        // Readings as "dd-MM-yyyy HH:mm:ss,temperature[,status]" lines; the last one is the current reading.
        public void LoadReadings(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                string[] fields = line.Split(',');
                if (line.Trim() == "" || line.StartsWith("#")) continue;
                DateTime time = DateTime.ParseExact(fields[0].Trim(), "dd-MM-yyyy HH:mm:ss", null);
                AddReading(time, float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture),
                    fields.Length > 2 ? ushort.Parse(fields[2]) : (ushort)StatusOnMains);
            }
        }

        // One stored record as the recorder keeps it: status, 'N', date and time, value.
        public void AddReading(DateTime time, float value, ushort status)
        {
            byte[] record = new byte[16];
            BitConverter.GetBytes(status).CopyTo(record, 0);
            record[2] = (byte)'N';
            DateBytes(time).CopyTo(record, 4);
            BitConverter.GetBytes(value).CopyTo(record, 10);
            lock (state)
            {
                records.Add(record);
                currentReading = value;
                currentStatus = status;
            }
        }

        public float CurrentReading { set { lock (state) currentReading = value; } }

        public ushort CurrentStatus { set { lock (state) currentStatus = value; } }

        public int ReadingCount { get { lock (state) return records.Count; } }

        public bool BatchRunning { get { lock (state) return registers[64] != 0; } }

        private void SetBytes(int register, byte[] bytes)
        {
            for (int i = 0; i + 1 < bytes.Length; i += 2)
                registers[register + i / 2] = BitConverter.ToUInt16(bytes, i);
        }

        private static byte[] DateBytes(DateTime t)
        {
            return new byte[] { (byte)t.Day, (byte)t.Month, (byte)(t.Year - 2000), (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte[] header = new byte[7];
                try
                {
                    while (ReadFully(stream, header))
                    {
                        byte[] pdu = new byte[((header[4] << 8) | header[5]) - 1];
                        if (!ReadFully(stream, pdu)) return;
                        byte[] reply;
                        lock (state) reply = Answer(pdu);
                        byte[] frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = header[6];
                        reply.CopyTo(frame, 7);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException) { }
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0) return false;
            return true;
        }

        private static int Word(byte[] pdu, int at) { return (pdu[at] << 8) | pdu[at + 1]; }

        private byte[] Answer(byte[] pdu)
        {
            switch (pdu[0])
            {
                case 0x03: return ReadRegisters(Word(pdu, 1), Word(pdu, 3));
                case 0x10: return WriteRegisters(pdu);
                // Only the first sub-request of a read file record request is answered, and its
                // reference type byte is not checked. Modbus allows several sub-requests in one
                // request.
                case 0x14: return ReadFileRecord(Word(pdu, 3), Word(pdu, 5), Word(pdu, 7));
                // Only the read device ID code in pdu[2] is used. Any code but 1 gets the extended
                // list, and the starting object id in pdu[3] is ignored, whereas Modbus also
                // defines code 2 (regular) and code 4 (one object).
                case 0x2B: return ReadDeviceIdentification(pdu[2]);
                default: return new byte[] { (byte)(pdu[0] | 0x80), 0x01 };
            }
        }

        private byte[] ReadRegisters(int start, int count)
        {
            // A count of 0 gives exception 02 here, where Modbus gives 03 for a quantity outside 1
            // to 125. No 125-register limit is applied, so larger counts are answered up to the
            // end of the 256 registers.
            if (count < 1 || start + count > registers.Length) return new byte[] { 0x83, 0x02 };
            RefreshCurrentData();
            byte[] reply = new byte[2 + count * 2];
            reply[0] = 0x03;
            reply[1] = (byte)(count * 2);
            for (int i = 0; i < count; i++)
            {
                reply[2 + i * 2] = (byte)(registers[start + i] >> 8);
                reply[3 + i * 2] = (byte)registers[start + i];
            }
            return reply;
        }

        // Registers 176-182: status, counter, date and time, reading.
        private void RefreshCurrentData()
        {
            ushort status = (ushort)(currentStatus | (registers[64] != 0 ? StatusBatchRunning : 0));
            MemoryStream current = new MemoryStream();
            current.Write(BitConverter.GetBytes(status), 0, 2);
            current.Write(BitConverter.GetBytes((ushort)records.Count), 0, 2);
            current.Write(DateBytes(DateTime.Now), 0, 6);
            current.Write(BitConverter.GetBytes(currentReading), 0, 4);
            SetBytes(176, current.ToArray());
        }

        private byte[] WriteRegisters(byte[] pdu)
        {
            int start = Word(pdu, 1), count = Word(pdu, 3);
            // The byte count in pdu[5] is not compared with count, and the 123-register limit of
            // Modbus is not applied. A bad quantity gives exception 02 here instead of the 03 that
            // Modbus specifies.
            if (count < 1 || start + count > registers.Length || pdu.Length < 6 + count * 2) return new byte[] { 0x90, 0x02 };
            for (int i = 0; i < count; i++)
                registers[start + i] = (ushort)Word(pdu, 6 + i * 2);
            if (start <= 66 && 66 < start + count)
            {
                records.Clear();
                registers[66] = 0;
            }
            return new byte[] { 0x10, pdu[1], pdu[2], pdu[3], pdu[4] };
        }

        // Memory is files of 5000 registers, 8 registers a record; what was never stored reads 0x77.
        private byte[] ReadFileRecord(int file, int record, int length)
        {
            byte[] reply = new byte[4 + length * 2];
            reply[0] = 0x14;
            reply[1] = (byte)(length * 2 + 2);
            reply[2] = (byte)(length * 2 + 1);
            reply[3] = 6;
            long first = (long)(file - 1) * 5000 + record;
            for (int i = 0; i < length; i++)
            {
                long register = first + i;
                int index = (int)(register / 8), offset = (int)(register % 8) * 2;
                bool stored = register >= 0 && index < records.Count;
                reply[4 + i * 2] = stored ? records[index][offset + 1] : (byte)0x77;
                reply[5 + i * 2] = stored ? records[index][offset] : (byte)0x77;
            }
            return reply;
        }

        // Basic stream (code 1): company, product code, version; extended (code 3): serial number,
        // channels, memory size, battery voltage.
        private byte[] ReadDeviceIdentification(byte code)
        {
            List<byte[]> objects = new List<byte[]>();
            if (code == 1)
            {
                objects.Add(Object(0, Encoding.ASCII.GetBytes(Company)));
                objects.Add(Object(1, Encoding.ASCII.GetBytes(ProductCode)));
                objects.Add(Object(2, Encoding.ASCII.GetBytes(Version)));
            }
            else
            {
                objects.Add(Object(128, Encoding.ASCII.GetBytes(SerialNumber)));
                objects.Add(Object(129, new[] { MaxChannels }));
                objects.Add(Object(130, new[] { (byte)(MemorySize >> 8), (byte)MemorySize }));
                objects.Add(Object(131, new[] { BatteryVoltage }));
            }
            MemoryStream reply = new MemoryStream();
            reply.Write(new byte[] { 0x2B, 0x0E, code, 0x83, 0, 0, (byte)objects.Count }, 0, 7);
            foreach (byte[] item in objects) reply.Write(item, 0, item.Length);
            return reply.ToArray();
        }

        private static byte[] Object(byte id, byte[] value)
        {
            byte[] item = new byte[2 + value.Length];
            item[0] = id;
            item[1] = (byte)value.Length;
            value.CopyTo(item, 2);
            return item;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
