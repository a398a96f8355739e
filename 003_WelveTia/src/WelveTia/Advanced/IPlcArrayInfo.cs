namespace WelveTia.Advanced
{
    /// <summary>
    /// Member metadata describing an array with a fixed Length.
    /// </summary>
    public interface IPlcArrayInfo : IPlcMemberInfo, IPlcRelocatable<IPlcMemberInfo>, IPlcRelocatable
    {
        int Length { get; }

    }
}
