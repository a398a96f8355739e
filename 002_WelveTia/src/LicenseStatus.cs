using System;

/// <summary>
/// Status flags of a licence state provider (StateProviderBase.GetStatusFlags, LicenseManager) as
/// LicenseExtensions tests them.
/// </summary>
[Flags]
internal enum LicenseStatus
{
    DebuggerAttached = 1 << 0,
    Exhausted = 1 << 1,
    Blocked = 1 << 2,
    OverBudget = 1 << 3,
    SecondaryDepleted = 1 << 4,
    PayloadInvalid = 1 << 5,
    TrialExpired = 1 << 6,
    DebuggerDetected = 1 << 7,
    SubscriptionExpired = 1 << 8,
    Empty = 1 << 9,
}
