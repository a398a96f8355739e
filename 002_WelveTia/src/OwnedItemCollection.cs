/*
 * Keeps child ScopeNode items keyed by their data type. When an owner was given, it keeps each
 * item's parent link in step with membership: inserted items and replacements get the owner as
 * parent, and removed, replaced or cleared items are reset to null. A collection built without an
 * owner never touches parent links.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

#endregion

/// <summary>
///  Defines a collection of <see cref="ScopeNode"/> instances keyed by their data type.
/// </summary>
internal sealed class OwnedItemCollection :
    KeyedCollection<PlcTag, ScopeNode> {

  /// <summary>
  ///  Returns the owner object of the collection.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ScopeNode _owner;

  #region Constructor
  public OwnedItemCollection() {
  }

  public OwnedItemCollection(ScopeNode owner)
      : this() {
    ArgumentGuard.ValidateNotNull(owner, StringTable.GetString(1156722400), false);
    _owner = owner;
  }

  public OwnedItemCollection(ScopeNode owner,
      IEnumerable<ScopeNode> items)
      : this(owner) {
    // Each item goes through Add, so InsertItem sets its parent. A second item with an equal data
    // type makes KeyedCollection throw ArgumentException partway through, leaving the earlier
    // items added.
    foreach (ScopeNode node in items) {
      this.Add(node);
    }
  }
  #endregion Constructor

  /// <summary>
  ///  Gets the node owning the collection.
  /// </summary>
  public ScopeNode GetOwner() {
    return _owner;
  }

  override protected void ClearItems() {
    // Parents are cleared before base.ClearItems, because the items can no longer be reached once
    // Items is emptied.
    if (_owner != null) {
      for (int count = 0; count < this.Count; count++) {
        Items[count].SetParentNode(null);
      }
    }
    base.ClearItems();
  }

  protected override PlcTag GetKeyForItem(ScopeNode node) {
    ArgumentGuard.ValidateNotNull(node, StringTable.GetString(1156722680), false);
    return node.GetDataType();
  }

  protected override void InsertItem(Int32 index, ScopeNode node) {
    base.InsertItem(index, node);
    if (_owner != null) {
      node.SetParentNode(_owner);
    }
  }

  protected override void RemoveItem(int index) {
    // The item is taken first because, after base.RemoveItem, the index points to another item or
    // lies past the end.
    ScopeNode item = Items[index];
    base.RemoveItem(index);
    if (_owner != null) {
      item.SetParentNode(null);
    }
  }

  protected override void SetItem(Int32 index, ScopeNode node) {
    if (_owner != null) {
      Items[index].SetParentNode(null);
    }
    base.SetItem(index, node);
    if (_owner != null) {
      node.SetParentNode(_owner);
    }
  }
}
