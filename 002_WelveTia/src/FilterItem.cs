/*
 * Base for the items that write the value of a PLC data type: the write-side twin of TagAccessor2.
 * For each data type, CreateAll picks the raw element type sent to the device and the value type
 * handed in, and wraps them with the value in an array or single-value writer; strings get a
 * StringBinding. The result code starts at 0, which IsDefault treats as the default state.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

/// <summary>
///  Defines the value target of a PLC data type.
/// </summary>
internal abstract class FilterItem : ByteCodec {
  readonly PlcTag _owner;

  object _value;

  #region Constructor

  protected FilterItem(PlcTag owner, Object value) {
    ArgumentGuard.ValidateNotNull(owner, StringTable.GetString(1156722021), false);
    _owner = owner;
    _value = value;
    SetResult(0);
  }
  #endregion

  public new ErrorCode2 GetResult() {
    return (ErrorCode2)base.GetResult();
  }

  public bool IsDefault() {
    return GetResult() == 0;
  }

  /// <summary>
  ///  Returns the data type that is the owner of the value target.
  /// </summary>
  public PlcTag GetTag() {
    return _owner;
  }

  /// <summary>
  /// The value to write; subclasses that convert or send the value override these.
  /// </summary>
  public virtual Object GetRawValue() {
    return _value;
  }

  public virtual void SetRawValue(Object value) {
    _value = value;
  }

  public int GetCount() {
    // As TagAccessor2.GetCount: one element for a scalar, else the array length; DateTime and
    // DateTimeLong count bytes.
    int count = _owner.GetArrayLength() == -1 ? 1 : _owner.GetArrayLength();
    PlcDataType dataType = _owner.GetDataType();
    if (dataType == PlcDataType.DateTime || dataType == PlcDataType.DateTimeLong) {
      count = _owner.GetByteSize();
    }
    return count;
  }

  /// <summary>
  /// Records the field (access kind 0 with the block number, as ByteCodec's kind-0 family) and
  /// keeps the values as its payload in State.Data: the inverse of ByteCodec.ReadInto, which
  /// copies State.Data into a read buffer. Status is -20 when fewer than count values are given.
  /// </summary>
  protected int Exchange<T>(char area, int number, int offset, int count, T[] values) {
    return Exchange(area, number, offset, 0, count, values);
  }

  protected int Exchange<T>(char area, int number, int offset, int bitIndex, int count, T[] values) {
    ConfigureField(area, offset, count, bitIndex, number, 0, GetDataKind(typeof(T)));
    byte[] data = new byte[State.Tag];
    Buffer.BlockCopy(values, 0, data, 0, Math.Min(data.Length, Buffer.ByteLength(values)));
    State.Data = data;
    Status = (values.Length >= count) ? 0 : (-20);
    return Status;
  }

  /// <summary>
  /// A string field: as ByteCodec.WriteString, one byte per character plus one, with the
  /// characters as payload.
  /// </summary>
  protected int Exchange(char area, int number, int offset, string value) {
    string text = value ?? String.Empty;
    ConfigureField(area, offset, text.Length + 1, 0, number, 9, DataKind.String);
    byte[] data = new byte[State.Tag];
    for (int i = 0; i < text.Length; i++) {
      data[i] = (byte)text[i];
    }
    State.Data = data;
    return 0;
  }

  private static DataKind GetDataKind(Type rawType) {
    if (rawType == typeof(byte)) return DataKind.Byte;
    if (rawType == typeof(short) || rawType == typeof(char)) return DataKind.Int;
    if (rawType == typeof(ushort)) return DataKind.Word;
    if (rawType == typeof(int)) return DataKind.DInt;
    if (rawType == typeof(uint)) return DataKind.DWord;
    if (rawType == typeof(float)) return DataKind.Real;
    if (rawType == typeof(double)) return DataKind.LReal;
    if (rawType == typeof(long)) return DataKind.LInt;
    if (rawType == typeof(ulong)) return DataKind.ULInt;
    throw new NotSupportedException();
  }

  /// <summary>
  /// Mirrors TagAccessor2.CreateAll: the same raw and value types per data type, with the value to
  /// write. A data type with no branch below yields an empty sequence.
  /// </summary>
  public static IEnumerable<FilterItem> CreateAll(PlcTag tag, Object value) {
    ArgumentGuard.ValidateNotNull(tag, StringTable.GetString(1156722021), false);
    PlcDataType dataType = tag.GetDataType();
    if (dataType == PlcDataType.Bool)
      yield return CreateWriter<byte, bool>(tag, value);
    else if (dataType == PlcDataType.Byte)
      yield return CreateWriter<byte, byte>(tag, value);
    else if (dataType == PlcDataType.Char)
      yield return CreateWriter<char, char>(tag, value);
    else if (dataType == PlcDataType.Date)
      yield return CreateWriter<ushort, DateTime>(tag, value);
    else if (dataType == PlcDataType.DateTime)
      yield return CreateWriter<byte, DateTime>(tag, value);
    else if (dataType == PlcDataType.DateTimeLong)
      yield return CreateWriter<byte, DateTime>(tag, value);
    else if (dataType == PlcDataType.Double)
      yield return CreateWriter<double, double>(tag, value);
    else if (dataType == PlcDataType.Int)
      yield return CreateWriter<short, short>(tag, value);
    else if (dataType == PlcDataType.DInt)
      yield return CreateWriter<int, int>(tag, value);
    else if (dataType == PlcDataType.LInt)
      yield return CreateWriter<long, long>(tag, value);
    else if (dataType == PlcDataType.Real)
      yield return CreateWriter<float, float>(tag, value);
    else if (dataType == PlcDataType.LReal)
      yield return CreateWriter<double, double>(tag, value);
    else if (dataType == PlcDataType.S5Time)
      yield return CreateWriter<ushort, TimeSpan>(tag, value);
    else if (dataType == PlcDataType.Time)
      yield return CreateWriter<int, TimeSpan>(tag, value);
    else if (dataType == PlcDataType.TimeOfDay)
      yield return CreateWriter<uint, TimeSpan>(tag, value);
    else if (dataType == PlcDataType.Word)
      yield return CreateWriter<ushort, ushort>(tag, value);
    else if (dataType == PlcDataType.DWord)
      yield return CreateWriter<uint, uint>(tag, value);
    else if (dataType == PlcDataType.LWord)
      yield return CreateWriter<ulong, ulong>(tag, value);
    else if (dataType == PlcDataType.String)
      yield return new StringBinding<string, string>(tag, (string)value);
  }

  private static FilterItem CreateWriter<TRaw, TValue>(PlcTag tag, Object value) {
    // Arrays get an ArrayVariable and all other tags a PlcArrayBinder, both with the same raw and
    // value types.
    if (tag.IsArray()) {
      return new ArrayVariable<TRaw, TValue>(tag, (TValue[])value);
    }
    return new PlcArrayBinder<TRaw, TValue>(tag, (TValue)value);
  }
}
