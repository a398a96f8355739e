/*
 * Provides a PLC variable holding one boolean, read and written through a PlcDeviceConnection.
 * Constructors given a PlcValue2 convert it with BooleanValue.Create28 and chain to the
 * BooleanValue overloads. The initial value defaults to false.
 */
using Welrator.Advanced;
using System;

internal sealed class BoolTag : TypedVariable2<bool>
{
  public BoolTag(PlcValue2 variable)
    : this(variable, false)
  {
  }

  public BoolTag(BooleanValue address)
    : this(address, false)
  {
  }

  public BoolTag(PlcValue2 variable, bool initialValue)
    : this(BooleanValue.Create28(variable), initialValue)
  {
  }

  public BoolTag(BooleanValue address, bool initialValue)
    : base((PlcTag) address, initialValue)
  {
  }

  public BoolTag(PlcValue2 variable, TrimmedName name)
    : this(variable, name, false)
  {
  }

  public BoolTag(BooleanValue address, TrimmedName name)
    : this(address, name, false)
  {
  }

  public BoolTag(PlcValue2 variable, TrimmedName name, bool initialValue)
    : this(BooleanValue.Create28(variable), name, initialValue)
  {
  }

  public BoolTag(BooleanValue address, TrimmedName name, bool initialValue)
    : base((PlcTag) address, name, initialValue)
  {
  }

  /// <summary>
  /// Passes the read value to StoreValue, then returns GetInitialValue. The cast through
  /// object throws if Type is not a BooleanValue.
  /// </summary>
  protected override bool ReadFromDevice(PlcDeviceConnection connection)
  {
    this.StoreValue(connection.ReadBoolean((BooleanValue) (object) this.Type));
    return this.GetInitialValue();
  }

  protected override IPlcVariable CreateView(PlcAddress2 address)
  {
    return new BoolTag((PlcValue2) address, this.Name, this.GetInitialValue());
  }

  /// <summary>
  /// StoreValue runs only after WriteBoolean returns, so a failed write does not record the
  /// value.
  /// </summary>
  protected override void WriteToDevice(PlcDeviceConnection connection, bool value)
  {
    connection.WriteBoolean((BooleanValue) (object) this.Type, value);
    this.StoreValue(value);
  }
}
