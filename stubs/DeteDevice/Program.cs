// Stand-in for the OurDete UV/VIS absorbance detector, which is a device and is not part of this project.
// It reads one command a line on standard input and writes each reply as a line on standard output,
// through the raw file descriptors, since .NET's console echoes what it reads from a terminal and writes set-up codes to it,
// so that socat joins it to a pseudo-terminal that the driver opens as its serial port.
// Arguments: the model name it reports (default Y18-UVD) and its number of channels, 2 or 4 (default 2).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace DeteDevice
{
    public static class Program
    {
        private const int MinWavelength = 190;
        private const int MaxWavelength = 800;

        private static readonly StreamWriter Output = new StreamWriter(new FileStream(new SafeFileHandle(1, false), FileAccess.Write)) { AutoFlush = true, NewLine = "\n" };
        private static readonly StreamWriter Log = new StreamWriter(new FileStream(new SafeFileHandle(2, false), FileAccess.Write)) { AutoFlush = true, NewLine = "\n" };
        private static readonly Stopwatch SinceAbsorbStart = Stopwatch.StartNew();
        private static readonly int[] Wavelengths = { 254, 280, 214, 360 };
        private static readonly double[] Zero = new double[4];
        private static string _model = "Y18-UVD";
        private static int _channels = 2;
        private static int _scanStart = MinWavelength;
        private static int _scanEnd = 400;
        private static int _halfWidth = 5;
        private static int _frequency = 1;
        private static int _timeConstant = 3;
        private static bool _lampOn;
        private static double _lampHours = 123.4;
        private static DateTime _lampOnSince;
        private static bool _zeroed;
        private static bool _pushAbsorbance;
        private static bool _pushIntensity;

        public static void Main(string[] args)
        {
            _model = args.Length > 0 ? args[0] : _model;
            _channels = args.Length > 1 ? int.Parse(args[1]) : _channels;
            new Thread(Push) { IsBackground = true }.Start();
            Log.WriteLine($"DeteDevice {_model} with {_channels} channels ready");
            var input = new StreamReader(new FileStream(new SafeFileHandle(0, false), FileAccess.Read));
            string line;
            while (null != (line = input.ReadLine()))
            {
                Log.WriteLine(line);
                var reply = Answer(line.Trim());
                if (null != reply)
                {
                    Write(reply);
                }
            }
        }

        /// <summary>
        /// The reply to one command, null for none
        /// </summary>
        private static string Answer(string cmd)
        {
            var echo = cmd.TrimStart('#');
            Match m;
            switch (cmd)
            {
                case "#DTr": return _model;
                case "#HWr": return "HW1.2";
                case "#SWr": return "SW2.05";
                case "#SNr": return "UVD20260042";
                case "#STr": return $"STr{Status():X2}00000000";
                case "#WRr": return $"WRr:{MinWavelength}-{MaxWavelength}";
                case "#WLr": return "WLr" + Channels((i, c) => $"{c}{Wavelengths[i]:D3}", "");
                case "#WSr": return $"WSrX{_scanStart:D3}Y{_scanEnd:D3}";
                case "#HFr": return $"HFr{_halfWidth:D2}";
                case "#SFr": return $"SFr{_frequency:D2}";
                case "#TCr": return $"TCr{_timeConstant:D2}";
                case "#LLr": return $"LLr:01:{LampHours():0000.0}";
                case "#LPr": return _lampOn ? "LPrT" : "LPrF";
                case "#ZRr": return _zeroed ? "ZRrT" : "ZRrF";
                case "#ITr": return "ITr" + Intensities();
                case "#SAr": return ScanLine();
                case "#SIr": return "SIr";
                case "#DHwT": return "DHwT";
                case "#LPwT":
                    _lampOnSince = _lampOn ? _lampOnSince : DateTime.Now;
                    _lampOn = true;
                    return echo;
                case "#LPwF":
                    _lampHours = LampHours();
                    _lampOn = false;
                    return echo;
                case "#ZRw":
                    for (int i = 0; i < Zero.Length; i++)
                    {
                        Zero[i] = Absorbance(Wavelengths[i]);
                    }

                    _zeroed = true;
                    return "ZRwT";
                case "#ITs":
                case "#ITu":
                    _pushIntensity = cmd == "#ITs";
                    return echo;
                case "#ABs":
                case "#ABu":
                    _pushAbsorbance = cmd == "#ABs";
                    if (_pushAbsorbance)
                    {
                        SinceAbsorbStart.Restart();
                    }

                    return echo;
            }

            if ((m = Regex.Match(cmd, @"^#WLw((?:[A-D]\d{3})+)$")).Success)
            {
                var pairs = Regex.Matches(m.Groups[1].Value, @"([A-D])(\d{3})").Select(p => (Index: p.Groups[1].Value[0] - 'A', Length: int.Parse(p.Groups[2].Value))).ToList();
                if (pairs.Any(p => p.Index >= _channels || p.Length < MinWavelength || p.Length > MaxWavelength))
                {
                    return null;
                }

                pairs.ForEach(p => Wavelengths[p.Index] = p.Length);
                return echo;
            }

            if ((m = Regex.Match(cmd, @"^#WSwX(\d{3})Y(\d{3})$")).Success)
            {
                _scanStart = int.Parse(m.Groups[1].Value);
                _scanEnd = int.Parse(m.Groups[2].Value);
                return echo;
            }

            if ((m = Regex.Match(cmd, @"^#(HF|SF|TC)w(\d{1,2})$")).Success)
            {
                var value = int.Parse(m.Groups[2].Value);
                _halfWidth = m.Groups[1].Value == "HF" ? value : _halfWidth;
                _frequency = m.Groups[1].Value == "SF" ? Math.Max(value, 1) : _frequency;
                _timeConstant = m.Groups[1].Value == "TC" ? value : _timeConstant;
                return echo;
            }

            if (cmd == "#SGwShort" || cmd == "#SGwLong")
            {
                Log.WriteLine("beep " + cmd.Substring(4));
                return echo;
            }

            return null;
        }

        /// <summary>
        /// Pushes absorbance and intensity lines, as subscribed, at the set rate
        /// </summary>
        private static void Push()
        {
            while (true)
            {
                Thread.Sleep(1000 / _frequency);
                if (_pushAbsorbance)
                {
                    Write(Channels((i, c) => $"{c}{(int)((Absorbance(Wavelengths[i]) - Zero[i]) * 100)}"));
                }

                if (_pushIntensity)
                {
                    Write(Intensities());
                }
            }
        }

        private static void Write(string line)
        {
            lock (Output)
            {
                Output.WriteLine(line);
            }
        }

        private static string Channels(Func<int, char, string> item, string separator = ":")
        {
            return string.Concat(Enumerable.Range(0, _channels).Select(i => item(i, (char)('A' + i)) + separator));
        }

        /// <summary>
        /// Relative absorbance of the sample at a wavelength
        /// </summary>
        private static double Spectrum(int wavelength)
        {
            return Math.Exp(-Math.Pow((wavelength - 260) / 60.0, 2));
        }

        /// <summary>
        /// Absorbance in mAU: a small baseline and a peak one second after #ABs
        /// </summary>
        private static double Absorbance(int wavelength)
        {
            var t = SinceAbsorbStart.Elapsed.TotalSeconds;
            return Spectrum(wavelength) * (10 + 800 * Math.Exp(-Math.Pow((t - 1) / 0.25, 2)));
        }

        /// <summary>
        /// Light that reaches the sensor: the lamp's light less what the sample absorbs
        /// </summary>
        private static double Intensity(int wavelength)
        {
            return _lampOn ? 20000 / (1 + Math.Abs(wavelength - 250) / 100.0) * Math.Pow(10, -Absorbance(wavelength) / 1000) : 0;
        }

        /// <summary>
        /// Each channel's intensity times 100
        /// </summary>
        private static string Intensities()
        {
            return Channels((i, c) => $"{c}{(int)(Intensity(Wavelengths[i]) * 100)}");
        }

        /// <summary>
        /// The status byte: 01 with the lamp on, 10 once zeroed
        /// </summary>
        private static int Status()
        {
            return (_lampOn ? 1 : 0) | (_zeroed ? 0x10 : 0);
        }

        private static double LampHours()
        {
            return _lampHours + (_lampOn ? (DateTime.Now - _lampOnSince).TotalHours : 0);
        }

        /// <summary>
        /// One scan of the scan range, a value a nanometre
        /// </summary>
        private static string ScanLine()
        {
            var count = _scanEnd - _scanStart + 1;
            var values = string.Concat(Enumerable.Range(_scanStart, count).Select(w => (_lampOn ? (int)(Absorbance(w) * 100) : 0x400000).ToString("X6")));
            return $"SArX{_scanStart:X}Y{_scanEnd:X}Z{count:X}:{values}:000000{Status():X2}000000";
        }
    }
}
