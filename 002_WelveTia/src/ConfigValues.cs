/*
 * Exposes product details from a string key/value table, with one lookup key per property. Missing
 * keys give null, except that DisplayName falls back to Product and Author falls back to Culture.
 * The flag and integer readers parse their text and fall back to false and 1. The table passed in
 * is kept by reference, so later changes to it show through.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Reflection;

[Preserve]
internal sealed class ConfigValues : ProductInfo
{
    private readonly Dictionary<string, string> values;

    internal ConfigValues(Dictionary<string, string> entries)
    {
        // entries must be non-null; the guard rejects null before it is stored.
        ArgumentGuard.ValidateNotNull(entries, StringTable.Get(1156723915), false);
        values = entries;
    }

    [SpecialName]
    public override string Title()
    {
        if (values.TryGetValue(StringTable.Get(1156712629), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string DisplayName()
    {
        if (values.TryGetValue(StringTable.Get(1156714474), out var value))
        {
            return value;
        }

        // A missing display name falls back to the product value, which may itself be null.
        return Product();
    }

    [SpecialName]
    public override string Author()
    {
        if (values.TryGetValue(StringTable.Get(1156714371), out var value))
        {
            return value;
        }

        // A missing author falls back to the culture value, which may be null.
        return Culture();
    }

    [SpecialName]
    public override string Version()
    {
        if (values.TryGetValue(StringTable.Get(1156712826), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Copyright()
    {
        if (values.TryGetValue(StringTable.Get(1156712597), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Description()
    {
        if (values.TryGetValue(StringTable.Get(1156712656), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Product()
    {
        if (values.TryGetValue(StringTable.Get(1156712733), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Culture()
    {
        if (values.TryGetValue(StringTable.Get(1156712762), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Url()
    {
        if (values.TryGetValue(StringTable.Get(1156712455), out var value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// Tries the first key, then the second, and returns the first value found, or null if neither
    /// is present.
    /// </summary>
    public string LookupNameOrAlternate()
    {
        if (values.TryGetValue(StringTable.Get(1156714421), out var value))
        {
            return value;
        }

        if (values.TryGetValue(StringTable.Get(1156714410), out var value2))
        {
            return value2;
        }

        return null;
    }

    [SpecialName]
    public override string Comments()
    {
        if (values.TryGetValue(StringTable.Get(1156712520), out var value))
        {
            return value;
        }

        return null;
    }

    [SpecialName]
    public override string Trademark()
    {
        if (values.TryGetValue(StringTable.Get(1156712554), out var value))
        {
            return value;
        }

        return null;
    }

    public bool ReadFlag()
    {
        // Only text that bool.TryParse accepts, such as "true" or "False", gives a value; an
        // absent key or any other text gives false.
        if (values.TryGetValue(StringTable.Get(1156714321), out var value) && bool.TryParse(value, out var result))
        {
            return result;
        }

        return false;
    }

    /// <summary>
    /// Returns the stored integer when it is positive, else 1: "5" gives 5, while "0", "-3" or "x"
    /// give 1, and an absent key also gives 1.
    /// </summary>
    public int ReadPositiveInt()
    {
        int result = 1;
        if (values.TryGetValue(StringTable.Get(1156714495), out var value) && (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) || result <= 0))
        {
            // Needed because a failed TryParse leaves result at 0.
            result = 1;
        }

        return result;
    }

    [SpecialName]
    public override string Identifier()
    {
        if (values.TryGetValue(StringTable.Get(1156712531), out var value))
        {
            return value;
        }

        return null;
    }
}
