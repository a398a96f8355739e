namespace PlcAccess
{
    /// <summary>
    /// Result of a licence check (LicenseValidator and its match rules); Valid passes. The rules
    /// report a missing feature as MissingFeature and the message reads it as FeatureMissing.
    /// </summary>
    internal enum LicenseCheckInfo
    {
        Valid = 0,
        Invalid,
        Expired,
        SubscriptionExpired,
        EvaluationExpired,
        SupportExpired,
        MachineCodeInvalid,
        RuntimeExceeded,
        InstancesExceeded,
        FeatureMissing,
        MissingFeature = FeatureMissing,
        OptionMissing,
    }
}
