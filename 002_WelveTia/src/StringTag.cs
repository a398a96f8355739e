/*
 * A PLC item holding a string whose maximum length is fixed in its StringValue type. Every
 * constructor ends in the StringValue overload. Those given a length clamp the initial text with
 * StringVariable.ClampLength before building the type, while the stored value is the unclamped
 * text, or String.Empty for null. Without a length, the text's own length is used.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Defines a PLC item managing a <see cref="System.String">string value.</see>
/// </summary>
internal sealed class StringTag : TaggedConnection<String> {

  #region Constructor

  public StringTag(TrimmedName name, int length)
      : this(name, String.Empty, length) {
  }

  public StringTag(TrimmedName name, String initialValue)
      : this(name, initialValue ?? String.Empty, (initialValue ?? String.Empty).Length) {
  }

  public StringTag(TrimmedName name, String initialValue, int length)
      : this(StringValue.Create(StringVariable.ClampLength(initialValue, length)), name, initialValue ?? String.Empty) {
  }

  public StringTag(PlcValue2 ua, TrimmedName name, int length)
      : this(ua, name, String.Empty, length) {
  }

  public StringTag(PlcValue2 ua, TrimmedName name, String initialValue)
      : this(ua, name, initialValue, (initialValue ?? String.Empty).Length) {
  }

  public StringTag(PlcValue2 ua, TrimmedName name, String initialValue, int length)
      : this(StringValue.Create33(ua, StringVariable.ClampLength(initialValue, length)), name, initialValue ?? String.Empty) {
  }

  public StringTag(StringValue type, TrimmedName name)
      : this(type, name, String.Empty) {
  }

  public StringTag(StringValue type, TrimmedName name, String initialValue)
      : base(type, name, initialValue ?? String.Empty) {
  }
  #endregion //Constructor

  #region Public methods

  public int GetLength() {
    // The length comes from the data type's array length, not from the current text.
    return GetDataType().GetArrayLength();
  }

  public override IPlcNode WithLocation(PlcValue2 ua) {
    ArgumentGuard.ValidateNotNull(ua, StringTable.GetString(1156722583), false);
    // A directly addressable type returns this instance. Otherwise a copy is bound to ua, keeping
    // the location, value and label.
    if (GetDataType().IsDirectlyAddressable()) {
      return this;
    }
    StringTag item = new StringTag((StringValue)GetDataType().WithSource(ua), GetLocation(), Tag());
    item.SetLabel(GetDisplayText());
    item.SetTag(Tag());
    return item;
  }

  public override String ToString() {
    String value = Tag();
    // A null value is shown as a fixed text, and other values are wrapped on both sides in the
    // same string. The format depends on whether the type's name equals this item's location.
    if (value == null) {
      value = StringTable.GetString(1156722512);
    }
    else {
      value = StringTable.GetString(1156726441) + value + StringTable.GetString(1156726441);
    }
    if (GetDataType().Name == GetLocation()) {
      return String.Format(StringTable.GetString(1156722501), GetDataType().GetSource(), GetLocation(), value);
    }
    return String.Format(StringTable.GetString(1156722559), GetDataType().ToString(), GetLocation(), value);
  }
  #endregion Public methods

  protected override TypeBinding WithDataType(PlcTag type) {
    StringTag item = new StringTag((StringValue)type, GetLocation(), Tag());
    item.SetLabel(GetDisplayText());
    return item;
  }
}
