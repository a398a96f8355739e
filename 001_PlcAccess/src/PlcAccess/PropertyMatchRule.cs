/*
 * Checks license rules against engine metadata. PropertyMatchRule reports Valid when every
 * required key exists in the engine's metadata and, where an expected value is given, the stored
 * value matches it recursively. Nested dictionaries must contain every expected key, arrays must
 * contain every expected element somewhere, and scalars are compared after converting the actual
 * value to the expected type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    ///   Represents a license rule that requires the engine's metadata to hold
    ///   the specified entries.
    /// </summary>
    [Preserve]
    internal sealed class PropertyMatchRule : LicenseValidator
    {
        /// <summary>
        /// The required metadata entries. An entry whose Value is null only requires its key to
        /// exist.
        /// </summary>
        private readonly KeyValuePair<string, object>[] entries;

        public PropertyMatchRule(params KeyValuePair<string, object>[] value)
            : this(null, value)
        {
        }

        public PropertyMatchRule(LicenseCallback operation, params KeyValuePair<string, object>[] value)
            : base(operation)
        {
            this.entries = value;
        }

        public override LicenseCheckInfo DetermineStatus(PlcEngine engine)
        {
            // A rule with no entries is valid without reading the metadata. Otherwise All stops at
            // the first entry that fails to match.
            if ((this.entries.Length == 0) || this.entries.All((x) => PropertyMatchRule.Matches(engine, x)))
            {
                return LicenseCheckInfo.Valid;
            }

            return LicenseCheckInfo.Invalid;
        }

        private static bool Matches(PlcEngine engine, KeyValuePair<string, object> entry)
        {
            object value;
            // A missing key fails even when the expected value is null. For example, an entry for
            // key A with a null value passes for any stored value, including null, but fails when
            // A is absent from the metadata.
            return ((engine.GetMetadata().TryGetValue(entry.Key, out value))
                    && ((entry.Value == null) || (PropertyMatchRule.ValuesMatch(value, entry.Value))));
        }

        private static bool ValuesMatch(object actual, object expected)
        {
            var result = false;

            // Dictionary case: every expected key must exist in the actual dictionary with a
            // recursively matching value, and extra actual keys are ignored. An empty expected
            // dictionary leaves result false, so it never matches.
            var dictionary = actual as IReadOnlyDictionary<string, object>;
            if (dictionary != null)
            {
                var idictionary = expected as IReadOnlyDictionary<string, object>;
                if (idictionary != null)
                {
                    foreach (var kvp in idictionary)
                    {
                        object value;
                        if (dictionary.TryGetValue(kvp.Key, out value))
                            result = PropertyMatchRule.ValuesMatch(value, kvp.Value);
                        else
                            result = false;

                        if (!result)
                            break;
                    }

                    return result;
                }
            }

            // Reached when either side is not a dictionary. Array case: each expected element must
            // match at least one actual element, in any order. For example, actual {1, 2, 3} with
            // expected {3, 1} matches, and expected {1, 1} matches actual {1}, but expected {4}
            // does not. An empty expected array returns false.
            var array = actual as object[];
            if (array != null)
            {
                var array2 = expected as object[];
                if (array2 != null)
                {
                    for (var i = 0; i < array2.Length; i++)
                    {
                        var equal = false;
                        var value = array2[i];

                        for (var j = 0; j < array.Length; j++)
                        {
                            equal = PropertyMatchRule.ValuesMatch(array[j], value);

                            if (equal)
                                break;
                        }

                        result = equal;
                        if (!result)
                            break;
                    }

                    return result;
                }
            }

            // Scalar case: the actual value is converted to the expected value's TypeCode using
            // the invariant culture, then compared with Equals. For example, an actual string "5"
            // against an expected int 5 converts to 5 and matches. A null on either side, or an
            // expected value whose TypeCode is Object, gives false. An actual value that cannot be
            // converted makes Convert.ChangeType throw instead of returning false.
            if ((actual != null) && (expected != null))
            {
                var supertype = Type.GetTypeCode(expected.GetType());
                if (supertype != TypeCode.Object)
                {
                    actual = Convert.ChangeType(actual, supertype, CultureInfo.InvariantCulture);
                    result = object.Equals(actual, expected);
                }
            }

            return result;
        }
    }
}
