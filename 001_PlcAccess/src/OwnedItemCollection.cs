/*
 * Holds tag entries keyed by the result of xu(). When built with an owner, it keeps each entry's
 * dim link in step with membership. Entries get dim(owner) on insert or replacement, and dim(null)
 * on removal, replacement or clear. Without an owner, none of these calls are made.
 */
using WelveTia.Advanced;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed class OwnedItemCollection : KeyedCollection<TagDescriptor, TagEntry> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TagEntry owner;

    public OwnedItemCollection() {
    }

    public OwnedItemCollection(TagEntry e)
        : this() {
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496447232), false);
        owner = e;
    }

    /// <summary>
    /// Items go through Add and so through InsertItem, which attaches each one to the owner.
    /// </summary>
    public OwnedItemCollection(TagEntry e, IEnumerable<TagEntry> @as)
        : this(e) {
        foreach (TagEntry @do in @as) {
            Add(@do);
        }
    }

    public TagEntry GetOwner() {
        return owner;
    }

    protected override void ClearItems() {
        if (owner != null) {
            // Entries are detached before base.ClearItems empties Items, because afterwards there
            // would be nothing left to walk.
            for (int e = 0; e < Count; e++) {
                Items[e].dim(null);
            }
        }
        base.ClearItems();
    }

    protected override TagDescriptor GetKeyForItem(TagEntry e) {
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496447536), false);
        return e.xu();
    }

    protected override void InsertItem(int e, TagEntry @as) {
        // The base insert runs first, so an entry rejected for a duplicate key is never attached.
        base.InsertItem(e, @as);
        if (owner != null) {
            @as.dim(owner);
        }
    }

    protected override void RemoveItem(int e) {
        TagEntry @as = Items[e];
        base.RemoveItem(e);
        if (owner != null) {
            @as.dim(null);
        }
    }

    protected override void SetItem(int e, TagEntry @as) {
        if (owner != null) {
            Items[e].dim(null);
        }
        base.SetItem(e, @as);
        if (owner != null) {
            @as.dim(owner);
        }
    }
}
