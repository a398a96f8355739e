namespace WelveTia.Advanced
{
    /// <summary>
    /// Exposes the last status of the implementer.
    /// </summary>
    public interface IPlcStatusProvider
    {
        PlcStatus Status { get; }
    }
}
