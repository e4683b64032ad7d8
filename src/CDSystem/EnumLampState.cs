namespace CDSystem.Parameter
{
    /// <summary>
    /// Lamp state
    /// </summary>
    public enum EnumLampState
    {
        Unknown,
        /// <summary>
        /// ReadAutozeroState also gives this enum: Open means zeroed, Close not.
        /// </summary>
        Open,
        Close
    }
}
