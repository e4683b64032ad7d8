namespace CDSystem.Parameter
{
    /// <summary>
    /// Signal channels
    /// </summary>
    public enum SignalEnum
    {
        SignalA,
        SignalB,
        SignalC,
        /// <summary>
        /// Only as many signals come as the detector has channels; two give A and B.
        /// </summary>
        SignalD
    }
}
