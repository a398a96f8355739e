/*
 * Immutable license type identified by an id, a name and a description. Equality compares all
 * three, with ordinal string comparison. A null name or description is stored as an empty string,
 * so equality, hashing and ToString never see null.
 */
using System;
using System.Diagnostics;
[System.Reflection.Preserve]
internal sealed class LicenseType : WelveTia.ILicenseType {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int typeId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string description;
    public LicenseType(int typeId, string name, string description) {
        this.typeId = typeId;
        this.name = name ?? string.Empty;
        this.description = description ?? string.Empty;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly LicenseType Default = new LicenseType(0, ResourceStrings2.GetString(-1955391711), ResourceStrings2.GetString(-1955391722));
    public int GetTypeId() {
        return typeId;
    }
    public string Name {
        get {
            return name;
        }
    }
    public string Description {
        get {
            return description;
        }
    }
    public override bool Equals(object obj) {
        LicenseType other = obj as LicenseType;
        if (other != null) {
            // Equal only when id, name and description all match exactly, case included.
            return GetTypeId().Equals(other.GetTypeId()) && string.Equals(Name, other.Name, StringComparison.Ordinal) && string.Equals(Description, other.Description, StringComparison.Ordinal);
        }
        return false;
    }
    public override int GetHashCode() {
        // XOR of the id and both string hashes; equal instances share all three values, so they
        // hash alike.
        return GetTypeId() ^ Name.GetHashCode() ^ Description.GetHashCode();
    }
    public override string ToString() {
        return Name;
    }
}
