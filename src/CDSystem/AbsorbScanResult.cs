using System.Collections.Generic;

namespace CDSystem.Parameter
{
    /// <summary>
    /// Result of an absorbance scan
    /// </summary>
    public class AbsorbScanResult
    {
        public ScanRange ScanRange { get; set; }
        /// <summary>
        /// One value a nanometre, both ends included: 250 to 270 gives 21.
        /// </summary>
        public int ItemCount { get; set; }
        public StatusCode StatusCode { get; set; }
        /// <summary>
        /// float.MaxValue marks an over-range point, as every point is with the lamp off.
        /// </summary>
        public List<float> AbsorbValues { get; set; }
    }
}
