/*
 * Turns the license state of an IPredicate into a Decision, and into an exception that carries a
 * formatted message. DetermineState ranks the license conditions, and GetMessage picks a resource
 * format for a Decision. CreateException lets an optional callback supply the exception and
 * otherwise builds a LicenseException from GetMessage. GetState and CreateException are virtual,
 * so a derived factory can change how state is judged while keeping the message and exception
 * path. The static constructor creates one shared default instance, which has no callback.
 */
using System;
using System.Globalization;
using Lorvirix.Licensing;

#pragma warning disable CA1032

[System.Reflection.Preserve]
internal class LicenseExceptionFactory
{
    /// <summary>
    /// Optional callback. When it is null, or when it returns null, CreateException builds its own
    /// exception.
    /// </summary>
    private readonly LicenseExceptionCallback exception;

    private readonly static LicenseExceptionFactory defaultFactory;

    static LicenseExceptionFactory()
    {
        defaultFactory = new LicenseExceptionFactory();
    }

    public LicenseExceptionFactory()
    { }

    public LicenseExceptionFactory(LicenseExceptionCallback exception)
        : this()
    {
        this.exception = exception;
    }

    /// <summary>
    /// Returns the singleton default instance of <see cref="LicenseExceptionFactory" />.
    /// </summary>
    /// <returns></returns>
    public static LicenseExceptionFactory Instance()
    {
        return defaultFactory;
    }

    /// <summary>
    /// Checks run in a fixed priority: support expiry ranks above expiry, and expiry ranks above an
    /// unlicensed state. A license that is both support-expired and expired yields SupportExpired.
    /// An expired license still in evaluation yields Evaluation rather than Expired.
    /// </summary>
    public static Decision DetermineState(IPredicate licensable)
    {
        Guard.NotNull(licensable, ResourceStrings2.GetString(-1955391796), false);

        Decision state = Decision.Valid;

        if (licensable.IsSupportExpired())
        {
            state = Decision.SupportExpired;
        }
        else if (licensable.IsExpired())
        {
            if (licensable.IsInEvaluation())
            {
                state = Decision.Evaluation;
            }
            else
            {
                state = Decision.Expired;
            }
        }
        else if (!licensable.IsLicensed())
        {
            // When the license is unlicensed, the flags are tested in order. Flags holding both
            // InvalidMachine and RuntimeExceeded give InvalidMachine, and no matching flag gives
            // Invalid.
            LicenseFlags flags = licensable.GetFlags();
            if ((flags & LicenseFlags.InvalidMachine) == LicenseFlags.InvalidMachine)
            {
                state = Decision.InvalidMachine;
            }
            else if ((flags & LicenseFlags.RuntimeExceeded) == LicenseFlags.RuntimeExceeded)
            {
                state = Decision.RuntimeExceeded;
            }
            else if ((flags & LicenseFlags.InstancesExceeded) == LicenseFlags.InstancesExceeded)
            {
                state = Decision.InstancesExceeded;
            }
            else
            {
                state = Decision.Invalid;
            }
        }

        return state;
    }

    #region GetMessage
    /// <summary>
    /// Any status without its own branch, including Valid, keeps the generic invalid-license
    /// format. DetermineState never returns InvalidFeatures or InvalidOption;
    /// RequirementExceptionFactory is what returns InvalidOption.
    /// </summary>
    public static string GetMessage(IPredicate licensable, Decision status)
    {
        string format = LicenseValidatorResources.LicenseIsInvalid;

        if (status == Decision.Expired)
        {
            format = LicenseValidatorResources.LicenseIsExpired;
        }
        else if (status == Decision.Evaluation)
        {
            format = LicenseValidatorResources.LicenseIsExpired_InEvaluation;
        }
        else if (status == Decision.SupportExpired)
        {
            format = LicenseValidatorResources.LicenseSupportIsExpired;
        }
        else if (status == Decision.InvalidMachine)
        {
            format = LicenseValidatorResources.LicenseIsInvalid_MachineCodeInvalid;
        }
        else if (status == Decision.RuntimeExceeded)
        {
            format = LicenseValidatorResources.LicenseIsInvalid_RuntimeExceeded;
        }
        else if (status == Decision.InstancesExceeded)
        {
            format = LicenseValidatorResources.LicenseIsInvalid_InstancesExceeded;
        }
        else if (status == Decision.InvalidFeatures)
        {
            format = LicenseValidatorResources.LicenseFeatureIsMissing;
        }
        else if (status == Decision.InvalidOption)
        {
            format = LicenseValidatorResources.LicenseOptionIsMissing;
        }

        // The second format argument depends on the license origin, with a separate resource text
        // for OEM licenses.
        var additionalInfo = ResourceStrings2.GetString(-1955391949);
        if (licensable.GetOrigin() == LicenseOrigin.Oem)
        {
            additionalInfo = ResourceStrings2.GetString(-1955391401);
        }

        // The format receives the product name as argument 0 and the origin-dependent text as
        // argument 1.
        return string.Format(CultureInfo.InvariantCulture, format, licensable.GetProductName(), additionalInfo);
    }
    #endregion

    /// <summary>
    /// Returns an exception for the specified <paramref name="licensable" /> with the specified 
    /// <paramref name="status" />.
    /// </summary>
    /// <param name="licensable">The component, control, or other object for which the license is being requested.</param>
    /// <param name="status">The <see cref="Decision" />.</param>
    /// <returns>A new exception instance</returns>
    public virtual Exception CreateException(IPredicate licensable, Decision status)
    {
        // The callback may return null to fall back to the default LicenseException.
        Exception ex = this.exception?.Invoke(licensable, status);
        if (ex == null)
        {
            ex = new System.ComponentModel.LicenseException(typeof(Nullable), null, GetMessage(licensable, status));
        }
        return ex;
    }

    /// <summary>
    /// Returns the <see cref="Decision" /> for the specified <paramref name="licensable" />.
    /// </summary>
    /// <param name="licensable">The object that is being seeked for a license.</param>
    /// <returns>The <see cref="Decision" /> for the specified <paramref name="licensable" />.</returns>
    public virtual Decision GetState(IPredicate licensable)
    {
        return DetermineState(licensable);
    }
}

#pragma warning restore CA1032
