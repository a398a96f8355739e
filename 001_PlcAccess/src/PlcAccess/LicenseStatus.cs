using System;

namespace PlcAccess
{
    /// <summary>
    /// Status flags of a licence (License.GetFlags, TagBase, PlcEngine). The validator and
    /// LicenseExtensions read two of them under other names than License sets them: MachineCodeMismatch
    /// is MachineMismatch, and Debugger is DebuggerDetected.
    /// </summary>
    [Flags]
    internal enum LicenseStatus
    {
        DebuggerAttached = 1 << 0,
        FixedCount = 1 << 1,
        Readable = 1 << 2,
        RangeInverted = 1 << 3,
        CountMatched = 1 << 4,
        Persistent = 1 << 5,
        Invalid = 1 << 6,
        MachineMismatch = 1 << 7,
        MachineCodeMismatch = MachineMismatch,
        DebuggerDetected = 1 << 8,
        Debugger = DebuggerDetected,
        Expired = 1 << 9,
        ExecutionsExceeded = 1 << 10,
        InstancesExceeded = 1 << 11,
        RuntimeExceeded = 1 << 12,
        CumulativeRuntimeExceeded = 1 << 13,
        UsageDaysExceeded = 1 << 14,
        UniqueUsageDaysExceeded = 1 << 15,
        SubscriptionExpired = 1 << 16,
        Notice = 1 << 17,
        Empty = 1 << 18,
    }
}
