/*
 * Builds one shared license object when the type is first used, and routes every public call to
 * extension methods acting on it. Methods marked Conditional("DEBUG") are dropped from calling
 * code compiled without the DEBUG symbol, while the undecorated ones always run. RequireLicense
 * gives the check a list of exception factories and a callback that turns a failure into a
 * LicenseException naming the checked type and element.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// Provides access to the license of the library.
/// </summary>
internal static class LicenseGuard
{
    #region Fields
    /// <summary>
    /// Initialized once by the static initializer. An exception in CreateLicense, such as
    /// Guid.Parse rejecting its resource string, surfaces as TypeInitializationException on first
    /// use of this class.
    /// </summary>
    internal static readonly IPredicate Exported = CreateLicense();
    #endregion

    #region Methods
    public static WelveTia.ILicenseInfo GetLicenseInfo()
    {
        return Exported.cqg();
    }

    public static string GetLicenseText()
    {
        return LicenseExtensions.GetLicenseKey(Exported);
    }

    public static void SetLicenseKey(string licenseKey)
    {
        LicenseExtensions.ApplyLicenseKey(Exported, licenseKey);
    }

    [Conditional("DEBUG")]
    public static void Reset()
    {
        LicenseExtensions.ShowEvaluationNotice(Exported);
    }

    [Conditional("DEBUG")]
    public static void Activate()
    {
        LicenseExtensions.ShowExpiredNotice(Exported);
    }

    [Conditional("DEBUG")]
    public static void Deactivate()
    {
        LicenseExtensions.ShowSupportExpiredNotice(Exported);
    }

    [Conditional("DEBUG")]
    public static void Refresh()
    {
        LicenseExtensions.ShowAllNotices(Exported);
    }

    public static void Lock()
    {
        LicenseExtensions.ShowEvaluationMessage(Exported);
    }

    public static void Unlock()
    {
        LicenseExtensions.ShowExpiredMessage(Exported);
    }

    public static void Start()
    {
        LicenseExtensions.ShowSupportExpiredMessage(Exported);
    }

    public static void Stop()
    {
        LicenseExtensions.ShowAllMessages(Exported);
    }

    internal static void RequireLicense<T>(T element, LicenseExceptionFactory[] exporterFunctions)
    {
        // The result of jb.bpx() is placed ahead of the caller's factories; a null array makes
        // Concat throw ArgumentNullException.
        exporterFunctions = new LicenseExceptionFactory[] { jb.bpx() }.Concat(exporterFunctions).ToArray();

        LicenseExtensions.ThrowIfFailed(Exported, license => Exported.coq((state, decision) =>
        {
            string message = LicenseExceptionFactory.GetMessage(state, decision);

            return new LicenseException(typeof(T), element, message);
        }, exporterFunctions));
    }

    private static IPredicate CreateLicense()
    {
        LicenseInfo info = LicenseInfo.CreateDefault();
        info.SetMaxRuntime((short)30);

        LicenseType licenseType = new LicenseType(0, ResourceStrings2.GetString(-1955382231), ResourceStrings2.GetString(-1955382256));

        // The evaluator combines the parsed GUID, the resource strings and license data for the
        // configured info. It is the only status entry given to the IPredicate below.
        ActivationLicense licenseEvaluator = new ActivationLicense(
            Guid.Parse(ResourceStrings2.GetString(-1955382183)),
            ResourceStrings2.GetString(-1955381838),
            null,
            LicenseData.Create<WelveTia.Advanced.Com.PlcAddressFactory>(info),
            null,
            ResourceStrings2.GetString(-1955382046),
            false);

        return new IPredicate(licenseType, typeof(LicenseGuard).Assembly, new LicenseStatusBase[] { licenseEvaluator });
    }
    #endregion
}
