/*
 * Exposes the application's licensing state through one shared LicenseContext, built by
 * CreateContext when the type initializes. The properties and the FailIf and ThrowIf methods each
 * pass that context to a matching LicenseExtensions helper. The FailIf methods show dialogs and
 * the ThrowIf methods throw. ValidateLicense combines the provider's validator with the caller's
 * rules before throwing a LicenseException for the checked target.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelveTia.Advanced {

    /// <summary>
    ///     Provides methods and properties for managing the execution of code depending on the licensing state of the software.
    /// </summary>
    public static class Licenser {

        /// <summary>
        /// Created once, when the class is first used, so every member shares the same context. Any
        /// exception inside CreateContext surfaces as a TypeInitializationException on first
        /// access.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly LicenseContext Context = CreateContext();

        /// <summary>
        ///     Gets the license information of the application.
        /// </summary>
        /// <returns>
        ///     The <see cref="ILicenseInfo"/> object for retrieving license information of the application.
        /// </returns>
        public static ILicenseInfo LicenseInfo {
            get => Context.GetLazyRoot();
        }

        /// <summary>
        ///     Gets or sets the license key of the application.
        /// </summary>
        /// <returns>
        ///     The string value represented a license key of the application.
        /// </returns>
        public static string LicenseKey {
            get => LicenseExtensions.GetFirstLicenseKey(Context);

            set => LicenseExtensions.ActivateLicense(Context, value);
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from calling code built without
        /// the DEBUG symbol, so no dialog appears there. The ThrowIf methods below carry no such
        /// attribute.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void FailIfEvaluation() {
            LicenseExtensions.ShowEvaluationDialog(Context);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void FailIfExpired() {
            LicenseExtensions.ShowExpiredDialog(Context);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void FailIfSupportExpired() {
            LicenseExtensions.ShowSupportExpiredDialog(Context);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void FailIfUnlicensed() {
            LicenseExtensions.ShowAllDialogs(Context);
        }

        public static void ThrowIfEvaluation() {
            LicenseExtensions.ThrowEvaluationError(Context);
        }

        public static void ThrowIfExpired() {
            LicenseExtensions.ThrowExpiredError(Context);
        }

        public static void ThrowIfSupportExpired() {
            LicenseExtensions.ThrowSupportExpiredError(Context);
        }

        public static void ThrowIfUnlicensed() {
            LicenseExtensions.ThrowAllErrors(Context);
        }

        internal static void ValidateLicense<T>(T target, PlcRuleBase[] rules) {
            // The validator from ValidatorProvider comes first, then the caller's rules, then
            // GetRules, which yields nothing, so the array is the validator followed by the given
            // rules.
            rules = new PlcRuleBase[] { ValidatorProvider.GetValidator() }.Concat(rules).Concat(GetRules()).ToArray();
            // Each failure becomes a LicenseException naming typeof(T) and target, with its
            // message taken from PlcRuleBase.GetErrorMessage for the error context and result.
            LicenseExtensions.ThrowReturnedException(Context, context => Context.BuildError(
                (errorContext, result) => new System.ComponentModel.LicenseException(typeof(T), target, PlcRuleBase.GetErrorMessage(errorContext, result)),
                rules));
        }

        private static LicenseContext CreateContext() {
            var info = global::LicenseInfo.CreateDefault();
            info.SetMaxRuntime((short)30);
            var type = new global::LicenseType(0, "0E2AB3AC9BE98FBC125BB4AD65A44302014C208A", "SN100129");
            var entry = new LicenseEntry(Guid.Parse("F1FC03CD-6135-47B4-804E-05A595487275"), "1Bm3Y8of900X4BERj18Y/QhUziEuS8oZ25zh37BiO6o=", null, LicenseFeature.g<PlcException>(info), null, "Ip/Fmsk58VPCPOsY6mW1nAGHwvr987ztfVX+jE949RM=", false);
            return new LicenseContext(type, typeof(Licenser).Assembly, new LicenseRecord[] { entry });
        }

        private static IEnumerable<PlcRuleBase> GetRules() {
            yield break;
        }
    }
}
