/*
 * Checks license metadata against a set of required key/value pairs. Evaluate succeeds when there
 * are no pairs or when every pair matches. Each pair's key must be in the manager's metadata, and
 * a non-null expected value is compared with ValuesMatch. ValuesMatch recurses through nested
 * dictionaries and arrays down to a scalar comparison.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;

[Preserve]
internal sealed class PropertyMatchRule : ArgumentTag
{
    private readonly KeyValuePair<string, object>[] requiredProperties;

    public PropertyMatchRule(params KeyValuePair<string, object>[] properties)
        : this((ExceptionFactory)null, properties)
    {
    }

    public PropertyMatchRule(ExceptionFactory exceptionFactory, params KeyValuePair<string, object>[] properties)
        : base(exceptionFactory)
    {
        requiredProperties = properties;
    }

    public override CheckResult Evaluate(LicenseManager manager)
    {
        if (requiredProperties.Length == 0 || requiredProperties.All((KeyValuePair<string, object> pair) => Matches(manager, pair)))
        {
            return CheckResult.Success;
        }

        return CheckResult.PropertyMismatch;
    }

    private static bool Matches(LicenseManager manager, KeyValuePair<string, object> pair)
    {
        // A null expected value only requires the key to be present, so (key, null) matches any
        // stored value.
        return manager.Metadata().TryGetValue(pair.Key, out var value) && ((pair.Value == null) || ValuesMatch(value, pair.Value));
    }

    private static bool ValuesMatch(object actual, object expected)
    {
        bool flag = false;
        // For nested dictionaries, every expected key must exist in the actual map and match
        // recursively; extra actual keys are ignored.
        if (actual is IReadOnlyDictionary<string, object> actualMap)
        {
            if (expected is IReadOnlyDictionary<string, object> expectedMap)
            {
                foreach (KeyValuePair<string, object> item in expectedMap)
                {
                    flag = actualMap.TryGetValue(item.Key, out var value) && ValuesMatch(value, item.Value);
                    if (!flag)
                    {
                        break;
                    }
                }

                return flag;
            }
        }

        // For arrays, each expected element must match at least one actual element, in any order,
        // so actual {1,2,3} matches expected {3,1} but not {4}.
        object[] array = actual as object[];
        if (array != null)
        {
            object[] array2 = expected as object[];
            if (array2 != null)
            {
                for (int i = 0; i < array2.Length; i++)
                {
                    bool flag2 = false;
                    object other = array2[i];
                    for (int j = 0; j < array.Length; j++)
                    {
                        flag2 = ValuesMatch(array[j], other);
                        if (flag2)
                        {
                            break;
                        }
                    }

                    flag = flag2;
                    if (!flag)
                    {
                        break;
                    }
                }

                return flag;
            }
        }

        // For scalars, the actual value is converted to the expected value's type code before
        // Equals, so actual "42" matches expected int 42. Convert.ChangeType throws when the
        // conversion fails, for example "abc" to Int32.
        if (actual != null && expected != null && Type.GetTypeCode(expected.GetType()) != TypeCode.Object)
        {
            actual = Convert.ChangeType(actual, Type.GetTypeCode(expected.GetType()), System.Globalization.CultureInfo.InvariantCulture);
            flag = object.Equals(actual, expected);
        }

        return flag;
    }
}
