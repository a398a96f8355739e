using System.Reflection;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Lorvirix.Licensing;

/// <summary>
/// ExtensionMethods-Klasse mit n?tzlichen Methoden auf LicenseContext-Instanzen.
/// </summary>
[Preserve]
internal static class LicenseExtensions
{
    /// <summary>
    ///     Ruft die angegebene Pr?fmethode auf und wirft die von ihr gelieferte Ausnahme.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    /// <param name="use">Eine Methode, die zum Lizenzobjekt eine Ausnahme oder <c>null</c> liefert.</param>
    [DebuggerHidden]
    public static void ThrowReturnedException(this LicenseContext @this, Func<LicenseContext, Exception> use)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);
        ArgumentGuard.ValidateNotNull(use, StringResolver.GetString(1596903502), false);

        // The callback decides the outcome. A null result means no error, and the method returns
        // normally.
        var exception = use.Invoke(@this);

        if (exception != null)
        {
            throw exception;
        }
    }

    /// <summary>
    ///     Zeigt einen Hinweis an, wenn es sich um eine Evaluierungslizenz handelt.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ShowEvaluationDialog(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsSteady())
        {
            ShowDialog(@this, LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
        }
    }

    /// <summary>
    ///     Zeigt einen Hinweis an, wenn die Lizenz abgelaufen ist.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ShowExpiredDialog(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsRestricted())
        {
            ShowDialog(@this, LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
        }
    }

    /// <summary>
    ///     Zeigt einen Hinweis an, wenn der Support der Lizenz abgelaufen ist.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ShowSupportExpiredDialog(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsExpired())
        {
            ShowDialog(@this, LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    /// <summary>
    ///     Zeigt nacheinander die Hinweise zu Evaluierung, Ablauf und Supportablauf an.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ShowAllDialogs(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        // Each check is independent, so a license that is both evaluation and expired shows two
        // dialogs, in this order.
        ShowEvaluationDialog(@this);

        ShowExpiredDialog(@this);

        ShowSupportExpiredDialog(@this);
    }

    /// <summary>
    ///     Meldet einen Fehler, wenn es sich um eine Evaluierungslizenz handelt.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ThrowEvaluationError(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsSteady())
        {
            ThrowError(@this, LicenseExtensionsResources.EvaluationNote, LicenseExtensionsResources.EvaluationSolution);
        }
    }

    /// <summary>
    ///     Meldet einen Fehler, wenn die Lizenz abgelaufen ist.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ThrowExpiredError(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsRestricted())
        {
            ThrowError(@this, LicenseExtensionsResources.ExpiredNote, LicenseExtensionsResources.ExpiredSolution);
        }
    }

    /// <summary>
    ///     Meldet einen Fehler, wenn der Support der Lizenz abgelaufen ist.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ThrowSupportExpiredError(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        if (@this.IsExpired())
        {
            ThrowError(@this, LicenseExtensionsResources.SupportExpiredNote, LicenseExtensionsResources.SupportExpiredSolution);
        }
    }

    /// <summary>
    ///     Meldet nacheinander die Fehler zu Evaluierung, Ablauf und Supportablauf.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    [DebuggerHidden]
    public static void ThrowAllErrors(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        // The checks run in this order, so an evaluation license is reported before expiry or
        // support expiry.
        ThrowEvaluationError(@this);

        ThrowExpiredError(@this);

        ThrowSupportExpiredError(@this);
    }

    /// <summary>
    ///     Liefert den Schlüssel des ersten Lizenzeintrags.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    /// <returns>
    ///     Der Schlüssel oder <c>null</c>, wenn kein Eintrag vorhanden ist.
    /// </returns>
    public static string GetFirstLicenseKey(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        // OfType skips null records and records that are not LicenseEntry. With no entry at all,
        // the result is null.
        return @this.GetLinkLayer().OfType<LicenseEntry>().FirstOrDefault()?.GetKey();
    }

    /// <summary>
    ///     Liefert den Inhaber des ersten Lizenzeintrags.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    /// <returns>
    ///     Der Inhaber oder <c>null</c>, wenn kein Eintrag vorhanden ist.
    /// </returns>
    public static string GetFirstLicenseOwner(this LicenseContext @this)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        return @this.GetLinkLayer().OfType<LicenseEntry>().FirstOrDefault()?.GetOwner();
    }

    /// <summary>
    ///     Aktiviert den ersten Lizenzeintrag mit dem angegebenen Schlüssel.
    /// </summary>
    /// <param name="this">Diese Methode erweitert <see cref="LicenseContext"/>.</param>
    /// <param name="text">Der Lizenzschlüssel; ist er leer, wird der Eintrag deaktiviert.</param>
    /// <exception cref="System.ComponentModel.LicenseException">
    ///     <para>
    ///         Der Schlüssel ist ungültig.
    ///     </para>
    /// </exception>
    public static void ActivateLicense(this LicenseContext @this, string text)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596903484), false);

        var entry = @this.GetLinkLayer().OfType<LicenseEntry>().FirstOrDefault();

        // A null or empty key deactivates the entry instead of being validated.
        if (string.IsNullOrEmpty(text))
        {
            entry.Deactivate();

            return;
        }

        // The key that is already stored only triggers a refresh, not a new activation.
        if (string.Equals(entry.GetKey(), text, StringComparison.Ordinal))
        {
            entry.Refresh();

            return;
        }

        // Only a validation result of 0 is accepted; any other result ends in LicenseException.
        if ((int)entry.ValidateKey(text) == 0)
        {
            entry.Activate(text, false, false);

            return;
        }

        throw new System.ComponentModel.LicenseException(typeof(Nullable), null, StringResolver.GetString(1596903526));
    }

    [DebuggerHidden]
    private static void ShowDialog(this LicenseContext @this, string text, string solution)
    {
        var runner = new DialogRunner
        {
            licenseKey = string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Title, @this.GetDescription()),
            messageText = BuildMessage(@this, text, solution)
        };

        // The dialog gets its own thread so its apartment can be set regardless of the caller's
        // thread. The apartment state must be set before Start.
        var thread = new Thread(runner.RunNativeCheck);

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            thread.TrySetApartmentState(ApartmentState.STA);
        }

        thread.Start();

        // The caller is blocked until the dialog thread ends.
        thread.Join();
    }

    [DebuggerHidden]
    private static bool ShowMessageBox(string caption, string text)
    {
        var back = false;

        // A native message box is shown only on Windows.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            HandleDialogResult(UserInterop.NativeMessageBox.MessageBoxW(
                IntPtr.Zero,
                text,
                caption,
                UserInterop.NativeMessageBox.MessageBoxFlags.AbortRetryIgnore
                    | UserInterop.NativeMessageBox.MessageBoxFlags.IconWarning
                    | UserInterop.NativeMessageBox.MessageBoxFlags.SystemModal));
        }

        return back;
    }

    [DebuggerHidden]
    private static void HandleDialogResult(UserInterop.NativeMessageBox.DialogAction dialogResult)
    {
        // Abort ends the process with exit code 1. Retry breaks into a debugger, launching one if
        // none is attached. Any other result does nothing.
        if (dialogResult == UserInterop.NativeMessageBox.DialogAction.Abort)
        {
            Environment.Exit(1);

            return;
        }

        if (dialogResult == UserInterop.NativeMessageBox.DialogAction.Retry)
        {
            if (!Debugger.IsAttached)
            {
                Debugger.Launch();
            }

            Debugger.Break();

            return;
        }
    }

    private static string BuildMessage(LicenseContext license, string text, string solution)
    {
        var support = StringResolver.GetString(1596903519);

        var contact = LicenseExtensionsResources.ContactByLorvirix;

        // OEM licenses get the OEM support text and contact instead of the defaults.
        if (license.GetInternalState() == LicenseMode.Oem)
        {
            support = StringResolver.GetString(1596903867);

            contact = LicenseExtensionsResources.ContactByOem;
        }

        // The solution text is itself a format string, taking the licensee as {0} and the support
        // text as {1}. The outer Message receives the note, the formatted solution and the
        // contact.
        return string.Format(CultureInfo.InvariantCulture, LicenseExtensionsResources.Message, text, string.Format(CultureInfo.InvariantCulture, solution, license.GetDescription(), support), contact);
    }

    [DebuggerHidden]
    private static void ThrowError(this LicenseContext @this, string text, string solution)
    {
        var thrower = new MessageThrower();

        // The message is framed above and below by lines of 75 dashes.
        thrower.message = Environment.NewLine + new string('-', 75) + Environment.NewLine + BuildMessage(@this, text, solution) + Environment.NewLine + new string('-', 75) + Environment.NewLine;

        var thread = new Thread(thrower.ThrowMessage);

        // The exception is raised on its own thread and not caught there, so it never reaches the
        // caller. Under default .NET policy, an unhandled thread exception ends the process.
        thread.Start();

        thread.Join();
    }

    /// <summary>
    /// Carries the message into the thread entry point, since ThreadStart takes no arguments.
    /// </summary>
    private sealed class MessageThrower
    {
        public string message;

        internal void ThrowMessage()
        {
            throw new InvalidOperationException(this.message);
        }
    }

    /// <summary>
    /// Carries the caption and text into the thread entry point, since ThreadStart takes no
    /// arguments.
    /// </summary>
    private sealed class DialogRunner
    {
        public string licenseKey;

        public string messageText;

        internal void RunNativeCheck()
        {
            if (!ShowMessageBox(this.licenseKey, this.messageText))
            {
                throw new InvalidOperationException(Environment.NewLine + this.messageText);
            }
        }
    }
}
