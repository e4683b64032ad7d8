using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CDSystem.Parameter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OurDete.Tests
{
    /// <summary>
    /// Drives OurDete as the host does, against the stand-in detector
    /// </summary>
    public class OurDeteTests
    {
        private static void WithDete(Action<OurDete, DeteStandIn> job, string model = "Y18-UVD", int channels = 2)
        {
            using (var device = new DeteStandIn(model, channels))
            {
                var dete = new OurDete();
                dete.Connect(device.Port);
                try
                {
                    job(dete, device);
                }
                finally
                {
                    dete.Disconnect();
                }
            }
        }

        /// <summary>
        /// Every SignalData that ResolveData gives while reading for the given time
        /// </summary>
        private static List<SignalData> Acquire(OurDete dete, DeteStandIn device, int milliseconds)
        {
            var data = new List<SignalData>();
            dete.Frequency = 10;
            dete.StartRead();
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                // ResolveData gives null when nothing is queued, so an empty list is added
                // instead.
                data.AddRange(dete.ResolveData() ?? new List<SignalData>());
                Thread.Sleep(20);
            }

            dete.StopRead();
            device.Received("#ABu");
            return data;
        }

        [Theory]
        [InlineData("Y18-UVD", true)]
        [InlineData("UVD-200", false)]
        public void ConnectReadsTheModelAndSetsDhOnY18(string model, bool dh)
        {
            WithDete((dete, device) =>
            {
                Assert.Equal(model, dete.DeviceName);
                dete.ReadSerialNumber();
                Assert.Equal(dh, device.Received("#SNr").Contains("#DHwT"));
            }, model);
        }

        [Fact]
        public void ReadConfigGivesTheIdentity()
        {
            WithDete((dete, device) =>
            {
                var cfg = dete.ReadConfig();
                Assert.Equal(("UVD20260042", "HW1.2", "SW2.05", "Y18-UVD"), (cfg.SN, cfg.HardwareVersion, cfg.FirmwareVersion, cfg.Model));
            });
        }

        [Fact]
        public void StatusFollowsTheLamp()
        {
            WithDete((dete, device) =>
            {
                Assert.Equal(0, dete.ReadStatusAndParam().Status);
                Assert.True(dete.WriteLampState(EnumLampState.Open));
                var status = dete.ReadStatusAndParam();
                Assert.Equal((1, 0, 0, 0, 0), (status.Status, status.Err0, status.Err1, status.Err2, status.Err3));
            });
        }

        [Fact]
        public void ReadsTheWavelengthRange()
        {
            WithDete((dete, device) =>
            {
                var range = dete.ReadWaveLengthRange();
                Assert.Equal((190, 800), (range.From, range.To));
            });
        }

        [Fact]
        public void SamplingWavelengthsAreWrittenAndReadBack()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.WriteWaveLength(new List<int> { 230, 300 }));
                Assert.Equal(new List<int> { 230, 300 }, dete.ReadWaveLength());
            });
        }

        [Fact]
        public void ScanRangeIsWrittenAndReadBack()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.WriteScanRange(200, 350));
                var range = dete.ReadScanRange();
                Assert.Equal((200, 350), (range.Start, range.End));
            });
        }

        [Fact]
        public void HalfWidthUnitCodeIsWrittenAndReadBack()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.WriteHalfWidthWavelengthUnitCode(7));
                Assert.Equal(7, dete.ReadHalfWidthWavelengthUnitCode());
            });
        }

        [Fact]
        public void FrequencyIsWrittenAndReadBack()
        {
            WithDete((dete, device) =>
            {
                dete.Frequency = 5;
                Assert.Equal(5, dete.ReadSubscriptFrequency());
            });
        }

        [Fact]
        public void ReadsLampIndexAndLifeTime()
        {
            WithDete((dete, device) =>
            {
                var lamp = dete.ReadIndexAndLifeTime();
                Assert.Equal(1, lamp.Index);
                Assert.Equal(123.4, lamp.LifeTime, 0.01);
            });
        }

        [Fact]
        public void TimeConstantUnitIsWrittenAndReadBack()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.WriteTimeConstantUnit(4));
                Assert.Equal(4, dete.ReadTimeConstantUnit());
            });
        }

        [Fact]
        public void InitDeteLampStateSwitchesTheLampOn()
        {
            WithDete((dete, device) =>
            {
                Assert.Equal(EnumLampState.Close, dete.ReadLampState());
                dete.InitDeteLampState();
                Assert.Equal(EnumLampState.Open, dete.ReadLampState());
                Assert.True(dete.WriteLampState(EnumLampState.Close));
                Assert.Equal(EnumLampState.Close, dete.ReadLampState());
            });
        }

        [Fact]
        public void GeneratesASoundSignal()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.GenerateSoundSignal(EnumSignalDuration.Long));
                device.Received("beep Long");
            });
        }

        [Fact]
        public void AutozeroSetsItsState()
        {
            WithDete((dete, device) =>
            {
                Assert.Equal(EnumLampState.Close, dete.ReadAutozeroState());
                Assert.True(dete.Autozero());
                Assert.Equal(EnumLampState.Open, dete.ReadAutozeroState());
            });
        }

        [Fact]
        public void ReadsChannelIntensities()
        {
            WithDete((dete, device) =>
            {
                // With the lamp off every intensity is 0, so the lamp is switched on first.
                dete.InitDeteLampState();
                var intensity = dete.ReadIntensity();
                Assert.True(intensity.ChannelA > 0 && intensity.ChannelB > 0);
                Assert.Equal(0, intensity.ChannelC);
            });
        }

        [Fact]
        public void IntensitySubscriptionStartsAndStops()
        {
            WithDete((dete, device) =>
            {
                Assert.True(dete.StartIntensitySubscription());
                Assert.True(dete.StopIntensitySubscription());
            });
        }

        [Fact]
        public void AcquiresAbsorbanceThatRisesAndFallsWithThePeak()
        {
            WithDete((dete, device) =>
            {
                var values = Acquire(dete, device, 2500).Where(d => d.SignalName == SignalEnum.SignalA).Select(d => d.Value).ToList();
                Assert.True(values.Max() > 500 && values.Last() < 20, string.Join(" ", values));
            });
        }

        [Fact]
        public void ScansAbsorbanceOverTheScanRange()
        {
            WithDete((dete, device) =>
            {
                dete.InitDeteLampState();
                Assert.True(dete.Autozero());
                Assert.True(dete.WriteScanRange(250, 270));
                var scan = dete.ScanAbsorbance();
                // 250 to 270 nm gives 21 values, and status 0x11 is lamp on (01) plus zeroed (10).
                Assert.Equal((250, 270, 21, 0x11), (scan.ScanRange.Start, scan.ScanRange.End, scan.ItemCount, (int)scan.StatusCode.Status));
                Assert.Equal(21, scan.AbsorbValues.Count);
                Assert.All(scan.AbsorbValues, v => Assert.InRange(v, 0.1f, 1000f));
                Assert.Equal(scan.AbsorbValues.Max(), scan.AbsorbValues[10]);
            });
        }

        [Fact]
        public void ScansLampEnergy()
        {
            WithDete((dete, device) => Assert.True(dete.ScanIntensity()));
        }

        [Fact]
        public void CalibrationFactorIsKeptAndScalesTheData()
        {
            // Setting the factor on a separate instance and reading it back through the one
            // WithDete makes shows that the factor is kept beyond a single instance.
            new OurDete().CalibrateFactor = 4;
            try
            {
                WithDete((dete, device) =>
                {
                    Assert.Equal(4, dete.CalibrateFactor);
                    // Acquire runs 2.5 s, well past the peak, so the last SignalA value is the
                    // baseline. The expected 4.95 is half the 9.90 that a factor of 2 gives.
                    var baseline = Acquire(dete, device, 2500).Last(d => d.SignalName == SignalEnum.SignalA);
                    // past its peak the stand-in sends its baseline at 254 nm, 9.90 mAU, as 990
                    Assert.Equal(990 * 2 / (100 * 4.0), baseline.Value, 6);
                });
            }
            finally
            {
                // Puts the factor back to 2 for the tests that follow, even when this one fails.
                new OurDete().CalibrateFactor = 2;
            }
        }

        [Theory]
        [InlineData(2)]
        [InlineData(4)]
        public void ChannelCountSetsWavelengthsAndSignals(int channels)
        {
            WithDete((dete, device) =>
            {
                Assert.Equal(channels, dete.ReadWaveLength().Count);
                Assert.Equal(channels, Acquire(dete, device, 1200).Select(d => d.SignalName).Distinct().Count());
            }, channels: channels);
        }

        [Fact]
        public void WavelengthOutsideTheRangeIsRefused()
        {
            WithDete((dete, device) =>
            {
                Assert.False(dete.WriteWaveLength(new List<int> { 999, 280 }));
                Assert.Equal(new List<int> { 254, 280 }, dete.ReadWaveLength());
            });
        }

        [Fact]
        public void ResolveDataWithNothingWaitingGivesNull()
        {
            WithDete((dete, device) => Assert.Null(dete.ResolveData()));
        }

        [Fact]
        public void ScanWithTheLampOffIsOverRange()
        {
            WithDete((dete, device) => Assert.All(dete.ScanAbsorbance().AbsorbValues, v => Assert.Equal(float.MaxValue, v)));
        }
    }
}
