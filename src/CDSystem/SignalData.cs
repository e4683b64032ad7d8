using System;

namespace CDSystem.Parameter
{
    /// <summary>
    /// One value of one signal
    /// </summary>
    public class SignalData
    {
        public DateTime DateTime { get; set; }
        public SignalEnum SignalName { get; set; }
        /// <summary>
        /// raw * 2 / (100 * CalibrateFactor); with factor 2, a raw 990 gives 9.90.
        /// </summary>
        public double Value { get; set; }
    }
}
