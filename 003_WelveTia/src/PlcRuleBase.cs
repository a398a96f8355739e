/*
 * License rule logic. GetLicenseStatus sorts a LicenseContext into a RuleResult, GetErrorMessage
 * turns a RuleResult into a formatted resource message, and CreateException wraps that message in
 * an exception unless the optional factory supplies one. The shared instance from GetInstance is
 * built without a factory. Because CreateException and GetLicenseStatus are virtual, a subclass
 * can replace both the classification and the exception.
 */
using System;

[System.Reflection.Preserve]
internal class PlcRuleBase
{
    private readonly ExceptionFactory createException;

    private static readonly PlcRuleBase defaultValidator;

    static PlcRuleBase()
    {
        defaultValidator = new PlcRuleBase();
    }

    public PlcRuleBase()
    {
    }

    public PlcRuleBase(ExceptionFactory createException) : this()
    {
        this.createException = createException;
    }

    public static PlcRuleBase GetInstance()
    {
        return defaultValidator;
    }

    public static string GetErrorMessage(LicenseContext licence, RuleResult reason)
    {
        // The generic invalid-license message covers every reason not matched below, including
        // None and LicenseRevoked.
        string formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid;
        if (reason == RuleResult.LicenseIsExpired)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired;
        }
        else if (reason == RuleResult.EvaluationLicenseIsExpired)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired_InEvaluation;
        }
        else if (reason == RuleResult.SupportIsExpired)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseSupportIsExpired;
        }
        else if (reason == RuleResult.MachineCodeInvalid)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_MachineCodeInvalid;
        }
        else if (reason == RuleResult.RuntimeExceeded)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_RuntimeExceeded;
        }
        else if (reason == RuleResult.InstancesExceeded)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_InstancesExceeded;
        }
        else if (reason == RuleResult.FeatureMissing)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseFeatureIsMissing;
        }
        else if (reason == RuleResult.OptionMissing)
        {
            formatString = Lorvirix.Licensing.LicenseValidatorResources.LicenseOptionIsMissing;
        }

        // {0} in the format string receives the license description and {1} receives this extra
        // text; a different text is used when the internal state is LicenseMode.Guid.
        string additionalInfo = StringResolver.GetString(1596903519);
        if (licence.GetInternalState() == LicenseMode.Guid)
        {
            additionalInfo = StringResolver.GetString(1596903867);
        }
        return string.Format(
            System.Globalization.CultureInfo.InvariantCulture,
            formatString,
            licence.GetDescription(), additionalInfo);
    }

    public virtual Exception CreateException(LicenseContext license, RuleResult reason)
    {
        // A missing factory or a factory returning null both fall back to a LicenseException
        // carrying the formatted message.
        Exception response = this.createException?.Invoke(license, reason);
        if (response == null)
        {
            response = new System.ComponentModel.LicenseException(typeof(System.Nullable), null, GetErrorMessage(license, reason));
        }

        return response;
    }

    public virtual RuleResult GetLicenseStatus(LicenseContext license)
    {
        // Checks run in order and the first match wins: an expired license gives SupportIsExpired
        // even if it is also restricted. Only an unrestricted license with no linked state reaches
        // the flag checks. A license that passes every check, or one with linked state, returns
        // None.
        RuleResult reason = RuleResult.None;
        if (license.IsExpired())
        {
            reason = RuleResult.SupportIsExpired;
        }
        else if (license.IsRestricted())
        {
            if (license.IsSteady())
            {
                reason = RuleResult.EvaluationLicenseIsExpired;
            }
            else
            {
                reason = RuleResult.LicenseIsExpired;
            }
        }
        else if (!license.HasLinkedState())
        {
            PlcAccessFlags rc = license.GetStatusFlags();
            // Flags are checked in priority order, so a status with both RuntimeExceeded and
            // InstancesExceeded reports RuntimeExceeded; if none of the three flags is set, the
            // result is LicenseRevoked.
            if ((rc & PlcAccessFlags.MachineRevoked) == PlcAccessFlags.MachineRevoked)
            {
                reason = RuleResult.MachineCodeInvalid;
            }
            else if ((rc & PlcAccessFlags.RuntimeExceeded) == PlcAccessFlags.RuntimeExceeded)
            {
                reason = RuleResult.RuntimeExceeded;
            }
            else if ((rc & PlcAccessFlags.InstancesExceeded) == PlcAccessFlags.InstancesExceeded)
            {
                reason = RuleResult.InstancesExceeded;
            }
            else
            {
                reason = RuleResult.LicenseRevoked;
            }
        }

        return reason;
    }
}
