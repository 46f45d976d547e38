// Stand-in for the CCR chart recorder (see Recorder.cs): starts it on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace RecorderStandIn
{
    static class Program
    {
        // RecorderStandIn PORT [READINGS.csv] [--current VALUE] [--status STATUS]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: RecorderStandIn PORT [READINGS.csv] [--current VALUE] [--status STATUS]");
                return 2;
            }
            using (Recorder recorder = new Recorder(int.Parse(args[0])))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i] == "--current")
                        recorder.CurrentReading = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
                    else if (args[i] == "--status")
                        recorder.CurrentStatus = ushort.Parse(args[++i]);
                    else
                        recorder.LoadReadings(File.ReadAllLines(args[i]));
                }
                recorder.Start();
                Console.WriteLine("Recorder stand-in on 127.0.0.1:" + recorder.Port + " with " + recorder.ReadingCount + " readings");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
