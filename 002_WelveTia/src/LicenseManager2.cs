/// <summary>
/// Supplies typed random helpers over System.Random, builds the one licence manager shared by the
/// whole assembly, and defines a tag reference that binds a name to an array type. The licence
/// manager is built once in a static initializer, and every static member of LicenseManager2
/// forwards to LicenseExtensions or to that manager. The tag reference returns itself when its data
/// type is directly addressable. Otherwise it builds a copy bound to the new location and carries
/// its label across.
/// </summary>
internal static class LicenseManager2 {
	/// <summary>
	/// Created once, when the class is first used, and shared by every static member below.
	/// </summary>
	internal static readonly LicenseContext Instance = CreateLicenseManager();
	public static WelveTia.ILicenseInfo GetLicenseInfo() {
		return Instance.GetLazyRoot();
	}

	public static string GetLicenseString() {
		return LicenseExtensions.GetFirstLicenseKey(Instance);
	}

	public static void SetLicenseKey(string key) {
		LicenseExtensions.ActivateLicense(Instance, key);
	}

	/// <summary>
	/// Conditional removes calls to this method and the next three from any caller compiled without
	/// the DEBUG symbol, so in such builds they never run.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Activate() {
		LicenseExtensions.ShowEvaluationDialog(Instance);
	}
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Release() {
		LicenseExtensions.ShowExpiredDialog(Instance);
	}
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Reset() {
		LicenseExtensions.ShowSupportExpiredDialog(Instance);
	}
	[System.Diagnostics.Conditional("DEBUG")]
	public static void Refresh() {
		LicenseExtensions.ShowAllDialogs(Instance);
	}
	/// <summary>
	/// Unlike the DEBUG-only notify methods above, these four message methods run in every build.
	/// </summary>
	public static void Verify() {
		LicenseExtensions.ThrowEvaluationError(Instance);
	}

	public static void Validate() {
		LicenseExtensions.ThrowExpiredError(Instance);
	}

	public static void Check() {
		LicenseExtensions.ThrowSupportExpiredError(Instance);
	}

	public static void Unlock() {
		LicenseExtensions.ThrowAllErrors(Instance);
	}

	/// <summary>
	/// Captures the target and failures in a builder whose CreateException is handed to
	/// ThrowIfUnlicensed as the way to build the exception.
	/// </summary>
	internal static void RegisterWithException<T>(T target, PlcRuleBase[] failures) {
		LicenseManager2.LicenseExceptionBuilder<T> builder = new LicenseManager2.LicenseExceptionBuilder<T>();
		builder.Target = target;
		builder.Failures = failures;
		// Puts one more failure tag ahead of the caller's tags by building a new array, so the
		// caller's array is left as it was. A null failures array makes Concat throw
		// ArgumentNullException.
		builder.Failures = System.Linq.Enumerable.ToArray<PlcRuleBase>(System.Linq.Enumerable.Concat<PlcRuleBase>((System.Collections.Generic.IEnumerable<PlcRuleBase>)(new PlcRuleBase[] {
			ValidatorProvider.GetValidator()
		}), (System.Collections.Generic.IEnumerable<PlcRuleBase>)builder.Failures));
		LicenseExtensions.ThrowReturnedException(Instance, new System.Func<LicenseContext, System.Exception>(builder.CreateException));
	}

	/// <summary>
	/// Runs once, for the static field. The descriptor takes its licence info from the assembly
	/// that holds PlcAddressFactory, after the runtime limit of 30 set below has been applied to
	/// that info.
	/// </summary>
	private static LicenseContext CreateLicenseManager() {
		LicenseInfo info = LicenseInfo.CreateDefault();
		info.SetMaxRuntime(new System.Nullable<short>((short)30));
		LicenseType entry = new LicenseType(0, StringTable.aqh(1156718889), StringTable.aqh(1156718788));
		LicenseEntry descriptor = new LicenseEntry(System.Guid.Parse(StringTable.aqh(1156718729)), StringTable.aqh(1156718678), (string)null, new System.Nullable<LicenseFeature>(LicenseFeature.g<WelveTia.Advanced.Com.PlcAddressFactory>(info)), (IFilterableStore)null, StringTable.aqh(1156718988), false);
		return new LicenseContext(entry, typeof(LicenseManager2).Assembly, new LicenseRecord[] {
			descriptor
		});
	}

	/// <summary>
	/// Holds the target and failures so that CreateException can be passed as a Func delegate. T0
	/// is the type named in the LicenseException that results.
	/// </summary>
	private sealed class LicenseExceptionBuilder<T0> {
		public T0 Target;
		public PlcRuleBase[] Failures;
		public ExceptionFactory cachedCallback;
		public LicenseExceptionBuilder() {
		}
		internal System.Exception CreateException(LicenseContext manager) {
			// The ExceptionFactory delegate is made on first use and then reused through the
			// null-coalescing assignment.
			return LicenseManager2.Instance.BuildError(cachedCallback ?? (cachedCallback = new ExceptionFactory(BuildException)), Failures);
		}

		internal System.Exception BuildException(LicenseContext manager, RuleResult result) {
			string message = PlcRuleBase.GetErrorMessage(manager, result);
			return new System.ComponentModel.LicenseException(typeof(T0), (object)Target, message);
		}
	}
}
