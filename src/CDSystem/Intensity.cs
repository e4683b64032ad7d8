namespace CDSystem.Parameter
{
    /// <summary>
    /// Light intensity of each channel
    /// </summary>
    public class Intensity
    {
        public float ChannelA { get; set; }
        public float ChannelB { get; set; }
        /// <summary>
        /// Channels beyond the detector's count stay 0; two channels leave C and D at 0.
        /// </summary>
        public float ChannelC { get; set; }
        public float ChannelD { get; set; }
    }
}
