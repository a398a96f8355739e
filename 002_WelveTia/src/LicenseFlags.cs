using System;

/// <summary>
/// Status flags of an activation licence (ActivationLicense.Evaluate). The validator
/// (LicenseExceptionFactory) asks for the machine, run-time and instance flags under other names
/// than Evaluate sets them: the machine code is the signature, the maximum run time the elapsed
/// limit and the maximum instance count the grace limit, so those names share one value.
/// </summary>
[Flags]
internal enum LicenseFlags
{
    Missing = 1 << 0,
    InvalidSignature = 1 << 1,
    InvalidMachine = InvalidSignature,
    Expired = 1 << 2,
    BoundLimitExceeded = 1 << 3,
    GraceLimitExceeded = 1 << 4,
    InstancesExceeded = GraceLimitExceeded,
    ElapsedLimitExceeded = 1 << 5,
    RuntimeExceeded = ElapsedLimitExceeded,
    CountLimitExceeded = 1 << 6,
    FirstRunLimitExceeded = 1 << 7,
    RemainingDaysExceeded = 1 << 8,
    Notice = 1 << 9,
    Empty = 1 << 10,
}
