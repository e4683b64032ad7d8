namespace CDSystem.Parameter
{
    /// <summary>
    /// Duration of a sound signal
    /// </summary>
    public enum EnumSignalDuration
    {
        Short,
        /// <summary>
        /// The name travels as text: Long is sent as #SGwLong.
        /// </summary>
        Long
    }
}
