namespace CDSystem.Parameter
{
    /// <summary>
    /// Identity of a device
    /// </summary>
    public class DeviceConfig
    {
        public string SN { get; set; }
        public string HardwareVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public string Model { get; set; }
    }
}
