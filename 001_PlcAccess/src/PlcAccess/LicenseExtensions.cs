/*
 * Extension methods on PlcEngine that test license state and react in one of two ways. The Check*
 * methods show a system-modal warning box on a separate thread. The Notify* methods throw
 * InvalidOperationException on a separate thread. Both build their text with BuildMessage, which
 * picks reseller and contact resources by license level. CheckAllLicenses and NotifyAll run the
 * evaluation, expiry and support-expiry checks in that order, and the remaining methods read or
 * register the key of the engine's first License device.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Lorvirix.Licensing;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    /// Contains additional license methods for <see cref="PlcEngine"/>.
    /// </summary>
    [Preserve]
    internal static class LicenseExtensions
    {
        /// <summary>
        /// Throws the exception created by <paramref name="exceptionFunc"/> if it is not null.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <param name="exceptionFunc">The exception function.</param>
        [DebuggerHidden]
        public static void ThrowFrom(this PlcEngine license, Func<PlcEngine, Exception> exceptionFunc)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            Guard2.EnsureNotNull(exceptionFunc, nameof(exceptionFunc), false);
            // A null result means nothing is thrown; a non-null exception is thrown on the
            // caller's thread.
            Exception exception = exceptionFunc(license);
            if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Shows a license message if the <paramref name="license"/> is in an evaluation mode.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void CheckEvaluation(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            if (license.IsDemo())
            {
                license.ShowLicenseMessage(LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
            }
        }

        /// <summary>
        /// Shows a license message when the <paramref name="license"/> is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void CheckExpiry(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // The Debugger flag is tested before IsLocked, so when both apply only the debugger
            // message appears.
            if ((license.GetFlags() & LicenseStatus.Debugger) == LicenseStatus.Debugger)
            {
                license.ShowLicenseMessage(LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredNote, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredSolution);
            }
            else if (license.IsLocked())
            {
                license.ShowLicenseMessage(LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
            }
        }

        /// <summary>
        /// Shows a license message when the support period of the <paramref name="license"/> is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void CheckSupportExpiry(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            if (license.IsLicenseExpired())
            {
                license.ShowLicenseMessage(LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
            }
        }

        /// <summary>
        /// Shows license messages when the <paramref name="license"/> is in an evaluation mode,
        /// is expired or its support period is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void CheckAllLicenses(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // The checks are independent, so after Ignore on one box a later check can still show
            // its own message.
            license.CheckEvaluation();
            license.CheckExpiry();
            license.CheckSupportExpiry();
        }

        /// <summary>
        /// Throws an exception if the <paramref name="license"/> is in an evaluation mode.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void NotifyEvaluation(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            if (license.IsDemo())
            {
                license.ThrowInvalidOperationException(LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
            }
        }

        /// <summary>
        /// Throws an exception if the <paramref name="license"/> is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void NotifyExpiry(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // Same order as CheckExpiry: the debugger flag wins over IsLocked.
            if ((license.GetFlags() & LicenseStatus.Debugger) == LicenseStatus.Debugger)
            {
                license.ThrowInvalidOperationException(LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredNote, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredSolution);
            }
            else if (license.IsLocked())
            {
                license.ThrowInvalidOperationException(LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
            }
        }

        /// <summary>
        /// Throws an exception if the support period of the <paramref name="license"/> is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void NotifySupportExpiry(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            if (license.IsLicenseExpired())
            {
                license.ThrowInvalidOperationException(LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
            }
        }

        /// <summary>
        /// Throws an exception when either <paramref name="license"/> is in an evaluation mode,
        /// is expired or its support period is expired.
        /// </summary>
        /// <param name="license">The license.</param>
        [DebuggerHidden]
        public static void NotifyAll(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // The first check that applies throws on its worker thread, which under the default
            // runtime policy ends the process before later checks run.
            license.NotifyEvaluation();
            license.NotifyExpiry();
            license.NotifySupportExpiry();
        }

        /// <summary>
        /// Shows a license message with a specified message and an introduction.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <param name="message">The message.</param>
        /// <param name="introduction">The introduction.</param>
        [DebuggerHidden]
        private static void ShowLicenseMessage(this PlcEngine license, string message, string introduction)
        {
            // The caption fills the Title resource with the engine name.
            string caption = string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Title, license.GetName());
            string text = BuildMessage(license, message, introduction);
            // The box runs on its own thread, and Join keeps the caller blocked until it finishes.
            // STA is requested only on Windows, and TrySetApartmentState reports failure instead
            // of throwing.
            Thread thread = new Thread(
                () =>
                {
                    if (!TryShowMessage(caption, text))
                    {
                        // Reached when no box was shown (non-Windows) or the answer was not
                        // Ignore, including Retry after the debugger break. The exception is
                        // unhandled on this worker thread, which under the default runtime policy
                        // ends the process.
                        throw new InvalidOperationException(Environment.NewLine + text);
                    }
                });
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                thread.TrySetApartmentState(ApartmentState.STA);
            }

            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Tries to show a message using an operating system API.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="text">The message text.</param>
        /// <returns>True if the message was shown and the answer was to ignore it.</returns>
        [DebuggerHidden]
        private static bool TryShowMessage(string caption, string text)
        {
            bool result = false;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Abort, Retry and Ignore buttons with a warning icon, system-modal, with no owner
                // window (IntPtr.Zero).
                UserInterop.NativeMessageBox.DialogAction answer = UserInterop.NativeMessageBox.MessageBoxW(IntPtr.Zero, text, caption, UserInterop.NativeMessageBox.MessageBoxFlags.AbortRetryIgnore | UserInterop.NativeMessageBox.MessageBoxFlags.IconWarning | UserInterop.NativeMessageBox.MessageBoxFlags.SystemModal);
                // Abort and Retry are acted on before the result is computed; only Ignore yields
                // true.
                TryCancelOrBreakDebugger(answer);
                result = answer == UserInterop.NativeMessageBox.DialogAction.Ignore;
            }

            return result;
        }

        /// <summary>
        /// Tries the action specified by a message answer.
        /// </summary>
        /// <param name="answer">The answer.</param>
        [DebuggerHidden]
        private static void TryCancelOrBreakDebugger(UserInterop.NativeMessageBox.DialogAction answer)
        {
            if (answer == UserInterop.NativeMessageBox.DialogAction.Abort)
            {
                // Ends the process with exit code 1; the method does not return.
                Environment.Exit(1);
            }
            else if (answer == UserInterop.NativeMessageBox.DialogAction.Retry)
            {
                // Launch starts and attaches a debugger when none is attached, so the following
                // Break stops inside it.
                if (Debugger.IsAttached == false)
                {
                    Debugger.Launch();
                }

                Debugger.Break();
            }
        }

        private static string BuildMessage(PlcEngine license, string message, string introduction)
        {
            // Default reseller text and contact; OEM-level licenses switch to the alternative
            // pair.
            string resellerFormat = StringResources.GetString(-1445226444);
            string contacter = LicenseExtensionsResources.ContactByLorvirix;
            if (license.GetLogger() == LicenseLevel.Oem)
            {
                resellerFormat = StringResources.GetString(-1445224824);
                contacter = LicenseExtensionsResources.ContactByOem;
            }

            // Message takes the note as {0}, the introduction filled with engine name and reseller
            // text as {1}, and the contact text as {2}.
            return string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Message, message, string.Format(CultureInfo.InvariantCulture, introduction, license.GetName(), resellerFormat), contacter);
        }

        /// <summary>
        /// Throws an exception with a specified message and an introduction.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <param name="message">The message.</param>
        /// <param name="introduction">The introduction.</param>
        [DebuggerHidden]
        private static void ThrowInvalidOperationException(this PlcEngine license, string message, string introduction)
        {
            // Frames the message with lines of 75 dashes above and below.
            string line = Environment.NewLine + new string('-', 75) + Environment.NewLine;
            string text = line + BuildMessage(license, message, introduction) + line;
            // Thrown on a new thread, the exception cannot be caught around the Notify* call.
            // Unhandled there, it ends the process under the default runtime policy.
            Thread thread = new Thread(
                () =>
                {
                    throw new InvalidOperationException(text);
                });
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Returns the key value of the first license.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <returns>The key value or null if missing.</returns>
        public static string GetLicenseName(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // Uses the first License among the engine's devices; no License yields null.
            return license.GetDevices().OfType<License>().FirstOrDefault()?.GetKeyValue();
        }

        /// <summary>
        /// Returns the license key of the first license.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <returns>The license key or null if missing.</returns>
        public static string GetLicenseEdition(this PlcEngine license)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            return license.GetDevices().OfType<License>().FirstOrDefault()?.GetLicenseKey();
        }

        /// <summary>
        /// Registers the specified license value.
        /// </summary>
        /// <param name="license">The license.</param>
        /// <param name="path">The license value to register.</param>
        public static void RegisterLicense(this PlcEngine license, string path)
        {
            Guard2.EnsureNotNull(license, nameof(license), false);
            // token is null when the engine has no License device, and the calls below then throw
            // NullReferenceException.
            License token = license.GetDevices().OfType<License>().FirstOrDefault();
            // Null or empty input calls Initialize on the current license instead of registering
            // anything.
            if (string.IsNullOrEmpty(path))
            {
                token.Initialize();
                return;
            }

            // An ordinal match with the current key value resets the license instead of
            // registering it again.
            if (string.Equals(token.GetKeyValue(), path, StringComparison.Ordinal))
            {
                token.Reset();
                return;
            }

            License item;
            // CloneWithKey builds a candidate License for path; a result of 0 applies path to the
            // current license.
            if ((int)token.CloneWithKey(path, out item) == 0)
            {
                token.ApplyLicenseKey(path, false, false);
                return;
            }

            // Any other result wraps the candidate in a new PlcEngine, classifies it, and turns
            // the check result into the LicenseException message.
            LicenseCheckInfo result = LicenseValidator.ClassifyLicense(new PlcEngine(new TagBase[] { item }));
            throw new System.ComponentModel.LicenseException(typeof(Nullable), null, LicenseValidator.BuildMessage(license, result));
        }
    }
}
