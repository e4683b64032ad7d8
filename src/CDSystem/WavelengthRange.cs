namespace CDSystem.Parameter
{
    /// <summary>
    /// Range of wavelengths a detector takes, in nm
    /// </summary>
    public class WavelengthRange
    {
        public int From { get; set; }
        /// <summary>
        /// Both ends in nm as the detector reports them, for example 190 to 800.
        /// </summary>
        public int To { get; set; }
    }
}
