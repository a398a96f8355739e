/*
 * Moved from Lorvirix.Advanced.MatLab.cs: classifies an engine's licence state and turns it into
 * an exception message.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace PlcAccess
{
    /// <summary>
    /// Maps an engine's licence state to a LicenseCheckInfo and then to a message or an exception.
    /// A callback given at construction can supply the exception in place of the default one.
    /// </summary>
    [Preserve]
    internal class LicenseValidator
    {
        private readonly LicenseCallback callback;

        /// <summary>
        /// A shared instance with no callback, so its CreateException always builds the default
        /// LicenseException.
        /// </summary>
        private static readonly LicenseValidator defaultInstance;

        static LicenseValidator()
        {
            defaultInstance = new LicenseValidator();
        }

        public LicenseValidator()
        {
        }

        public LicenseValidator(LicenseCallback callback)
            : this()
        {
            this.callback = callback;
        }

        public static LicenseValidator GetDefault()
        {
            return defaultInstance;
        }

        /// <summary>
        /// Checks in a fixed priority: expiry first (reported as SupportExpired), then a locked
        /// engine, then an uninitialised engine. An engine that passes all three is Valid. Within
        /// the locked case, the SubscriptionExpired flag wins over demo mode. Within the
        /// uninitialised case, the flags are tried as machine code, then runtime, then instances,
        /// with Invalid when none is set. For example, a locked demo engine whose flags include
        /// SubscriptionExpired gives SubscriptionExpired. Each flag test needs all of the flag's
        /// bits to be set.
        /// </summary>
        public static LicenseCheckInfo ClassifyLicense(PlcEngine engine)
        {
            Guard2.EnsureNotNull(engine, StringResources.GetString(-1445226479), false);
            LicenseCheckInfo result = LicenseCheckInfo.Valid;
            if (engine.IsLicenseExpired())
            {
                result = LicenseCheckInfo.SupportExpired;
            }
            else if (engine.IsLocked())
            {
                if ((engine.GetFlags() & LicenseStatus.SubscriptionExpired) == LicenseStatus.SubscriptionExpired)
                {
                    result = LicenseCheckInfo.SubscriptionExpired;
                }
                else if (engine.IsDemo())
                {
                    result = LicenseCheckInfo.EvaluationExpired;
                }
                else
                {
                    result = LicenseCheckInfo.Expired;
                }
            }
            else if (!engine.IsInitialized())
            {
                LicenseStatus flags = engine.GetFlags();
                if ((flags & LicenseStatus.MachineCodeMismatch) == LicenseStatus.MachineCodeMismatch)
                {
                    result = LicenseCheckInfo.MachineCodeInvalid;
                }
                else if ((flags & LicenseStatus.RuntimeExceeded) == LicenseStatus.RuntimeExceeded)
                {
                    result = LicenseCheckInfo.RuntimeExceeded;
                }
                else if ((flags & LicenseStatus.InstancesExceeded) == LicenseStatus.InstancesExceeded)
                {
                    result = LicenseCheckInfo.InstancesExceeded;
                }
                else
                {
                    result = LicenseCheckInfo.Invalid;
                }
            }

            return result;
        }

        /// <summary>
        /// Valid, Invalid and any value not listed fall back to the invalid-licence text. The
        /// chosen text is formatted with the engine name as {0} and, as {1}, a resource string that
        /// depends on whether GetLogger returns LicenseLevel.Licensed. That second string is the
        /// same one CreateTemplate uses for non-default levels.
        /// </summary>
        public static string BuildMessage(PlcEngine engine, LicenseCheckInfo result)
        {
            string text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid;
            switch (result)
            {
                case LicenseCheckInfo.Expired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired;
                    break;
                case LicenseCheckInfo.SubscriptionExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired_InSubscription;
                    break;
                case LicenseCheckInfo.EvaluationExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired_InEvaluation;
                    break;
                case LicenseCheckInfo.SupportExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseSupportIsExpired;
                    break;
                case LicenseCheckInfo.MachineCodeInvalid:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_MachineCodeInvalid;
                    break;
                case LicenseCheckInfo.RuntimeExceeded:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_RuntimeExceeded;
                    break;
                case LicenseCheckInfo.InstancesExceeded:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_InstancesExceeded;
                    break;
                case LicenseCheckInfo.FeatureMissing:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseFeatureIsMissing;
                    break;
                case LicenseCheckInfo.OptionMissing:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseOptionIsMissing;
                    break;
            }

            string text2 = StringResources.GetString(-1445226444);
            if (engine.GetLogger() == LicenseLevel.Licensed)
            {
                text2 = StringResources.GetString(-1445224824);
            }

            return string.Format(CultureInfo.InvariantCulture, text, engine.GetName(), text2);
        }

        /// <summary>
        /// The callback gets the first chance. A missing callback, or one that returns null, falls
        /// back to a LicenseException carrying BuildMessage's text.
        /// </summary>
        public virtual Exception CreateException(PlcEngine engine, LicenseCheckInfo result)
        {
            Exception ex = callback?.Invoke(engine, result);
            if (ex == null)
            {
                ex = new LicenseException(typeof(Nullable), null, BuildMessage(engine, result));
            }

            return ex;
        }

        /// <summary>
        /// Virtual so that subclasses can change how the state is classified. The base version only
        /// delegates to ClassifyLicense.
        /// </summary>
        public virtual LicenseCheckInfo DetermineStatus(PlcEngine engine)
        {
            return ClassifyLicense(engine);
        }
    }
}
