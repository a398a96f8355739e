/*
 * Immutable license descriptor made of an integer code, a name and a description, compared by
 * value. A shared NoLicense instance carries code 0 and resolved strings.
 */
using System.Reflection;
using System.Diagnostics;
using System;
using WelveTia.Advanced;

[Preserve]
internal sealed class LicenseType : WelveTia.ILicenseType
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int code;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string description;

    public LicenseType(int code, string name, string description)
    {
        this.code = code;
        // A null name or description becomes empty, so Name and Description never return null and
        // GetHashCode can call them without a null check.
        this.name = name ?? string.Empty;
        this.description = description ?? string.Empty;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly LicenseType NoLicense=new LicenseType(0,StringResolver.GetString(1596907153),StringResolver.GetString(1596907170));
    public int GetCode()
    {
        return this.code;
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
    }

    public override bool Equals(object obj)
    {
        LicenseType other = obj as LicenseType;
        if (other != null)
        {
            // Equal only to another LicenseType with the same code and ordinally identical
            // strings, so names that differ only in letter case make two instances unequal.
            return GetCode().Equals(other.GetCode()) && string.Equals(Name, other.Name, StringComparison.Ordinal) && string.Equals(Description, other.Description, StringComparison.Ordinal);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // XORs the three parts; Equals checks all three parts too, so equal instances always hash
        // alike.
        return GetCode() ^ Name.GetHashCode() ^ Description.GetHashCode();
    }

    public override string ToString()
    {
        return Name;
    }
}
