/*
 * Key/value entry from EntryBase that also carries a DeviceVariable, which must be non-null at
 * construction and is stored only through a private setter.
 */
using System.Diagnostics;
internal sealed class TaggedEntry : EntryBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DeviceVariable connection;
    public TaggedEntry(DeviceVariable connection, object key, object value) : base(key, value) {
        Guard.NotNull((object)connection, ResourceStrings2.GetString(-1955385991), false);
        SetConnection(connection);
    }
    public DeviceVariable GetConnection() {
        return connection;
    }
    private void SetConnection(DeviceVariable value) {
        connection = value;
    }
}
