/*
 * Base for accessors that read the value of a PLC data type. For each data type, CreateAll picks
 * the raw element type read from the device and the result type handed out, and CreateAccessor
 * wraps them in an array or single-value accessor; strings get a BufferTag. The result code starts
 * at 0, which IsDefault treats as the default state and GetRd exposes as an ErrorCode2.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

/// <summary>
///  Defines the value source of a PLC data type.
/// </summary>
internal abstract class TagAccessor2 : ByteCodec {
  readonly PlcTag _owner;

  public abstract Object ReadValue();

  #region Constructor

  /// <summary>
  /// Constructor.
  /// </summary>
  protected TagAccessor2(PlcTag owner) {
    ArgumentGuard.ValidateNotNull(owner, StringTable.GetString(1156722021), false);
    _owner = owner;
    SetResult(0);
  }
  #endregion

  public int GetCount() {
    // An owner array length of -1 counts as one element; otherwise the array length is used, for
    // example 10 for ten elements. DateTime and DateTimeLong count bytes instead, taking the
    // owner's byte size.
    int count = _owner.GetArrayLength() == -1 ? 1 : GetTag().GetArrayLength();
    PlcDataType dataType = GetTag().GetDataType();
    if (dataType == PlcDataType.DateTime || dataType == PlcDataType.DateTimeLong) {
      count = _owner.GetByteSize();
    }
    return count;
  }

  public ErrorCode2 GetRd() {
    return (ErrorCode2)GetResult();
  }

  public bool IsDefault() {
    return GetResult() == 0;
  }

  /// <summary>
  ///  Returns the data type that is the owner of the value source.
  /// </summary>
  public PlcTag GetTag() {
    return _owner;
  }

  /// <summary>
  /// Because this is an iterator, the argument check runs on the first MoveNext, not at the call. A
  /// data type with no branch below yields an empty sequence.
  /// </summary>
  public static IEnumerable<TagAccessor2> CreateAll(PlcTag tag) {
    ArgumentGuard.ValidateNotNull(tag, StringTable.GetString(1156722021), false);
    PlcDataType dataType = tag.GetDataType();
    // Date and S5Time read ushort, Time reads int and TimeOfDay reads uint. Double and LReal share
    // the double accessor, and DateTime and DateTimeLong share the byte one.
    if (dataType == PlcDataType.Bool)
      yield return CreateAccessor<byte, bool>(tag);
    else if (dataType == PlcDataType.Byte)
      yield return CreateAccessor<byte, byte>(tag);
    else if (dataType == PlcDataType.Char)
      yield return CreateAccessor<char, char>(tag);
    else if (dataType == PlcDataType.Date)
      yield return CreateAccessor<ushort, DateTime>(tag);
    else if (dataType == PlcDataType.DateTime)
      yield return CreateAccessor<byte, DateTime>(tag);
    else if (dataType == PlcDataType.DateTimeLong)
      yield return CreateAccessor<byte, DateTime>(tag);
    else if (dataType == PlcDataType.Double)
      yield return CreateAccessor<double, double>(tag);
    else if (dataType == PlcDataType.Int)
      yield return CreateAccessor<short, short>(tag);
    else if (dataType == PlcDataType.DInt)
      yield return CreateAccessor<int, int>(tag);
    else if (dataType == PlcDataType.LInt)
      yield return CreateAccessor<long, long>(tag);
    else if (dataType == PlcDataType.Real)
      yield return CreateAccessor<float, float>(tag);
    else if (dataType == PlcDataType.LReal)
      yield return CreateAccessor<double, double>(tag);
    else if (dataType == PlcDataType.S5Time)
      yield return CreateAccessor<ushort, TimeSpan>(tag);
    else if (dataType == PlcDataType.Time)
      yield return CreateAccessor<int, TimeSpan>(tag);
    else if (dataType == PlcDataType.TimeOfDay)
      yield return CreateAccessor<uint, TimeSpan>(tag);
    else if (dataType == PlcDataType.Word)
      yield return CreateAccessor<ushort, ushort>(tag);
    else if (dataType == PlcDataType.DWord)
      yield return CreateAccessor<uint, uint>(tag);
    else if (dataType == PlcDataType.LWord)
      yield return CreateAccessor<ulong, ulong>(tag);
    else if (dataType == PlcDataType.String)
      yield return new BufferTag<string, string>(tag);
  }

  private static TagAccessor2 CreateAccessor<TRaw, TResult>(PlcTag tag) {
    // Arrays get an ArrayAdapter and all other tags an ArrayVariable2, both with the same raw and
    // result types.
    if (tag.IsArray()) {
      return new ArrayAdapter<TRaw, TResult>(tag);
    }
    return new ArrayVariable2<TRaw, TResult>(tag);
  }
}
