/*
 * A PLC item holding a UInt16 value. The constructors chain toward the last one, filling in the
 * shared WordTag2 instance, an address-bound type from WordTag2.Create31, or an initial value of
 * 0. WithLocation and CreateCopy rebuild the item on another type while keeping its location,
 * current value and label.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Defines a PLC item managing an <see cref="System.UInt16">unsigned 16-bit integer</see> value.
/// </summary>
internal sealed class WordItem : TaggedConnection<UInt16> {

  #region Constructor

  public WordItem(TrimmedName name)
      : this(name, (UInt16)0) {
  }

  /// <summary>
  ///  Configures a <see cref="WordItem"/> instance with the specified name and initial value
  /// </summary>
  /// <param name="name">
  ///  The name of the item.
  /// </param>
  /// <param name="initialValue">
  ///  The initial <see cref="System.UInt16">value</see> the allocate space will be set.
  /// </param>
  public WordItem(TrimmedName name, UInt16 initialValue)
      : this(WordTag2.GetInstance(), name, initialValue) {
  }

  public WordItem(PlcValue2 ua, TrimmedName name)
      : this(WordTag2.Create31(ua), name) {
  }

  public WordItem(PlcValue2 ua, TrimmedName name, UInt16 initialValue)
      : this(WordTag2.Create31(ua), name, initialValue) {
  }

  public WordItem(WordTag2 type, TrimmedName name)
      : this(type, name, (UInt16)0) {
  }

  public WordItem(WordTag2 type, TrimmedName name, UInt16 initialValue)
      : base(type, name, initialValue) {
  }

  #endregion //Constructor

  public override IPlcNode WithLocation(PlcValue2 ua) {
    ArgumentGuard.ValidateNotNull(ua, StringTable.GetString(1156722583), false);
    // A directly addressable type means this same instance is returned, not a copy. Otherwise the
    // copy's type comes from WithSource applied to the given address.
    if (GetDataType().IsDirectlyAddressable()) {
      return this;
    }
    WordItem item = new WordItem((WordTag2)GetDataType().WithSource(ua), GetLocation(), Tag());
    item.SetLabel(GetDisplayText());
    return item;
  }

  protected override TypeBinding WithDataType(PlcTag type) {
    // The label is set after construction, because no constructor takes it.
    WordItem item = new WordItem((WordTag2)type, GetLocation(), Tag());
    item.SetLabel(GetDisplayText());
    return item;
  }
}
