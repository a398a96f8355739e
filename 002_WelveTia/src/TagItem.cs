/*
 * A node holding one value of a PLC data type, filled in by the constructor. Object types store
 * their type info as the value, other types store a fresh default from CreateInstance, and each
 * child of the data type gets a child node from CreateItem. Subclasses override CreateItem to
 * choose the kind of child node.
 */
#region Using directives

using System;
using System.Diagnostics;

#endregion

/// <summary>
///  Defines a node holding the value of a PLC data type and its members.
/// </summary>
internal class TagItem : ScopeNode {

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private PlcTag _desc;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Object _data;


  #region Constructor
  /// <summary>
  ///  Initializes a new instance of a <see cref="TagItem"/> class.
  /// </summary>
  /// <param name="st">
  ///  The data type described by the node.
  /// </param>
  /// <exception cref="System.ArgumentNullException">
  ///  <paramref name="st"/> is a null reference.
  /// </exception>
  public TagItem(PlcTag st) {
    ArgumentGuard.ValidateNotNull(st, StringTable.GetString(1156722021), false);
    _desc = st;
    if (_desc.GetDataType() == PlcDataType.Object) {
      _data = _desc.GetTypeInfo();
    }
    else {
      _data = _desc.CreateInstance();
    }
    // CreateItem is virtual and is called from this constructor, so an override runs before the
    // subclass constructor body has set its own fields.
    if (_desc.GetChildren().Length != 0) {
      OwnedItemCollection campfire = GetChildNodes();
      foreach (IPlcNode element in _desc.GetChildren()) {
        campfire.Add(CreateItem(element));
      }
    }
  }
  #endregion

  /// <summary>
  /// Gets the data type described by this instance.
  /// </summary>
  public override PlcTag GetDataType() {
    return _desc;
  }

  public override Object GetValue() {
    return _data;
  }

  public override void SetValue(Object value) {
    // No type check is made, so any value, including null, replaces the one set up by the
    // constructor.
    _data = value;
  }

  protected virtual ScopeNode CreateItem(IPlcNode node) {
    ArgumentGuard.ValidateNotNull(node, StringTable.GetString(1156724440), false);
    return new PropertyBinding(node);
  }
}
