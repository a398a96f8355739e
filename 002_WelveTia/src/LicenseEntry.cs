/*
 * Immutable license record with a value, a name and a description, compared by value so that two
 * entries built from the same three fields are equal and hash alike. The shared Unlicensed
 * instance carries value 0. A null name or description is stored as an empty string, which lets
 * Equals, GetHashCode and ToString use these fields without null checks.
 */
using System;
using WelveTia;

/// <summary>
///     License entry as reported by the API.
/// </summary>
[Preserve]
internal sealed class LicenseEntry : ILicenseType
{
    /// <summary>
    ///     Storage is empty, link machine to PLC host.
    /// </summary>
    public static readonly LicenseEntry Unlicensed = new LicenseEntry(0, "Storage empty", "Link machine to PLC host");

    /// <summary>
    ///     Store value.
    /// </summary>
    private readonly int value;

    /// <summary>
    ///     Name/ID of the license.
    /// </summary>
    private readonly string name;

    /// <summary>
    ///     Description of the license (API reported).
    /// </summary>
    private readonly string description;

    /// <summary>
    ///     Create new type.
    /// </summary>
    /// <param name="value">License value to report.</param>
    /// <param name="name">License name to report.</param>
    /// <param name="description">License description to report.</param>
    public LicenseEntry(int value, string name, string description)
    {
        this.value = value;
        this.name = name ?? string.Empty;
        this.description = description ?? string.Empty;
    }

    /// <summary>
    ///     Gets license value.
    /// </summary>
    /// <returns>License value.</returns>
    public int Id()
    {
        return this.value;
    }

    /// <summary>
    ///     Gets license name/id.
    /// </summary>
    public string Name
    {
        get { return this.name; }
    }

    /// <summary>
    ///     Gets license description.
    /// </summary>
    public string Description
    {
        get { return this.description; }
    }

    public override bool Equals(object obj)
    {
        if (obj is LicenseEntry other)
        {
            // All three fields must match; name and description are compared ordinally, so two
            // names that differ only in case count as different.
            return this.Id().Equals(other.Id()) &&
                   string.Equals(this.Name, other.Name, StringComparison.Ordinal) &&
                   string.Equals(this.Description, other.Description, StringComparison.Ordinal);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // XOR of the three parts, built from the same fields Equals compares, so equal entries
        // always give equal hashes.
        return this.Id() ^ this.Name.GetHashCode() ^ this.Description.GetHashCode();
    }

    public override string ToString()
    {
        // Only the name is returned, so entries that differ only in value or description print
        // alike.
        return this.Name;
    }
}
