/*
 * Extension methods on IPredicate that report license problems to the user, throw license
 * exceptions, and read or replace the activation key. The notice methods show a system-modal
 * message box, and the message methods write the same text to the console. Both build their text
 * through the private GetMessage and run the output on a separate thread that the caller joins, so
 * each call blocks until the output is finished. The Show*All methods run the three checks
 * independently, so a license that is both in evaluation and expired produces two outputs one
 * after another. The key methods work on the first ActivationLicense found among the predicate's
 * licenses.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Lorvirix.Licensing;

#pragma warning disable MA0004, MA0051

[System.Reflection.Preserve]
internal static class LicenseExtensions
{
    /// <summary>
    /// The factory decides what counts as failure: a null return means success, and nothing is
    /// thrown.
    /// </summary>
    [DebuggerHidden]
    public static void ThrowIfFailed(this IPredicate that, Func<IPredicate, Exception> factory)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);
        Guard.NotNull(factory, ResourceStrings2.GetString(-1955391806), false);

        var ex = factory(that);
        if (ex != null)
        {
            throw ex;
        }
    }

    #region Messages as dialog
    [DebuggerHidden]
    public static void ShowEvaluationNotice(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsInEvaluation())
        {
            // The dialog is shown only while the license is in evaluation, and the call returns
            // only after the dialog is closed.
            that.ShowNoticeDialog(
                LicenseExtensionsResources.EvaluationNote,
                LicenseExtensionsResources.EvaluationSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowExpiredNotice(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsExpired())
        {
            that.ShowNoticeDialog(
                LicenseExtensionsResources.ExpiredNote,
                LicenseExtensionsResources.ExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowSupportExpiredNotice(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsSupportExpired())
        {
            that.ShowNoticeDialog(
                LicenseExtensionsResources.SupportExpiredNote,
                LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowAllNotices(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        that.ShowEvaluationNotice();
        that.ShowExpiredNotice();
        that.ShowSupportExpiredNotice();
    }
    #endregion

    #region Messages on the console
    [DebuggerHidden]
    public static void ShowEvaluationMessage(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsInEvaluation())
        {
            that.WriteMessage(LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowExpiredMessage(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsExpired())
        {
            that.WriteMessage(LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
        }
    }

    [DebuggerHidden]
    public static void ShowSupportExpiredMessage(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        if (that.IsSupportExpired())
        {
            that.WriteMessage(LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    /// <summary>
    /// Writes the messages that apply to the current license state.
    /// </summary>
    [DebuggerHidden]
    public static void ShowAllMessages(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        that.ShowEvaluationMessage();
        that.ShowExpiredMessage();
        that.ShowSupportExpiredMessage();
    }
    #endregion

    /// <summary>
    /// Shows a message box containing the license information.
    /// </summary>
    /// <param name="that">An <see cref="IPredicate"/> who contains license information.</param>
    [DebuggerHidden]
    private static void ShowNoticeDialog(this IPredicate that, string note, string solution)
    {
        string title = string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Title, that.GetProductName());
        string message = GetMessage(that, note, solution);

        [DebuggerHidden]
        void showMessageAsThread()
        {
            ShowMessageBox(title, message);
        }

        Thread thread;
        // The dialog runs on its own thread so that its apartment state can be set. On Windows it
        // is requested as STA, which message boxes need, and Join makes the caller wait until the
        // box is dismissed.
        thread = new Thread(showMessageAsThread);
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            thread.TrySetApartmentState(ApartmentState.STA);
        }

        thread.Start();
        thread.Join();
    }

    [DebuggerHidden]
    private static bool ShowMessageBox(string caption, string message)
    {
        bool isCanceled = false;

        // On other platforms nothing is shown, so the dialog thread ends at once.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // The box offers Abort, Retry and Ignore, and HandleDialogResult acts on the button
            // the user picks.
            HandleDialogResult(NativeMethods.User32.MessageBox(
                IntPtr.Zero,
                message,
                caption,
                NativeMethods.User32.MessageBoxStyle.AbortRetryIgnore
                    | NativeMethods.User32.MessageBoxStyle.IconExclamation
                    | NativeMethods.User32.MessageBoxStyle.SystemModal));
        }

        return isCanceled;
    }

    [DebuggerHidden]
    private static void HandleDialogResult(NativeMethods.User32.MessageBoxResult result)
    {
        // Abort ends the whole process with exit code 1. Retry launches a debugger if none is
        // attached and then breaks into it. Ignore falls through, so execution continues.
        if (result == NativeMethods.User32.MessageBoxResult.Abort)
        {
            Environment.Exit(1);
        }
        else if (result == NativeMethods.User32.MessageBoxResult.Retry)
        {
            if (!Debugger.IsAttached)
            {
                Debugger.Launch();
            }
            Debugger.Break();
        }
    }

    private static string GetMessage(IPredicate that, string note, string solution)
    {
        // OEM licenses swap both the additional information and the contact text for their OEM
        // variants.
        var additionalInfo = ResourceStrings2.GetString(-1955391949);
        var contactInfo = LicenseExtensionsResources.ContactByLorvirix;
        if (that.GetOrigin() == LicenseOrigin.Oem)
        {
            additionalInfo = ResourceStrings2.GetString(-1955391401);
            contactInfo = LicenseExtensionsResources.ContactByOem;
        }

        // The solution text is formatted first, with the product name and the additional info. It
        // is then placed, together with the note and the contact text, into the overall Message
        // layout.
        string additionalMessage = string.Format(CultureInfo.InvariantCulture, solution, that.GetProductName(), additionalInfo);
        return string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Message, note, additionalMessage, contactInfo);
    }

    /// <summary>
    /// Writes the license information to the console.
    /// </summary>
    /// <param name="that">An <see cref="IPredicate"/> who contains license information.</param>
    [DebuggerHidden]
    private static void WriteMessage(this IPredicate that, string note, string solution)
    {
        // The message is framed above and below by a line of 75 dashes.
        string message = Environment.NewLine + new string('-', 75) + Environment.NewLine;
        message += GetMessage(that, note, solution);
        message += Environment.NewLine + new string('-', 75) + Environment.NewLine;

        [DebuggerHidden]
        void writeMessageAsThread()
        {
            Console.Out.WriteLine(message);
            Console.Out.Flush();
        }

        // Writing happens on a separate thread that is joined, so the method returns only after
        // the text has been written and flushed.
        Thread thread = new Thread(writeMessageAsThread);
        thread.Start();
        thread.Join();
    }

    public static string? GetLicenseKey(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        // Returns null when no ActivationLicense exists or when it has no key.
        return that.GetLicenses().OfType<ActivationLicense>().FirstOrDefault()?.GetKeyOrNull();
    }

    public static string? GetLicenseEdition(this IPredicate that)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        // Takes the first ActivationLicense, as GetLicenseKey does, but returns the result of its
        // GetLicenseKey. Returns null when no ActivationLicense exists.
        return that.GetLicenses().OfType<ActivationLicense>().FirstOrDefault()?.GetLicenseKey();
    }

    public static void ApplyLicenseKey(this IPredicate that, string? key)
    {
        Guard.NotNull(that, ResourceStrings2.GetString(-1955391796), false);

        var provider = that.GetLicenses().OfType<ActivationLicense>().FirstOrDefault();
        // The steps are tried in order. An empty or null key restores the default source. A key
        // equal to the current one only resets the state. A key that the provider rates Valid is
        // set directly.
        if (string.IsNullOrEmpty(key))
        {
            provider.ApplyDefaultSource();
            return;
        }

        if (string.Equals(provider.GetKeyOrNull(), key, StringComparison.Ordinal))
        {
            provider.ResetState();
            return;
        }

        if (provider.GetStatusForKey(key) == Decision.Valid)
        {
            provider.SetKey(key, false, false);
            return;
        }

        // For any other key, a temporary ActivationLicense with the same product id and modulus is
        // built from that key. Its state is judged on its own, and a LicenseException with the
        // matching message is thrown.
        provider = new ActivationLicense(provider.GetProductId(), provider.GetModulusBytes(), key, default(LicenseData?), null, null, false);
        Decision state = LicenseExceptionFactory.DetermineState(new IPredicate(new LicenseStatusBase[] { provider }));
        throw new System.ComponentModel.LicenseException(typeof(Nullable), null, LicenseExceptionFactory.GetMessage(that, state));
    }
}

#pragma warning restore MA0004, MA0051
