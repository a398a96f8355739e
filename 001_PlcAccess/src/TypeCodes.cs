using System;
using System.Diagnostics;

/// <summary>
/// Static convinient factory for <see cref="AreaKind"/> and single character representation.
/// </summary>
/// <remarks>
/// This class is NOT a type converter.
/// </remarks>
internal static class TypeCodes
{
    /// <summary>
    /// Parses an area from its name, using the standard notation.
    /// </summary>
    /// <param name="value">A string represents either <see cref="AreaKind"/> type or its single char representation.</param>
    /// <returns>The <see cref="AreaKind"/> type.</returns>
    [DebuggerStepThrough]
    public static AreaKind ParseTypeCode(string value)
    {
        return ParseTypeCode(value, AddressStyle.Standard);
    }
    /// <summary>
    /// Parses an area from its name.
    /// </summary>
    /// <param name="value">A string represents either <see cref="AreaKind"/> type or its single char representation.</param>
    /// <param name="option">The notation of the name.</param>
    /// <returns>The <see cref="AreaKind"/> type.</returns>
    [DebuggerStepThrough]
    public static AreaKind ParseTypeCode(string value, AddressStyle option)
    {
        // A null name is rejected here, before ToUpperInvariant could fail on it.
        ArgumentGuard.NotNull(value, StringResolver.GetString(1496445213));
        // Input is upper-cased with the invariant culture before comparison, so matching ignores
        // case, and a name only ever matches if its resolved constant is itself upper case.
        value = value.ToUpperInvariant();
        switch (option)
        {
            // NC, S7Basic, S7_1, S7_2 and S7_3 resolve different keys in this notation than in the
            // standard one. PG, OP, UA_C and UA_H_HashedCertificate resolve the same keys in both.
            case AddressStyle.NoCode:
                {
                    if (value == StringResolver.GetString(1496445993))
                        return AreaKind.NC;
                    if (value == StringResolver.GetString(1496445985))
                        return AreaKind.PG;
                    if (value == StringResolver.GetString(1496446042))
                        return AreaKind.OP;
                    if (value == StringResolver.GetString(1496446034))
                        return AreaKind.S7Basic;
                    if (value == StringResolver.GetString(1496446018))
                        return AreaKind.S7_1;
                    if (value == StringResolver.GetString(1496446074))
                        return AreaKind.S7_2;
                    if (value == StringResolver.GetString(1496446067))
                        return AreaKind.S7_3;
                    if (value == StringResolver.GetString(1496446052))
                        return AreaKind.UA_C;
                    if (value == StringResolver.GetString(1496442687))
                        return AreaKind.UA_H_HashedCertificate;
                }
                // An unmatched name falls out of the switch and reaches the throw below.
                break;
            case AddressStyle.Standard:
                {
                    if (value == StringResolver.GetString(1496446192))
                        return AreaKind.NC;
                    if (value == StringResolver.GetString(1496445985))
                        return AreaKind.PG;
                    if (value == StringResolver.GetString(1496446042))
                        return AreaKind.OP;
                    if (value == StringResolver.GetString(1496446184))
                        return AreaKind.S7Basic;
                    if (value == StringResolver.GetString(1496446176))
                        return AreaKind.S7_1;
                    if (value == StringResolver.GetString(1496447768))
                        return AreaKind.S7_2;
                    if (value == StringResolver.GetString(1496447761))
                        return AreaKind.S7_3;
                    if (value == StringResolver.GetString(1496446052))
                        return AreaKind.UA_C;
                    if (value == StringResolver.GetString(1496442687))
                        return AreaKind.UA_H_HashedCertificate;
                }
                break;
        }
        // Reached for an unmatched name or for an option other than the two handled. The exception
        // carries no message or parameter name.
        throw new ArgumentException();
    }
    /// <summary>
    /// Returns the single character representation of an area, using the standard notation.
    /// </summary>
    /// <param name="value">A <see cref="AreaKind"/> value.</param>
    /// <returns>The single character representation of specified area.</returns>
    public static char GetCharCode(AreaKind value)
    {
        return GetCharCode(value, AddressStyle.Standard);
    }
    /// <summary>
    /// Returns the single character representation of an area.
    /// </summary>
    /// <param name="value">A <see cref="AreaKind"/> value.</param>
    /// <param name="option">The notation of the name.</param>
    /// <returns>The single character representation of specified area.</returns>
    public static char GetCharCode(AreaKind value, AddressStyle option)
    {
        // GetTypeName throws for an unknown area or option, so no fallback character is needed
        // here.
        string returnValue = GetTypeName(value, option);

        // Only the first character is kept. Two areas whose names start with the same character
        // get the same code, so the code cannot serve as a unique key back to the area.
        return returnValue[0];
    }
    /// <summary>
    /// Returns the name of an area, using the standard notation.
    /// </summary>
    /// <param name="value">A <see cref="AreaKind"/> value.</param>
    /// <returns>The name of specified area.</returns>
    public static string GetTypeName(AreaKind value)
    {
        return GetTypeName(value, AddressStyle.Standard);
    }
    /// <summary>
    /// Returns the name of an area.
    /// </summary>
    /// <param name="value">A <see cref="AreaKind"/> value.</param>
    /// <param name="option">The notation of the name.</param>
    /// <returns>The name of specified area.</returns>
    public static string GetTypeName(AreaKind value, AddressStyle option)
    {
        // Each branch must use the same resolver keys as the matching branch of ParseTypeCode, so
        // that a name produced here parses back to the same area.
        switch (option)
        {
            case AddressStyle.NoCode:
                {
                    if (value == AreaKind.NC)
                        return StringResolver.GetString(1496445993);
                    if (value == AreaKind.PG)
                        return StringResolver.GetString(1496445985);
                    if (value == AreaKind.OP)
                        return StringResolver.GetString(1496446042);
                    if (value == AreaKind.S7Basic)
                        return StringResolver.GetString(1496446034);
                    if (value == AreaKind.S7_1)
                        return StringResolver.GetString(1496446018);
                    if (value == AreaKind.S7_2)
                        return StringResolver.GetString(1496446074);
                    if (value == AreaKind.S7_3)
                        return StringResolver.GetString(1496446067);
                    if (value == AreaKind.UA_C)
                        return StringResolver.GetString(1496446052);
                    if (value == AreaKind.UA_H_HashedCertificate)
                        return StringResolver.GetString(1496442687);
                }
                break;
            case AddressStyle.Standard:
                {
                    if (value == AreaKind.NC)
                        return StringResolver.GetString(1496446192);
                    if (value == AreaKind.PG)
                        return StringResolver.GetString(1496445985);
                    if (value == AreaKind.OP)
                        return StringResolver.GetString(1496446042);
                    if (value == AreaKind.S7Basic)
                        return StringResolver.GetString(1496446184);
                    if (value == AreaKind.S7_1)
                        return StringResolver.GetString(1496446176);
                    if (value == AreaKind.S7_2)
                        return StringResolver.GetString(1496447768);
                    if (value == AreaKind.S7_3)
                        return StringResolver.GetString(1496447761);
                    if (value == AreaKind.UA_C)
                        return StringResolver.GetString(1496446052);
                    if (value == AreaKind.UA_H_HashedCertificate)
                        return StringResolver.GetString(1496442687);
                }
                break;
        }
        // Reached for an area not listed under the chosen option, or for an unhandled option.
        throw new ArgumentException();
    }
}
