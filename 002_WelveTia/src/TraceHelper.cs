/*
 * Gives static access to one shared LicenseManager, taken from LicenseManager2.Instance when the
 * class is initialized, and forwards each call to a LicenseExtensions helper. Trace, Enter, Exit
 * and Reset carry the Conditional("DEBUG") attribute, so calls to them are dropped from code
 * compiled without DEBUG. ReportLicenseFailure runs license validation with an exception factory.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

#endregion

/// <summary>
///  Provides access to the license state and its notifications.
/// </summary>
internal static class TraceHelper {
  internal static readonly LicenseManager log = CreateLog();

  internal static LicenseInfo GetCurrentState() {
    return log.GetLazy();
  }

  public static String GetLastMessage() {
    return LicenseExtensions.GetFirstProductName(log);
  }

  public static void SetMessage(String feature) {
    LicenseExtensions.RemoveFeature(log, feature);
  }

  /// <summary>
  /// Calls to this method and the three below it vanish from callers compiled without the DEBUG
  /// symbol.
  /// </summary>
  [Conditional("DEBUG")]
  public static void Trace() {
    LicenseExtensions.NotifyEvaluation(log);
  }

  [Conditional("DEBUG")]
  public static void Enter() {
    LicenseExtensions.NotifyExpiry(log);
  }

  [Conditional("DEBUG")]
  public static void Exit() {
    LicenseExtensions.NotifySupportExpiry(log);
  }

  [Conditional("DEBUG")]
  public static void Reset() {
    LicenseExtensions.NotifyAll(log);
  }

  public static void Suspend() {
    LicenseExtensions.ShowEvaluationMessage(log);
  }

  public static void Resume() {
    LicenseExtensions.ShowExpiryMessage(log);
  }

  public static void Start() {
    LicenseExtensions.ShowSupportMessage(log);
  }

  public static void Stop() {
    LicenseExtensions.ShowAllMessages(log);
  }

  internal static void ReportLicenseFailure<T>(T target, ArgumentTag[] items) {
    // The arguments come in a fixed order: the default service first, then the caller's items,
    // then the LicenseFailureProvider item.
    ArgumentTag[] arguments = new ArgumentTag[] { ServiceLocator.GetDefaultService() }
        .Concat(items)
        .Concat(GetDefaultItems())
        .ToArray();
    // The factory passed to Validate builds a System.ComponentModel.LicenseException that names
    // type T and target, with its message from ArgumentTag.GetMessage.
    LicenseExtensions.ThrowIfUnlicensed(log, manager => log.Validate(
        new ExceptionFactory((owner, result) => new System.ComponentModel.LicenseException(
            typeof(T), target, ArgumentTag.GetMessage(owner, result))),
        arguments));
  }

  private static LicenseManager CreateLog() {
    return LicenseManager2.Instance;
  }

  private static IEnumerable<ArgumentTag> GetDefaultItems() {
    yield return LicenseFailureProvider.Create();
  }
}
