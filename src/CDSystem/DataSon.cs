using System;

namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// A line that a device pushed by itself, with the time it arrived
    /// </summary>
    public class DataSon
    {
        public string Data { get; set; }
        /// <summary>
        /// Local time the reader thread took the line, not when the device sent it.
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
