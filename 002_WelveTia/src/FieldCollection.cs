/*
 * Collects ValueNode items built from reflected fields, each keyed by its Value. A second node
 * with an equal value makes AddField throw ArgumentException; on success, AddField returns the
 * node it added.
 */
#region Using directives

using System.Reflection;
using System.Collections.ObjectModel;

#endregion


internal sealed class FieldCollection<T0> : KeyedCollection<T0, ValueNode<T0>>
    where T0 : new() {

  #region Constructor
  internal FieldCollection() {
  }
  #endregion //Constructor


  #region Public methods

  internal ValueNode<T0> AddField(FieldInfo info) {
    var node = new ValueNode<T0>(info);
    this.Add(node);
    return node;
  }

  protected override T0 GetKeyForItem(ValueNode<T0> item) {
    ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156722680), false);
    return item.Value;
  }
  #endregion Public methods
}
