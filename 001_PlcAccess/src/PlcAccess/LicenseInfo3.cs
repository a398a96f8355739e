/*
 * A snapshot of licence state that stays fixed until Refresh copies it from the engine returned by
 * the stored provider. The private setters are called only from Refresh. The public properties
 * therefore show the last applied refresh, or defaults before the first one. The shared Instance
 * reads from PlcEngine.Empty.
 */
namespace PlcAccess {
	using System;
	using System.Diagnostics;
	using WelveTia;
	using System.Reflection;
	[Preserve]
	internal sealed class LicenseInfo3 : ILicenseInfo {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Func<PlcEngine> engineProvider;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		DateTime? expiryDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		DateTime? supportExpiryDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isEvaluation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isSubscription;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isExpired;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isSupportExpired;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		LicenseInfo2 licenseType;

		public LicenseInfo3(Func<PlcEngine> engineProvider) {
			this.engineProvider = engineProvider;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly LicenseInfo3 Instance = new LicenseInfo3(() => PlcEngine.Empty);

		public DateTime? ExpiryDate {
			get {
				return expiryDate;
			}
		}

		void SetExpiryDate(DateTime? value) {
			expiryDate = value;
		}

		public DateTime? SupportExpiryDate {
			get {
				return supportExpiryDate;
			}
		}

		void SetSupportExpiryDate(DateTime? value) {
			supportExpiryDate = value;
		}

		public bool IsEvaluation {
			get {
				return isEvaluation;
			}
		}

		void SetIsEvaluation(bool value) {
			isEvaluation = value;
		}

		public bool IsSubscription {
			get {
				return isSubscription;
			}
		}

		void SetIsSubscription(bool value) {
			isSubscription = value;
		}

		public bool IsExpired {
			get {
				return isExpired;
			}
		}

		void SetIsExpired(bool value) {
			isExpired = value;
		}

		public bool IsSupportExpired {
			get {
				return isSupportExpired;
			}
		}

		void SetIsSupportExpired(bool value) {
			isSupportExpired = value;
		}

		internal LicenseInfo2 GetLicenseType() {
			return licenseType;
		}

		void SetLicenseType(LicenseInfo2 value) {
			licenseType = value;
		}

		public void Refresh() {
			PlcEngine val = engineProvider();
			// With no engine, or an engine without devices, the method returns early and every
			// earlier value is kept.
			if (val == null || val.GetDevices().Count == 0) {
				return;
			}
			SetLicenseType(val.GetOptions());
			SetIsEvaluation(val.IsDemo());
			SetIsSubscription(val.IsFrozen());
			SetIsExpired(val.IsLocked());
			SetIsSupportExpired(val.IsLicenseExpired());
			if (val.IsConnected()) {
				SetExpiryDate(new DateTime?(val.GetCreatedAt()));
			} else {
				SetExpiryDate(null);
			}
			DateTime? expiryDate2 = ExpiryDate;
			// If the connected branch gave no date and IsSecure is true, expiry becomes today's
			// local date plus GetBuildVersion days. For example, with today D and a value of 30,
			// expiry is D plus 30 days at midnight.
			if (!expiryDate2.HasValue && val.IsSecure()) {
				expiryDate2 = DateTime.Now.Date;
				SetExpiryDate(expiryDate2.Value.AddDays(val.GetBuildVersion()));
			}
			if (val.IsTrial()) {
				// Only the date part is kept, so the support expiry is always at midnight.
				DateTime date = val.GetExpiryDate();
				SetSupportExpiryDate(new DateTime?(date.Date));
			} else {
				SetSupportExpiryDate(null);
			}
		}

		public override string ToString() {
			LicenseInfo2 info = GetLicenseType();
			// Until a refresh sets a licence type, a fixed resource text is returned instead of a
			// name.
			if (info == null) {
				return StringResources.GetString(-1445226093);
			}
			return info.Name + StringResources.GetString(-1445226079);
		}

		WelveTia.ILicenseType WelveTia.ILicenseInfo.Type {
			get {
				return GetLicenseType();
			}
		}
	}
}
