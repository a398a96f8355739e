/*
 * Provides a PLC variable whose value is a single char, read and written through a
 * PlcDeviceConnection. Constructors taking a PlcValue2 turn it into a CharDataType address with
 * CharDataType.Create41 and chain to the address overloads. Constructors without an initial value
 * start at char.MinValue.
 */
using Welrator.Advanced;
using System;

internal sealed class CharTag : TypedVariable2<char>
{
  public CharTag(PlcValue2 variable)
    : this(variable, char.MinValue)
  {
  }

  public CharTag(CharDataType address)
    : this(address, char.MinValue)
  {
  }

  public CharTag(PlcValue2 variable, char initialValue)
    : this(CharDataType.Create41(variable), initialValue)
  {
  }

  public CharTag(CharDataType address, char initialValue)
    : base((PlcTag) address, initialValue)
  {
  }

  public CharTag(PlcValue2 variable, TrimmedName name)
    : this(variable, name, char.MinValue)
  {
  }

  public CharTag(CharDataType address, TrimmedName name)
    : this(address, name, char.MinValue)
  {
  }

  public CharTag(PlcValue2 variable, TrimmedName name, char initialValue)
    : this(CharDataType.Create41(variable), name, initialValue)
  {
  }

  public CharTag(CharDataType address, TrimmedName name, char initialValue)
    : base((PlcTag) address, name, initialValue)
  {
  }

  /// <summary>
  /// Uses the shorter format built from Type.GetSource() when the tag's name equals its type's
  /// name, and the full type text otherwise; the value is wrapped in the same string on both sides.
  /// </summary>
  public override string ToString()
  {
    string str = this.GetInitialValue().ToString();
    if (str == null)
      str = StringTable.Get(1156722512);
    else
      str = StringTable.Get(1156722525) + str + StringTable.Get(1156722525);
    if (this.Type.Name == this.Name)
      return string.Format(StringTable.Get(1156722501), (object) this.Type.GetSource(), (object) this.Name, (object) str);
    return string.Format(StringTable.Get(1156722559), (object) this.Type.ToString(), (object) this.Name, (object) str);
  }

  /// <summary>
  /// The value read is passed to StoreValue, and GetInitialValue is returned afterwards. The
  /// cast through object throws InvalidCastException if Type is not a CharDataType.
  /// </summary>
  protected override char ReadFromDevice(PlcDeviceConnection connection)
  {
    this.StoreValue(connection.ReadChar((CharDataType) (object) this.Type));
    return this.GetInitialValue();
  }

  protected override IPlcVariable CreateView(PlcAddress2 address)
  {
    // Builds a new tag at the given address that keeps this tag's name and current value.
    return new CharTag((PlcValue2) address, this.Name, this.GetInitialValue());
  }

  /// <summary>
  /// The device write runs first, so if it throws, StoreValue never sees the new value.
  /// </summary>
  protected override void WriteToDevice(PlcDeviceConnection connection, char value)
  {
    connection.WriteChar((CharDataType) (object) this.Type, value);
    this.StoreValue(value);
  }
}
