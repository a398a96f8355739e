/*
 * Checks a license context's extended attributes against expected key/value entries.
 * GetLicenseStatus passes each entry to MatchEntry, which finds the key and then compares values
 * through the recursive MatchValue. Dictionaries match when every expected key matches. Arrays
 * match when every expected item matches some actual item. Scalars match by converting the actual
 * value to the expected value's type code.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using WelveTia.Advanced;

/// <summary>
/// A rule that matches key/value entries.
/// </summary>
[Preserve]
internal sealed class KeyValueMatchRule : PlcRuleBase {
	private readonly KeyValuePair<string, object>[] entries;

	/// <summary>
	/// The constructor.
	/// </summary>
	public KeyValueMatchRule(params KeyValuePair<string, object>[] entries)
		: this(null, entries) { }

	/// <summary>
	/// The constructor.
	/// </summary>
	public KeyValueMatchRule(ExceptionFactory factory, params KeyValuePair<string, object>[] entries)
		: base(factory) {
		this.entries = entries;
	}

	/// <summary>
	/// Evaluates the rule.
	/// </summary>
	public override RuleResult GetLicenseStatus(LicenseContext context) {
		// An empty entry list succeeds. All stops at the first entry that fails.
		if (entries.Length == 0 || entries.All(entry => MatchEntry(context, entry))) {
			return RuleResult.Success;
		} else {
			return RuleResult.Mismatch;
		}
	}

	private static bool MatchEntry(LicenseContext context, KeyValuePair<string, object> entry) {
		object actual;

		if (!context.GetExtendedAttributes().TryGetValue(entry.Key, out actual)) {
			return false;
		} else {
			// A null expected value only requires the key to be present.
			return (entry.Value == null ? true : MatchValue(actual, entry.Value));
		}
	}

	private static bool MatchValue(object actual, object expected) {
		bool result = false;
		object expectedItem;
		object[] actualItems, expectedItems;
		IReadOnlyDictionary<string, object> actualMap, expectedMap;
		TypeCode typeCode;

		// Extra actual keys are ignored. An empty expected map leaves result false, so it never
		// matches.
		if ((actualMap = (actual as IReadOnlyDictionary<string, object>)) != null && (expectedMap = (expected as IReadOnlyDictionary<string, object>)) != null) {
			foreach (var pair in expectedMap) {
				object value;
				if (actualMap.TryGetValue(pair.Key, out value)) {
					result = MatchValue(value, pair.Value);
				} else {
					result = false;
				}
				if (!result) {
					break;
				}
			}
		} else if ((actualItems = (actual as object[])) != null && (expectedItems = (expected as object[])) != null) {
			// Order and counts are not compared: expected [1, 1] matches actual [1]. An empty
			// expected array yields false.
			for (int i = 0; i < expectedItems.Length; i++) {
				bool found = false;
				expectedItem = expectedItems[i];
				for (int j = 0; j < actualItems.Length; j++) {
					found = MatchValue(actualItems[j], expectedItem);
					if (found) {
						break;
					}
				}
				result = found;
				if (!result) {
					break;
				}
			}
		} else if (actual != null && expected != null) {
			// An expected value whose type code is Object never matches. For example, actual "5"
			// with expected int 5 converts to 5 and matches. An actual value that cannot be
			// converted throws instead of returning false.
			if ((typeCode = Type.GetTypeCode(expected.GetType())) != TypeCode.Object) {
				actual = Convert.ChangeType(actual, typeCode, CultureInfo.InvariantCulture);
				result = Equals(actual, expected);
			}
		}
		return result;
	}
}
