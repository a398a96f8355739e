/// <summary>
/// Outcome of a licence rule. LicenseContext.BuildError treats 0 as "nothing found" and any other
/// value as the reason for its exception, so every passing name is 0.
/// </summary>
internal enum RuleResult
{
    None = 0,
    NoError = None,
    Success = None,
    LicenseIsExpired,
    EvaluationLicenseIsExpired,
    SupportIsExpired,
    MachineCodeInvalid,
    RuntimeExceeded,
    InstancesExceeded,
    FeatureMissing,
    OptionMissing,
    LicenseRevoked,
    Mismatch,
}
