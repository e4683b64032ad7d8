namespace CDSystem.Driver.Core.Interface
{
    /// <summary>
    /// Handler of a device's trigger
    /// </summary>
    public delegate void TriggerDelegate();
}
