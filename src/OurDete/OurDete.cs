/*
 * Drives a detector through a text command protocol in COM communication mode. Each public method
 * builds a command of the form "#" + code + a mode letter + "\n", sends it through _sendManager,
 * checks that the reply starts with the echoed code, and reads fields at fixed offsets or between
 * delimiter letters. A null or mismatched reply becomes null, -1, false or EnumLampState.Unknown,
 * depending on the method. StartRead and StopRead turn the absorbance subscription on and off, and
 * ResolveData reads the data it pushes. ResolveData scales those readings by a calibration factor
 * that is loaded from Settings1 in the constructor and saved back through CalibrateFactor.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OurDete
{
    using CDSystem.Driver.Core.Interface;
    using CDSystem.Parameter;

    public class OurDete : DeviceWithSensorBase, IDete
    {
        /// <summary>
        /// 校准系数
        /// </summary>
        private double _factor = 2.0;

        /// <summary>
        /// Errors are logged here only where exceptions are caught, in HaveConnected and
        /// StopAbsorbSubscription.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("CDSystemError");
        /// <summary>
        /// Holds the last subscript frequency read from or written to the device. The Frequency
        /// property reads the base value instead of this field.
        /// </summary>
        private int _frequency = 1;
        public OurDete()
        : base(CommunicateMode.COM, "\n", 1000)
        {
            // Replaces the 2.0 field initializer with the persisted user setting. That setting's
            // declared default is also 2, so a fresh install behaves the same either way.
            _factor = Settings1.Default.CalibrateFactor;
        }

        /// <summary>
        /// 校准系数 计算结果应该是 ad/100 即应该是1代表100, 但实际与1024一致, 故再除2 
        /// </summary>
        public double CalibrateFactor
        {
            get
            {
                return _factor;
            }

            set
            {
                // The value is persisted before the field is updated, so later instances start
                // from the new factor. The field is then re-read from the settings object rather
                // than copied from value.
                Settings1.Default.CalibrateFactor = value;
                Settings1.Default.Save();
                _factor = Settings1.Default.CalibrateFactor;
            }
        }

        public override DeviceConfig ReadConfig()
        {
            // Each of the four identification reads is a separate round trip. A failed read gives
            // an empty string, never null, so every property of the config is always set.
            var cfg = new DeviceConfig();
            cfg.SN = ReadSerialNumber();
            cfg.HardwareVersion = ReadHardwareVersion();
            cfg.FirmwareVersion = ReadSoftwareVersion();
            cfg.Model = ReadDeviceName();
            return cfg;
        }

        /// <summary>
        /// 用#DTr命令获取检测器识别符
        /// </summary>
        public string ReadDeviceName()
        {
            return ReadIdentification("#DTr\n");
        }

        /// <summary>
        /// 用#HWr命令获取硬件版本
        /// </summary>
        public string ReadHardwareVersion()
        {
            return ReadIdentification("#HWr\n");
        }

        /// <summary>
        /// 用#SWr命令获取软件版本
        /// </summary>
        public string ReadSoftwareVersion()
        {
            return ReadIdentification("#SWr\n");
        }

        /// <summary>
        /// 用#SNr命令获取检测器序列号
        /// </summary>
        public string ReadSerialNumber()
        {
            return ReadIdentification("#SNr\n");
        }

        private string ReadIdentification(string cmdStr)
        {
            // Unlike the other commands, this uses Send with an empty second argument and does not
            // check the reply prefix, so the raw reply text is returned as is.
            var buf = _sendManager.Send(cmdStr, string.Empty);
            return null == buf ? string.Empty : buf;
        }

        /// <summary>
        /// 用#STr命令获取检测器状态及参数
        /// </summary>
        /// <returns>被StatusCode封装的返回值 如果找不到, 返回null</returns>
        public StatusCode ReadStatusAndParam()
        {
            var buf = _sendManager.SendWithRespect("#STr\n", "STr");
            if (null == buf || !buf.StartsWith("STr"))
            {
                return null;
            }

            var sc = new StatusCode();
            // After the three-character tag come five two-digit hex bytes at offsets 3, 5, 7, 9
            // and 11. A reply such as STr0A00000000 gives Status 10 and all errors 0, so at least
            // 13 characters are needed.
            sc.Status = Convert.ToByte(buf.Substring(3, 2), 16);
            sc.Err0 = Convert.ToByte(buf.Substring(5, 2), 16);
            sc.Err1 = Convert.ToByte(buf.Substring(7, 2), 16);
            sc.Err2 = Convert.ToByte(buf.Substring(9, 2), 16);
            sc.Err3 = Convert.ToByte(buf.Substring(11, 2), 16);
            return sc;
        }

        /// <summary>
        /// 用#WRr命令获取可选波长范围
        /// </summary>
        public WavelengthRange ReadWaveLengthRange()
        {
            var buf = _sendManager.SendWithRespect("#WRr\n", "WRr");
            if (null == buf || !buf.StartsWith("WRr"))
            {
                return null;
            }

            var range = new WavelengthRange();
            // One character follows the tag and another sits between the numbers. For example, the
            // three digits at 4–6 of WRrX190Y600 give From 190, and those at 8–10 give To 600.
            range.From = Convert.ToInt32(buf.Substring(4, 3));
            range.To = Convert.ToInt32(buf.Substring(8, 3));
            return range;
        }

        /// <summary>
        /// 用#WLr命令读取采样波长
        /// </summary>
        public List<int> ReadWaveLength()
        {
            var lengths = new List<int>();
            var buf = _sendManager.SendWithRespect("#WLr\n", "WLr");
            if (null != buf)
            {
                if (!buf.StartsWith("WLr"))
                {
                    return null;
                }

                // Two channels need 11 characters and four need 19. Any length from 11 to 18
                // returns just the first two wavelengths. A null reply falls through and returns
                // an empty list, not null.
                if (buf.Length < 11)
                {
                    return null;
                }

                lengths.Add(Convert.ToInt32(buf.Substring(4, 3)));
                lengths.Add(Convert.ToInt32(buf.Substring(8, 3)));
                if (buf.Length < 19)
                {
                    return lengths;
                }

                lengths.Add(Convert.ToInt32(buf.Substring(12, 3)));
                lengths.Add(Convert.ToInt32(buf.Substring(16, 3)));
            }

            return lengths;
        }

        /// <summary>
        /// 用#WLw命令写采样波长
        /// </summary> 
        public bool WriteWaveLength(List<int> lengths)
        {
            string[] channel = { "A", "B", "C", "D" };
            string cmd = @"#WLw";
            // Entry i is tagged with the i-th letter A–D, so the list must hold at most four
            // values. For [254, 280] the command is #WLwA254B280\n, with each value zero-padded to
            // three digits.
            for (int i = 0; i < lengths.Count; i++)
            {
                cmd += channel[i] + string.Format("{0:D3}", lengths[i]);
            }

            cmd += "\n";
            var buf = _sendManager.SendWithRespect(cmd, "WLw");
            if (null != buf)
            {
                if (!buf.StartsWith("WLw"))
                {
                    return false;
                }
                else if (buf.Length < 11)
                {
                    // A prefix alone is not enough: the echoed reply must be at least 11
                    // characters to count as success.
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 用#WSr命令读写/X Y
        /// </summary>      
        public ScanRange ReadScanRange()
        {
            var buf = _sendManager.SendWithRespect("#WSr\n", "WSr");
            if (null == buf)
            {
                return null;
            }
            else if (!buf.StartsWith("WSr"))
            {
                return null;
            }

            var scan = new ScanRange();
            scan.Start = Convert.ToInt32(buf.Substring(4, 3));
            scan.End = Convert.ToInt32(buf.Substring(8, 3));
            return scan;
        }

        /// <summary>
        /// 用#WSw命令读写/X Y
        /// </summary>
        public bool WriteScanRange(int start, int end)
        {
            string strCmd = "#WSw";
            // Both ends are zero-padded to three digits. Start 200 and end 400 give
            // #WSwX200Y400\n, and success needs a reply longer than 7 characters that starts with
            // WSw.
            strCmd += "X" + string.Format("{0:D3}", start);
            strCmd += "Y" + string.Format("{0:D3}", end);
            strCmd += "\n";
            var buf = _sendManager.SendWithRespect(strCmd, "WSw");
            if (null != buf)
            {
                if (buf.Length <= 7)
                {
                    return false;
                }
                else if (!buf.StartsWith("WSw"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 用#HFr命令读半宽波长单位代码
        /// </summary>
        public short ReadHalfWidthWavelengthUnitCode()
        {
            var buf = _sendManager.SendWithRespect("#HFr\n", "HFr");
            if (null != buf)
            {
                if (!buf.StartsWith("HFr"))
                {
                    return -1;
                }
                else
                {
                    // The unit code is the two decimal digits right after the tag. For HFr03 it
                    // returns 3. -1 is reserved for a failed read.
                    return Convert.ToInt16(buf.Substring(3, 2));
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 用#HFw命令写半宽波长单位代码
        /// </summary>

        public bool WriteHalfWidthWavelengthUnitCode(short code)
        {
            string strCmd = "#HFw";
            // The code is padded to two digits, so 5 is sent as #HFw05\n. The reply must be at
            // least 5 characters and start with HFw.
            strCmd += string.Format("{0:D2}", code);
            strCmd += "\n";
            var buf = _sendManager.SendWithRespect(strCmd, "HF");
            if (null != buf)
            {
                if (buf.Length < 5)
                {
                    return false;
                }
                else if (!buf.StartsWith("HFw"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 用#SFr命令读取下标频率
        /// </summary>
        public int ReadSubscriptFrequency()
        {
            var buf = _sendManager.SendWithRespect("#SFr\n", "SFr");
            if (null == buf)
            {
                return -1;
            }
            else if (!buf.StartsWith("SFr"))
            {
                return -1;
            }

            // The two decimal digits after the tag are cached in _frequency as well as returned.
            _frequency = Convert.ToInt32(buf.Substring(3, 2));
            return _frequency;
        }

        public event TriggerDelegate TriggerST;

        /// <summary>
        /// 用#SFw命令写下标频率
        /// </summary>
        public bool WriteSubscriptFrequency(int freq)
        {
            // The frequency is padded to two digits, so 5 gives #SFw05\n. The cache is updated
            // only after the device echoes SFw.
            string strCmd = @"#SFw" + string.Format("{0:D2}", freq) + "\n";
            var buf = _sendManager.SendWithRespect(strCmd, "SFw");
            if (null == buf)
            {
                return false;
            }
            else if (!buf.StartsWith("SFw"))
            {
                return false;
            }

            _frequency = freq;
            return true;
        }

        /// <summary>
        /// 用#LLr命令读取光强, 寿命
        /// </summary>
        public IndexAndLifeTime ReadIndexAndLifeTime()
        {
            var buf = _sendManager.SendWithRespect("#LLr\n", "LLr");
            if (null != buf)
            {
                if (buf.Length < 13)
                {
                    return null;
                }

                // Parsing is anchored at the first 'L', which is normally the start of the LLr
                // tag. Both fields are then read relative to that point.
                int index = buf.IndexOf('L');
                if (index < 0)
                {
                    return null;
                }

                string result = buf.Substring(index);
                var indexAndLifeTime = new IndexAndLifeTime();
                int idx;
                // The index is the two characters at 4–5 and the lifetime the six at 7–12. If
                // TryParse fails, that property keeps its default value and the object is still
                // returned.
                if (int.TryParse(result.Substring(4, 2), out idx))
                {
                    indexAndLifeTime.Index = idx;
                }

                float lifetime;
                if (float.TryParse(result.Substring(7, 6), out lifetime))
                {
                    indexAndLifeTime.LifeTime = lifetime;
                }

                return indexAndLifeTime;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 用#TCr命令读响应时间常数单位
        /// </summary>
        public short ReadTimeConstantUnit()
        {
            var buf = _sendManager.SendWithRespect("#TCr\n", "TCr");
            if (null != buf)
            {
                if (!buf.StartsWith("TCr"))
                {
                    return -1;
                }

                return Convert.ToInt16(buf.Substring(3, 2));
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 用#TCw命令写响应时间常数单位
        /// </summary>
        public bool WriteTimeConstantUnit(int unit)
        {
            // Unlike the other write commands, the unit is not zero-padded, so 3 gives #TCw3\n.
            string strCmd = "#TCw" + string.Format("{0:D}", unit) + "\n";
            var buf = _sendManager.SendWithRespect(strCmd, "TC");
            if (null == buf)
            {
                return false;
            }
            else
            {
                return buf.StartsWith("TCw");
            }
        }

        /// <summary>
        /// 用#LPr命令读灯状态
        /// </summary>
        public EnumLampState ReadLampState()
        {
            var buf = _sendManager.SendWithRespect("#LPr\n", "LPr");
            if (null != buf)
            {
                if (!buf.StartsWith("LPr"))
                {
                    return EnumLampState.Unknown;
                }
                else
                {
                    // Only a 'T' in the fourth character means open. Any other character is read
                    // as closed.
                    return buf.Substring(3, 1) == "T" ? EnumLampState.Open : EnumLampState.Close;
                }
            }
            else
            {
                return EnumLampState.Unknown;
            }
        }

        /// <summary>
        /// 用#LPw命令写灯状态
        /// </summary>
        public bool WriteLampState(EnumLampState state)
        {
            string strCmd = @"#LPw" + (EnumLampState.Open == state ? "T" : "F") + "\n";
            var buf = _sendManager.SendWithRespect(strCmd, "LPw");
            if (null == buf)
            {
                return false;
            }
            else
            {
                return buf.StartsWith("LPw");
            }
        }

        /// <summary>
        /// 用#SGw命令发声
        /// </summary>
        public bool GenerateSoundSignal(EnumSignalDuration duration)
        {
            // The enum member's name text is sent after the command code, not its numeric value.
            string cmd = @"#SGw" + duration.ToString() + "\n";
            var buf = _sendManager.SendWithRespect(cmd, "SG");
            if (null == buf)
            {
                return false;
            }
            else
            {
                return buf.StartsWith("SGw");
            }
        }

        /// <summary>
        /// 用#ZRr命令读置零状态
        /// </summary>
        public EnumLampState ReadAutozeroState()
        {
            var buf = _sendManager.SendWithRespect("#ZRr\n", "ZR");
            if (null != buf)
            {
                if (!buf.StartsWith("ZRr"))
                {
                    return EnumLampState.Unknown;
                }
                else
                {
                    // This reuses EnumLampState: Open stands for a 'T' flag and Close for anything
                    // else.
                    return buf.Substring(3, 1) == "T" ? EnumLampState.Open : EnumLampState.Close;
                }
            }
            else
            {
                return EnumLampState.Unknown;
            }
        }

        /// <summary>
        /// 用命令#ZRw执行基线置零
        /// </summary>
        public bool Autozero()
        {
            var buf = _sendManager.SendWithRespect("#ZRw\n", "ZR");
            if (null == buf)
            {
                return false;
            }
            else if (buf.Length != 4)
            {
                return false;
            }
            else if (!buf.StartsWith("ZRw"))
            {
                return false;
            }
            else if (buf.Substring(3, 1) != "T")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 用#ITr命令读A.B光强
        /// </summary>
        public Intensity ReadIntensity()
        {
            var buf = _sendManager.SendWithRespect("#ITr\n", "IT");
            if (null == buf)
            {
                return null;
            }
            else if (!buf.StartsWith("ITr"))
            {
                return null;
            }
            else
            {
                // Splitting on the channel letters and colons turns ITrA100:B200: into ITr, 100,
                // empty, 200, empty. The values sit at the odd indexes, and five parts are needed
                // for two channels.
                string[] temp = buf.Split(new char[] { 'A', 'B', 'C', 'D', ':' });
                if (temp.Length < 5)
                {
                    return null;
                }

                var inten = new Intensity();
                // Raw integers are in hundredths, so 100 becomes 1.0.
                inten.ChannelA = Convert.ToInt32(temp[1]) / 100.0f;
                inten.ChannelB = Convert.ToInt32(temp[3]) / 100.0f;
                // C and D are filled only when the split yields at least nine parts, as in a
                // four-channel reply. Otherwise they keep their defaults.
                if (temp.Length >= 9)
                {
                    inten.ChannelC = Convert.ToInt32(temp[5]) / 100.0f;
                    inten.ChannelD = Convert.ToInt32(temp[7]) / 100.0f;
                }

                return inten;
            }
        }

        /// <summary>
        /// 用#ABs命令开始下标读
        /// </summary>
        public bool StartAbsorbSubscription()
        {
            var buf = _sendManager.SendWithRespect("#ABs\n", "ABs");
            if (null == buf || !buf.StartsWith("ABs"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool SetDH()
        {
            // Called only from HaveConnected, for devices whose name contains Y18. The reply check
            // uses the two-letter prefix DH.
            var buf = _sendManager.SendWithRespect("#DHwT\n", "DH");
            if (null == buf || !buf.StartsWith("DH"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public string DeviceName { get; private set; }

        public override void HaveConnected()
        {
            try
            {
                // ReadIdentification turns a null reply into an empty string, so Contains always
                // receives a string.
                this.DeviceName = this.ReadDeviceName();
                if (this.DeviceName.Contains("Y18"))
                {
                    SetDH();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }

            // Runs even when the name read or SetDH throws, because the catch only logs the
            // message.
            base.HaveConnected();
        }

        /// <summary>
        /// 用#ABu命令终止下标读
        /// </summary>
        public bool StopAbsorbSubscription()
        {
            // The only command method that catches exceptions. Any error is logged and reported as
            // false, so StopRead never throws from the send.
            try
            {
                var buf = _sendManager.SendWithRespect("#ABu\n", "ABu");
                if (null != buf)
                {
                    if (buf.StartsWith("ABu"))
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 用#ITs命令开始光强读
        /// </summary>
        public bool StartIntensitySubscription()
        {
            var buf = _sendManager.SendWithRespect("#ITs\n", "ITs");
            if (null != buf)
            {
                if (buf.StartsWith("ITs"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 用#ITu命令终止光强读
        /// </summary>
        public bool StopIntensitySubscription()
        {
            var buf = _sendManager.SendWithRespect("#ITu\n", "ITu");
            if (null != buf)
            {
                if (buf.StartsWith("ITu"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 用#SAr命令进行下标扫描
        /// </summary>
        public AbsorbScanResult ScanAbsorbance()
        {
            var buf = _sendManager.SendWithRespect("#SAr\n", "SAr");
            if (null != buf)
            {
                if (!buf.StartsWith("SAr"))
                {
                    return null;
                }

                // Splitting on X, Y, Z and colons must give exactly six parts. Part 1 is the hex
                // start, part 2 the hex end, part 3 the hex item count, part 4 the packed hex
                // values, and part 5 the status block.
                string[] res = buf.Split(new char[] { 'X', 'Y', 'Z', ':' });
                if (res.Length != 6)
                {
                    return null;
                }

                var scanRange = new ScanRange() { Start = Convert.ToInt32(res[1], 16), End = Convert.ToInt32(res[2], 16) };
                var itemCount = Convert.ToInt32(res[3], 16);
                // The item count must equal the number of wavelengths in the range. Start 0xC8
                // (200) and end 0xCA (202) give 3, so part 4 is cut into 3 equal-width hex values.
                // An 18-character part 4 gives 6 digits each.
                var wavelengthCount = scanRange.End - scanRange.Start + 1;
                var valueLength = res[4].Length / itemCount;
                if (wavelengthCount != itemCount)
                {
                    return null;
                }

                List<float> lstAbsorbValues = new List<float>();
                for (int i = 0; i < itemCount; i++)
                {
                    int dwAbsorbance = Convert.ToInt32(res[4].Substring(i * valueLength, valueLength), 16);

                    // Bits from 22 upward form an error code: 1 maps to Single.MaxValue and 2 to
                    // Single.MinValue. Any other code decodes normally, with bit 21 as the sign
                    // and the low 21 bits in hundredths. For example, 0x2004B0 has code 0, the
                    // sign bit set and magnitude 1200, giving -12.0.
                    int dwError = dwAbsorbance / 0x400000;
                    int dwSignBit = 0 != (dwAbsorbance & 0x200000) ? -1 : 1;
                    float fAbsorbValue;
                    switch (dwError)
                    {
                        case 1:
                            fAbsorbValue = Single.MaxValue;
                            break;
                        case 2:
                            fAbsorbValue = Single.MinValue;
                            break;
                        default:
                            fAbsorbValue = (dwAbsorbance & 0x1FFFFF) * dwSignBit / 100.0f;
                            break;
                    }

                    lstAbsorbValues.Add(fAbsorbValue);
                }

                // The status bytes start at offset 6 of the last part, each two hex digits. Unlike
                // ReadStatusAndParam, Err3 is not filled here.
                var status = new StatusCode()
                {
                    Status = Convert.ToByte(res[5].Substring(6, 2), 16),
                    Err0 = Convert.ToByte(res[5].Substring(8, 2), 16),
                    Err1 = Convert.ToByte(res[5].Substring(10, 2), 16),
                    Err2 = Convert.ToByte(res[5].Substring(12, 2), 16)
                };
                var absorbScanResult = new AbsorbScanResult()
                {
                    ScanRange = scanRange,
                    ItemCount = itemCount,
                    StatusCode = status,
                    AbsorbValues = lstAbsorbValues
                };
                return absorbScanResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 用#SIr命令进行紫外灯能量扫描
        /// </summary>
        public bool ScanIntensity()
        {
            var buf = _sendManager.SendWithRespect("#SIr\n", "SIr");
            if (null != buf)
            {
                if (buf.StartsWith("SIr"))
                {
                    return true;
                }
            }

            return false;
        }

        public override List<SignalData> ResolveData()
        {
            var dataList = new List<SignalData>();
            DataSon dataSon;
            // Returns null, not an empty list, when no data item is pending or its text is empty
            // or shorter than 4 characters.
            if (!this._sendManager.TryFetchDataSon(out dataSon) || dataSon.Data == string.Empty)
            {
                return null;
            }

            if (dataSon.Data.Length < 4)
            {
                return null;
            }

            // Parsing starts at the last 'A', so only the latest channel-A record in the buffered
            // text is decoded.
            int index = dataSon.Data.LastIndexOf('A');
            if (index < 0)
            {
                return null;
            }

            // A payload such as A1000:B2000: splits into empty, 1000, empty, 2000, empty, putting
            // channel values at indexes 1, 3, 5 and 7.
            string[] result = dataSon.Data.Substring(index).Split(new char[] { 'A', 'B', 'C', 'D', ':' });
            if (result.Length < 5)
            {
                return null;
            }

            double ret;
            if (double.TryParse(result[1], out ret))
            {
                // The reading is scaled by 2 / (100 × factor). With the default factor of 2, a raw
                // value of 1000 gives 1000 × 2 / 200 = 10.0. A field that fails to parse is
                // skipped, not added as zero.
                dataList.Add(new SignalData() { DateTime = dataSon.DateTime, SignalName = SignalEnum.SignalA, Value = ret * 2 / (100 * this.CalibrateFactor) });
            }

            double retb;
            if (double.TryParse(result[3], out retb))
            {
                dataList.Add(new SignalData() { DateTime = dataSon.DateTime, SignalName = SignalEnum.SignalB, Value = retb * 2 / (100 * this.CalibrateFactor) });
            }

            // Fewer than eight parts means only A and B were sent, so the C and D parses are
            // skipped.
            if (result.Length < 8)
            {
                return dataList;
            }

            double retc;
            if (double.TryParse(result[5], out retc))
            {
                dataList.Add(new SignalData() { DateTime = dataSon.DateTime, SignalName = SignalEnum.SignalC, Value = retc * 2 / (100 * this.CalibrateFactor) });
            }

            double retd;
            if (double.TryParse(result[7], out retd))
            {
                dataList.Add(new SignalData() { DateTime = dataSon.DateTime, SignalName = SignalEnum.SignalD, Value = retd * 2 / (100 * this.CalibrateFactor) });
            }

            return dataList;
        }

        public void InitDeteLampState()
        {
            // The lamp is switched on only when it reads as closed. An Unknown state, from a
            // failed read, leaves the lamp alone.
            var state = this.ReadLampState();
            if (EnumLampState.Close == state)
            {
                // 先开灯
                this.WriteLampState(EnumLampState.Open);
            }
        }

        public override int Frequency
        {
            get
            {
                return base.Frequency;
            }

            set
            {
                base.Frequency = value;
                // The base value is stored first and then sent to the device, so the property
                // changes even if the write is not acknowledged.
                this.WriteSubscriptFrequency(base.Frequency);
            }
        }

        public int ReadLampEnergy()
        {
            throw new NotSupportedException();
        }

        public bool WriteLampEnergy(int value)
        {
            throw new NotSupportedException();
        }

        public void TriggerRD()
        {
            throw new NotSupportedException();
        }

        public override bool CheckExist()
        {
            throw new NotSupportedException();
        }

        public override void StartRead()
        {
            // Reading is driven by the absorbance subscription. Once it is started, pushed data is
            // picked up through ResolveData.
            this.StartAbsorbSubscription();
        }

        public override void StopRead()
        {
            this.StopAbsorbSubscription();
        }
    }
}
