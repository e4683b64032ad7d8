namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// A detector
    /// </summary>
    public interface IDete
    {
    }
}
