/*
 * Holds the single license engine, taken once when the class is first used, and forwards every
 * check and notification to LicenseExtensions. If loading the engine throws, the type initializer
 * fails and each later access throws TypeInitializationException.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PlcAccess
{
    internal static class LicenseAccess
    {
        internal static readonly PlcEngine License = LoadLicense();

        internal static LicenseInfo3 GetLicenseContext()
        {
            return License.GetStateCache();
        }

        public static string GetLicenseKey()
        {
            return LicenseExtensions.GetLicenseName(License);
        }

        public static void SetLicenseKey(string exception)
        {
            LicenseExtensions.RegisterLicense(License, exception);
        }

        /// <summary>
        /// Conditional removes calls to this method, and to the three below it, from callers
        /// compiled without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Validate()
        {
            LicenseExtensions.CheckEvaluation(License);
        }

        [Conditional("DEBUG")]
        public static void Refresh()
        {
            LicenseExtensions.CheckExpiry(License);
        }

        [Conditional("DEBUG")]
        public static void Activate()
        {
            LicenseExtensions.CheckSupportExpiry(License);
        }

        [Conditional("DEBUG")]
        public static void Deactivate()
        {
            LicenseExtensions.CheckAllLicenses(License);
        }

        public static void Save()
        {
            LicenseExtensions.NotifyEvaluation(License);
        }

        public static void Load()
        {
            LicenseExtensions.NotifyExpiry(License);
        }

        public static void Reset()
        {
            LicenseExtensions.NotifySupportExpiry(License);
        }

        public static void Check()
        {
            LicenseExtensions.NotifyAll(License);
        }

        internal static void ValidateAgainst<T>(T instance, LicenseValidator[] readers)
        {
            // Validators run in a fixed order: the default provider, then the caller's, then those
            // from GetDefaultValidators. A null readers array makes Concat throw
            // ArgumentNullException.
            readers = new LicenseValidator[] { LicenseValidator.GetDefault() }
                .Concat(readers)
                .Concat(GetDefaultValidators())
                .ToArray();
            // The callback builds a LicenseException naming type T and the instance, with its
            // message from LicenseValidator.BuildMessage.
            LicenseExtensions.ThrowFrom(License, engine => License.Validate(
                new LicenseCallback((target, info) => new LicenseException(typeof(T), instance, LicenseValidator.BuildMessage(target, info))),
                readers));
        }

        private static PlcEngine LoadLicense()
        {
            return WelveTia.Advanced.MatLab.Licenser.License;
        }

        private static IEnumerable<LicenseValidator> GetDefaultValidators()
        {
            yield return TagProviderHolder.GetDefaultInstance();
        }
    }
}
