/*
 * A variable holding one byte in PLC memory. Constructors given an address get their type from
 * ByteValueType.GetInstance, and values default to 0. ReadFromDevice reads through the connection
 * and passes the byte to StoreValue. WriteToDevice writes first and calls StoreValue
 * only after the write returns.
 */
#region Using directives

using System;
using Welrator.Advanced;

#endregion

/// <summary>
///  Defines a variable of type <see cref="System.Byte">unsigned 8-bit integer</see>.
/// </summary>
internal sealed class ByteTag : TypedVariable2<Byte> {

  #region Constructor

  /// <summary>
  ///  Configures a new <see cref="ByteTag"/> instance with an address within
  ///  the specified location in PLC memory.
  /// </summary>
  /// <param name="address">
  /// The structure that represents a start address of target.
  /// </param>
  public ByteTag(PlcValue2 address)
      : this(address, (Byte)0) {
  }

  public ByteTag(ByteValueType type)
      : this(type, (Byte)0) {
  }

  /// <summary>
  ///  Configures a new <see cref="ByteTag"/> instance with an address and given
  ///  initial <see cref="System.Byte">unsigned 8-bit integer</see> within
  /// the specified location in PLC memory.
  /// </summary>
  /// <param name="address">
  /// The structure that represents a start address of target.
  /// </param>
  /// <param name="initialValue">
  /// The initial <see cref="System.Byte">value</see> the allocated space will be set.
  /// </param>
  public ByteTag(PlcValue2 address, Byte initialValue)
      : this(ByteValueType.GetInstance(address), initialValue) {
  }

  public ByteTag(ByteValueType type, Byte initialValue)
      : base(type, initialValue) {
  }


  public ByteTag(PlcValue2 address, TrimmedName name)
      : this(address, name, (Byte)0) {
  }

  public ByteTag(ByteValueType type, TrimmedName name)
      : this(type, name, (Byte)0) {
  }

  public ByteTag(PlcValue2 address, TrimmedName name, Byte initialValue)
      : this(ByteValueType.GetInstance(address), name, initialValue) {
  }

  public ByteTag(ByteValueType type, TrimmedName name, Byte initialValue)
      : base(type, name, initialValue) {
  }
  #endregion //Constructor

  override protected Byte ReadFromDevice(PlcDeviceConnection conn) {
    // The byte read is passed to StoreValue, and the method then returns GetInitialValue
    // rather than the read result directly.
    StoreValue(conn.ReadByte((ByteValueType)Type));
    return GetInitialValue();
  }

  protected override IPlcVariable CreateView(PlcAddress2 address) {
    // A view at another address keeps this variable's name and its current initial value.
    return new ByteTag((PlcValue2)address, Name, GetInitialValue());
  }

  protected override void WriteToDevice(PlcDeviceConnection conn, Byte value) {
    // Because the write comes first, a throwing WriteByte means StoreValue is never called
    // with the new value.
    conn.WriteByte((ByteValueType)Type, value);
    StoreValue(value);
  }
}
