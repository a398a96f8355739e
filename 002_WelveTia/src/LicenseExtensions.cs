/*
 * Checks a license and reports evaluation, expiry and ended-support states to the user, either as
 * a blocking system-modal message box or as a red banner on standard error, and also reads or
 * removes features of the license's first descriptor. The Notify and Show methods share the same
 * conditions and text from BuildMessage and differ only in how they display it. Each display runs
 * on its own thread that the caller joins, so the calling thread waits until the user has answered
 * or the banner is written.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Lorvirix.Licensing;

[Preserve]
internal static class LicenseExtensions
{
	[DebuggerHidden]
	public static void ThrowIfUnlicensed(this LicenseManager license, Func<LicenseManager, Exception> check)
	{
		ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
		ArgumentGuard.RequireNonNull(check, StringTable.Get(1156714359), false);
		// The callback decides the outcome: a null result means the license passes, and any
		// returned exception is thrown as is.
		Exception ex = check(license);
		if (ex != null)
		{
			throw ex;
		}
	}

    [DebuggerHidden]
    public static void NotifyEvaluation(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        if (license.IsRevoked())
        {
            ShowDialog(license, LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
        }
    }

    [DebuggerHidden]
    public static void NotifyExpiry(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        // Both the debugger and subscription flags must be set for this branch; it returns early
        // so at most one expiry dialog is shown per call.
        if ((license.Status() & (LicenseStatus.DebuggerDetected | LicenseStatus.SubscriptionExpired)) == (LicenseStatus.DebuggerDetected | LicenseStatus.SubscriptionExpired))
        {
            ShowDialog(license, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredNote, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredSolution);
            return;
        }

        if (license.IsExpired())
        {
            ShowDialog(license, LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void NotifySupportExpiry(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        if (license.IsTrialExpired())
        {
            ShowDialog(license, LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void NotifyAll(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        // Each check is independent, so a single call can raise up to three dialogs in sequence,
        // each waiting for the user.
        NotifyEvaluation(license);
        NotifyExpiry(license);
        NotifySupportExpiry(license);
    }

    [DebuggerHidden]
    public static void ShowEvaluationMessage(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        if (license.IsRevoked())
        {
            WriteBanner(license, LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowExpiryMessage(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        // Same conditions and precedence as NotifyExpiry, but written to the console instead of a
        // dialog.
        if ((license.Status() & (LicenseStatus.DebuggerDetected | LicenseStatus.SubscriptionExpired)) == (LicenseStatus.DebuggerDetected | LicenseStatus.SubscriptionExpired))
        {
            WriteBanner(license, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredNote, LicenseExtensionsResources.DebuggerDetectedAndSubscriptionExpiredSolution);
            return;
        }

        if (license.IsExpired())
        {
            WriteBanner(license, LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowSupportMessage(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        if (license.IsTrialExpired())
        {
            WriteBanner(license, LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowAllMessages(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        ShowEvaluationMessage(license);
        ShowExpiryMessage(license);
        ShowSupportMessage(license);
    }

    [DebuggerHidden]
    private static void ShowDialog(this LicenseManager license, string note, string solution)
    {
        string title = string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Title, license.Owner());
        string body = BuildMessage(license, note, solution);
        // The message box runs on a dedicated thread so it can be given a single-threaded
        // apartment on Windows regardless of the caller's apartment; Join then blocks the caller
        // until the box is closed.
        Thread thread = new((ThreadStart)delegate
        {
            ShowMessageBox(title, body);
        });
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            thread.TrySetApartmentState(ApartmentState.STA);
        }

        thread.Start();
        thread.Join();
    }

    [DebuggerHidden]
    private static bool ShowMessageBox(string title, string text)
    {
        bool result = false;
        // On other platforms nothing is shown and false is returned, so the dialog methods have no
        // visible effect there.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            NativeInterop.UserInterop.MessageBoxResult dialogResult = NativeInterop.UserInterop.MessageBoxW(IntPtr.Zero, text, title, NativeInterop.UserInterop.MessageBoxStyle.SystemModal | NativeInterop.UserInterop.MessageBoxStyle.IconWarning | NativeInterop.UserInterop.MessageBoxStyle.AbortRetryIgnore);
            HandleDialogResult(dialogResult);
            // True only when the user chose Ignore; the other choices are handled by
            // HandleDialogResult first.
            result = dialogResult == NativeInterop.UserInterop.MessageBoxResult.Ignore;
        }

        return result;
    }

    [DebuggerHidden]
    private static void HandleDialogResult(NativeInterop.UserInterop.MessageBoxResult dialogResult)
    {
        if (dialogResult == NativeInterop.UserInterop.MessageBoxResult.Abort)
        {
            // Abort ends the whole process with exit code 1, so nothing after the dialog runs.
            Environment.Exit(1);
        }
        else if (dialogResult == NativeInterop.UserInterop.MessageBoxResult.Retry)
        {
            // Retry starts a debugger if none is attached and then breaks into it; Ignore falls
            // through and lets the caller continue.
            if (!Debugger.IsAttached)
            {
                Debugger.Launch();
            }

            Debugger.Break();
        }
    }

    private static string BuildMessage(LicenseManager license, string note, string solution)
    {
        string value = StringTable.Get(1156714336);
        string value2 = LicenseExtensionsResources.ContactByLorvirix;
        // OEM editions swap both the value placed into the solution text and the contact line.
        if (license.GetEdition() == LicenseEdition.Oem)
        {
            value = StringTable.Get(1156712668);
            value2 = LicenseExtensionsResources.ContactByOem;
        }

        // The solution text is formatted first, with the owner as argument 0 and the
        // edition-specific value as argument 1, and the result becomes the second argument of the
        // outer message beside the note and contact line.
        return string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Message, note, string.Format(CultureInfo.InvariantCulture, solution, license.Owner(), value), value2);
    }

    [DebuggerHidden]
    private static void WriteBanner(this LicenseManager license, string note, string solution)
    {
        // The message is framed above and below by a line of 75 dashes, each surrounded by new
        // lines.
        string text = Environment.NewLine + new string('-', 75) + Environment.NewLine + BuildMessage(license, note, solution) + Environment.NewLine + new string('-', 75) + Environment.NewLine;
        Thread thread = new Thread((ThreadStart)delegate
        {
            // Console colors are process-wide, so the color is reset straight after the write.
            Console.ForegroundColor = ConsoleColor.DarkRed;
            Console.Error.WriteLine(text);
            Console.ResetColor();
        });
        thread.Start();
        thread.Join();
    }

    public static string GetFirstProductName(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        // Only the first LicenseDescriptor in the collection is used; with none present the method
        // returns null.
        LicenseDescriptor descriptor = license.Collection().OfType<LicenseDescriptor>().FirstOrDefault();
        return descriptor?.GetProductName();
    }

    public static string GetFirstProductId(this LicenseManager license)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        LicenseDescriptor descriptor = license.Collection().OfType<LicenseDescriptor>().FirstOrDefault();
        return descriptor?.GetProductId();
    }

    public static void RemoveFeature(this LicenseManager license, string feature)
    {
        ArgumentGuard.RequireNonNull(license, StringTable.Get(1156714309), false);
        LicenseDescriptor descriptor = license.Collection().OfType<LicenseDescriptor>().FirstOrDefault();
        // A null or empty feature clears the whole descriptor.
        if (string.IsNullOrEmpty(feature))
        {
            descriptor.Clear();
            return;
        }

        // A feature named exactly like the product, compared ordinally and case-sensitively,
        // resets the descriptor instead of removing a single feature.
        if (string.Equals(descriptor.GetProductName(), feature, StringComparison.Ordinal))
        {
            descriptor.Reset();
            return;
        }

        // Only an Ok check removes the feature; any other result builds a separate manager around
        // the conflicting descriptor so its check result can be formatted into the thrown
        // LicenseException.
        switch (descriptor.CheckFeature(feature, out LicenseDescriptor conflicting))
        {
            case FeatureCheckResult.Ok:
                descriptor.ApplyFeature(feature, false, false);
                break;
            default:
                {
                    CheckResult licenseResult = ArgumentTag.Check(new LicenseManager(new StateProviderBase[] { conflicting }));
                    throw new System.ComponentModel.LicenseException(typeof(global::System.Nullable), null, ArgumentTag.FormatMessage(license, licenseResult));
                }
        }
    }
}
