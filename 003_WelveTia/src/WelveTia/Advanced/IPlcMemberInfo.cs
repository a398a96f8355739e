namespace WelveTia.Advanced
{
    public interface IPlcMemberInfo : IPlcRelocatable<IPlcMemberInfo>, IPlcRelocatable
    {
        PlcName Name { get; }

        PlcType Type { get; }

        /// <summary>
        /// Produces a member bound to an absolute identity.
        /// </summary>
        IPlcMemberInfo MakeAbsoluteMember( PlcIdentity identity );
    }
}
