namespace WelveTia.Advanced
{
    /// <summary>
    /// Member info carrying the initial value.
    /// </summary>
    public interface IPlcValueInfo : IPlcMemberInfo, IPlcRelocatable<IPlcMemberInfo>, IPlcRelocatable
    {
        object InitialValue { get; }
    }
}
