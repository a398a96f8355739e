using System;

/// <summary>
/// Status flags of a licence record (LicenseRecord.GetStatusFlags), with Expired added by
/// LicenseContext and the three limit flags PlcRuleBase turns into its messages. LicenseEntry's
/// evaluation names the same flags after its limits (the aliases) and adds the limits of its own.
/// </summary>
[Flags]
internal enum PlcAccessFlags
{
    DebuggerAttached = 1 << 0,
    Restricted = 1 << 1,
    SteadyRestricted = 1 << 2,
    AboveBase = 1 << 3,
    TopLimitReached = 1 << 4,
    NotLocal = 1 << 5,
    Expired = 1 << 6,
    MachineRevoked = 1 << 7,
    RuntimeExceeded = 1 << 8,
    InstancesExceeded = 1 << 9,
    Missing = 1 << 10,
    BoundLimitExceeded = 1 << 11,
    CountLimitExceeded = 1 << 12,
    FirstRunLimitExceeded = 1 << 13,
    RemainingDaysExceeded = 1 << 14,
    Notice = DebuggerAttached,
    InvalidSignature = MachineRevoked,
    ElapsedLimitExceeded = RuntimeExceeded,
    GraceLimitExceeded = InstancesExceeded,
}
