/*
 * A license factory whose state depends only on required license properties. Each required key
 * must be present among the predicate's properties, and a non-null required value must match the
 * value that is present. GetState returns Valid when every requirement holds and InvalidOption
 * otherwise, which the base GetMessage turns into its option-missing message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CA1715

[System.Reflection.Preserve]
internal sealed class RequirementExceptionFactory : LicenseExceptionFactory
{
    private readonly KeyValuePair<string, object>[] properties;

    public RequirementExceptionFactory(params KeyValuePair<string, object>[] properties)
        : this(null, properties)
    { }

    public RequirementExceptionFactory(LicenseExceptionCallback exception, params KeyValuePair<string, object>[] properties)
        : base(exception)
    {
        this.properties = properties;
    }

    /// <summary>
    /// Returns the state of the given <paramref name="licensable" />.
    /// </summary>
    /// <param name="licensable"></param>
    /// <returns>The state of the given <paramref name="licensable" /> as a <see cref="Decision" />.</returns>
    public override Decision GetState(IPredicate licensable)
    {
        // No requirements means Valid. Otherwise All stops at the first property that is missing
        // or does not match.
        if (properties.Length == 0 || properties.All(x => IsPropertyProvided(licensable, x)))
        {
            return Decision.Valid;
        }
        return Decision.InvalidOption;
    }

    private static bool IsPropertyProvided(IPredicate licensable, KeyValuePair<string, object> x)
    {
        // A requirement with a null value is met as long as the key is present.
        return licensable.GetProperties().TryGetValue(x.Key, out var rx) && (x.Value == null || IsValueEqual(rx, x.Value));
    }

    private static bool IsValueEqual(object current, object needed)
    {
        bool result = false;
        // Dictionaries match when every needed key exists and its value matches recursively; extra
        // keys in the current value are ignored. An empty needed dictionary or array leaves the
        // result false.
        if (current is IReadOnlyDictionary<string, object> dictC && needed is IReadOnlyDictionary<string, object> dictN)
        {
            foreach (var pairN in dictN)
            {
                if (dictC.TryGetValue(pairN.Key, out var valueC))
                {
                    result = IsValueEqual(valueC, pairN.Value);
                }
                else
                {
                    result = false;
                }
                if (!result)
                {
                    break;
                }
            }
        }
        else if (current is object[] vC && needed is object[] vN)
        {
            // Arrays match when each needed element equals some current element, in any order.
            for (int i = 0; i < vN.Length; i++)
            {
                bool rwsN = false;
                var valueN = vN[i];

                for (int j = 0; j < vC.Length; j++)
                {
                    rwsN = IsValueEqual(vC[j], valueN);
                    if (rwsN)
                    {
                        break;
                    }
                }
                result = rwsN;
                if (!result)
                {
                    break;
                }
            }
        }
        else if (current != null && needed != null)
        {
            // Scalars are compared after the current value is converted to the needed value's type
            // with the invariant culture, so a current string "5" matches a needed int 5. A needed
            // value whose type code is Object never matches. A conversion that cannot be done
            // throws from Convert.ChangeType.
            TypeCode typeCode = Type.GetTypeCode(needed.GetType());
            if (!typeCode.Equals(TypeCode.Object))
            {
                current = Convert.ChangeType(current, typeCode, System.Globalization.CultureInfo.InvariantCulture);
                result = object.Equals(current, needed);
            }
        }
        return result;
    }
}

#pragma warning restore CA1715
