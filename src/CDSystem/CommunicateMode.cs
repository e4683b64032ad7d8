namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// How a device is reached
    /// </summary>
    public enum CommunicateMode
    {
        /// <summary>
        /// SendManager opens a SerialPort by name.
        /// </summary>
        COM
    }
}
