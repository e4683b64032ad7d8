namespace CDSystem.Parameter
{
    /// <summary>
    /// Lamp index and the hours it has burnt
    /// </summary>
    public class IndexAndLifeTime
    {
        public int Index { get; set; }
        /// <summary>
        /// A reply LLr:01:0123.4 gives Index 1 and LifeTime 123.4.
        /// </summary>
        public float LifeTime { get; set; }
    }
}
