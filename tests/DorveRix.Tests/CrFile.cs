/*
 * Builds a temporary .cr batch file for tests: header fields go at fixed offsets in the first 61
 * bytes, then one 16-byte record per reading is appended. The file is closed before its path is
 * returned, so it is complete when a test reads it.
 */
using System;
using System.IO;
using System.Text;
using DorveRix;

namespace DorveRix.Tests
{
    // Writes a downloaded batch (.cr) the way ChartRecorderDevice.GetBatchUsingFtp does: the header
    // and 16-byte records through the program's own ChartRecorderFile, which keeps the MD5.
    public static class CrFile
    {
        public static readonly DateTime Start = new DateTime(2026, 1, 5, 10, 0, 0);

        // Readings every 10 minutes from Start; status bits: 0 door open, 1 on mains, 2 alarm high.
        public static string Write(ushort[] status, float[] values)
        {
            string path = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N") + ".cr");
            ChartRecorderFile file = new ChartRecorderFile(path, "rw");
            // The header is sized first so each seek below lands inside the file; the records
            // start right after it, at offset 61.
            file.setLength(61);
            file.seek(16); file.writeShort(600);
            file.seek(18); file.writeDouble(8.0);
            file.seek(26); file.writeDouble(2.0);
            file.seek(34); file.writeShort(60);
            file.seek(36); file.write(Encoding.ASCII.GetBytes("CCR-T100   "));
            file.seek(47); file.write(Encoding.ASCII.GetBytes("SN000042"));
            file.seek(55); file.write(Encoding.ASCII.GetBytes("V1.2.3"));
            file.seek(61);
            for (int i = 0; i < values.Length; i++)
            {
                DateTime t = Start.AddMinutes(10 * i);
                byte[] record = new byte[16];
                // Record layout: status in bytes 0-1, 'N' in byte 2, then day, month, year minus
                // 2000, hour, minute and second in bytes 4-9, and the float in bytes 10-13; bytes
                // 3, 14 and 15 stay zero.
                BitConverter.GetBytes(status[i]).CopyTo(record, 0);
                record[2] = (byte)'N';
                new byte[] { (byte)t.Day, (byte)t.Month, (byte)(t.Year - 2000), (byte)t.Hour, (byte)t.Minute, (byte)t.Second }.CopyTo(record, 4);
                BitConverter.GetBytes(values[i]).CopyTo(record, 10);
                file.write(record);
            }
            file.close();
            return path;
        }

        public static string Sample()
        {
            // Status 5 sets bits 0 and 2 (door open, alarm high) and 2 is on mains alone; the
            // fifth reading, 9.0, is stamped 40 minutes after Start.
            return Write(new ushort[] { 0, 0, 1, 1, 5, 2 }, new[] { 4.0f, 5.5f, 3.0f, 6.0f, 9.0f, 5.0f });
        }
    }
}
