namespace CDSystem.Parameter
{
    /// <summary>
    /// Range of a wavelength scan, in nm
    /// </summary>
    public class ScanRange
    {
        public int Start { get; set; }
        /// <summary>
        /// Inclusive, so Start 250 and End 270 give 21 values.
        /// </summary>
        public int End { get; set; }
    }
}
