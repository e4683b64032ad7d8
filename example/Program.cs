/*
 * Connects an OurDete detector on the port named by the first argument, else /tmp/ttyDete, and
 * prints its identity and sampling wavelengths. It then switches the lamp on and prints each
 * pushed signal value for two seconds before stopping and disconnecting.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Example
{
    /// <summary>
    /// Does the CDSystem host's part: connects the OurDete driver to a detector, reads it and prints what it gives
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dete = new OurDete.OurDete();
            dete.Connect(args.Length > 0 ? args[0] : "/tmp/ttyDete");
            var cfg = dete.ReadConfig();
            Console.WriteLine($"Model: {cfg.Model}, SN: {cfg.SN}, hardware: {cfg.HardwareVersion}, firmware: {cfg.FirmwareVersion}");
            dete.InitDeteLampState();
            Console.WriteLine("Wavelengths: " + string.Join(", ", dete.ReadWaveLength()));
            dete.Frequency = 10;
            dete.StartRead();
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 2000)
            {
                // ResolveData gives null when no pushed line is waiting; the 20 ms sleep keeps the
                // loop from spinning while the port's reader thread queues more.
                var data = dete.ResolveData();
                if (null == data)
                {
                    Thread.Sleep(20);
                    continue;
                }

                foreach (var signal in data)
                {
                    Console.WriteLine($"{signal.DateTime:HH:mm:ss.fff} {signal.SignalName}: {signal.Value:F2}");
                }
            }

            dete.StopRead();
            dete.Disconnect();
        }
    }
}
