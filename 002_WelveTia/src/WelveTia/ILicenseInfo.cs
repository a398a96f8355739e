using System;
using System.Runtime.InteropServices;

namespace WelveTia;

/// <summary>
/// Gives access to information about a licence.
/// </summary>
[ComVisible(false)]
[Preserve]
public interface ILicenseInfo
{
	/// <summary>
	/// Gets the date on which the licence expires.
	/// </summary>
	DateTime? ExpiryDate { get; }

	/// <summary>
	/// Gets the date on which the support period of the licence expires.
	/// </summary>
	DateTime? SupportExpiryDate { get; }

	/// <summary>
	/// Gets a value indicating whether the SDK runs as an evaluation.
	/// </summary>
	bool IsEvaluation { get; }

	/// <summary>
	/// Gets a value indicating whether the licence is a subscription.
	/// </summary>
	bool IsSubscription { get; }

	/// <summary>
	/// Gets a value indicating whether the licence has expired.
	/// </summary>
	bool IsExpired { get; }

	/// <summary>
	/// Gets a value indicating whether the support period of the licence has expired.
	/// </summary>
	bool IsSupportExpired { get; }

	/// <summary>
	/// Gets the type of the licence.
	/// </summary>
	ILicenseType Type { get; }
}
