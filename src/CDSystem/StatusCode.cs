namespace CDSystem.Parameter
{
    /// <summary>
    /// Status byte and error bytes of a device
    /// </summary>
    public class StatusCode
    {
        /// <summary>
        /// 0x01 with the lamp on, 0x10 once zeroed, 0x11 for both.
        /// </summary>
        public byte Status { get; set; }
        public byte Err0 { get; set; }
        public byte Err1 { get; set; }
        public byte Err2 { get; set; }
        public byte Err3 { get; set; }
    }
}
