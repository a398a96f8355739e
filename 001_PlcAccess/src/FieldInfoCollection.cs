/*
 * Keeps field accessors keyed by each accessor's Value; AddField wraps a FieldInfo, stores it and
 * hands it back.
 */
using WelveTia.Advanced;
using System.Collections.ObjectModel;
using System.Reflection;

internal sealed class FieldInfoCollection<T0> : KeyedCollection<T0, FieldAccessor<T0>> where T0 : new() {
    internal FieldInfoCollection() {
    }

    internal FieldAccessor<T0> AddField(FieldInfo e) {
        FieldAccessor<T0> @as = new FieldAccessor<T0>(e);
        // KeyedCollection throws ArgumentException on a second item with an equal key, so no
        // accessor is returned in that case.
        Add(@as);
        return @as;
    }

    protected override T0 GetKeyForItem(FieldAccessor<T0> e) {
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496447536), false);
        return e.Value;
    }
}
