using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

/// <summary>
/// Base for one value to read or write, pairing a type with its raw value and a status code that
/// starts at 0, meaning success.
/// </summary>
internal abstract class PlcVariable2 : global::WelveTia.IPS7WrMulti
{
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private global::WelveTia.Advanced.PlcType type;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private object value;

 protected PlcVariable2(global::WelveTia.Advanced.PlcType type, object value) { ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596915170), false); this.type = type; Result = 0; this.value = value; }
 /// <summary>
 /// A type of length -1 counts as a single element; DateTime types use their byte size instead of
 /// the element count.
 /// </summary>
 public int GetSize() { int size = (this.type.Length == -1) ? 1 : this.DataType().Length; if (this.type.TypeCode == global::WelveTia.Advanced.PlcTypeCode.DateTime) { size = this.type.Size; } return size; }
 public global::WelveTia.Advanced.PlcStatusCode GetStatusCode() { return (global::WelveTia.Advanced.PlcStatusCode)Result; }
 public bool IsSuccess() { return (Result == 0); }
 public global::WelveTia.Advanced.PlcType DataType() { return this.type; }
 public virtual object GetValue() { return this.value; }
 public virtual void SetValue(object value) { this.value = value; }
 /// <summary>
 /// Arrays need the value to be a TSource array and scalars a single TSource, so a mismatched value
 /// throws InvalidCastException. TRaw is the raw form on the controller, TSource the .NET form.
 /// </summary>
 private static PlcVariable2 Create<TRaw, TSource>(global::WelveTia.Advanced.PlcType type, object value) { if (type.IsArray) { return new PlcArrayValue<TRaw, TSource>(type, (TSource[])value); } return new PlcArrayAccessor<TRaw, TSource>(type, (TSource)value); }
 /// <summary>
 /// Maps each type code to raw and .NET forms, for example Date becomes ushort raw with DateTime,
 /// Time becomes int with TimeSpan. Boolean types may yield several values; a type code not listed
 /// yields nothing. The sequence is lazy, so casts fail only when enumerated.
 /// </summary>
 public static global::System.Collections.Generic.IEnumerable<PlcVariable2> CreateValues(global::WelveTia.Advanced.PlcType type, object value) { ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596915170), false); global::WelveTia.Advanced.PlcTypeCode typeCode = type.TypeCode; if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Bool) { global::System.Collections.Generic.IEnumerable<PlcVariable2> values; if (type.IsArray) { values = PlcVariable2.CreateBoolArrayValues(type, value); } else { values = PlcVariable2.CreateBoolValue(type, value); } foreach (PlcVariable2 item in values) { yield return item; } } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Byte) { yield return PlcVariable2.Create<byte, byte>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Char) { yield return PlcVariable2.Create<char, char>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Date) { yield return PlcVariable2.Create<ushort, System.DateTime>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.DateTime) { yield return PlcVariable2.Create<byte, System.DateTime>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.DateTimeLong) { yield return PlcVariable2.Create<byte, System.DateTime>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Double) { yield return PlcVariable2.Create<double, double>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Int) { yield return PlcVariable2.Create<short, short>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.DInt) { yield return PlcVariable2.Create<int, int>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.LInt) { yield return PlcVariable2.Create<long, long>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Real) { yield return PlcVariable2.Create<float, float>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.LReal) { yield return PlcVariable2.Create<double, double>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.S5Time) { yield return PlcVariable2.Create<ushort, System.TimeSpan>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Time) { yield return PlcVariable2.Create<int, System.TimeSpan>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.TimeOfDay) { yield return PlcVariable2.Create<uint, System.TimeSpan>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.Word) { yield return PlcVariable2.Create<ushort, ushort>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.DWord) { yield return PlcVariable2.Create<uint, uint>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.LWord) { yield return PlcVariable2.Create<ulong, ulong>(type, value); } else if (typeCode == global::WelveTia.Advanced.PlcTypeCode.String) { yield return new PlcStringAccessor<string, string>(type, (string)value); } }
 /// <summary>
 /// Walks the bits from the start address. When the address is on bit 0 and at least 8 bits remain,
 /// those 8 are packed into one byte, lowest index into bit 0, and the address moves one byte;
 /// otherwise a single bit is emitted and the address moves one bit. Example: 10 bits from bit 0
 /// give one byte and then two single bits. A start at bit 3 emits single bits until the address
 /// reaches bit 0 again.
 /// </summary>
 private static global::System.Collections.Generic.IEnumerable<PlcVariable2> CreateBoolArrayValues(global::WelveTia.Advanced.PlcType type, object value) { global::WelveTia.Advanced.PlcAddress address = type.Address; bool[] bits = (bool[])value; int index = 0; while (index < bits.Length) { if (address.BitNumber == 0 && (bits.Length - index) / 8 > 0) { byte packed = 0; for (int bit = 0; bit < 8; bit++) { if (bits[index + bit]) { packed |= (byte)(1 << bit); } } yield return PlcVariable2.Create<byte, byte>(global::WelveTia.Advanced.PlcByteType.Of(address), packed); index += 7; address = address.Offset(0, 1); } else { yield return PlcVariable2.Create<byte, bool>(global::WelveTia.Advanced.PlcBooleanType.Of(address), bits[index]); address = address.Offset(0, 0, 1); } index++; } }
 /// <summary>
 /// A lone boolean is still wrapped as a sequence so callers treat scalars and arrays alike.
 /// </summary>
 private static global::System.Collections.Generic.IEnumerable<PlcVariable2> CreateBoolValue(global::WelveTia.Advanced.PlcType type, object value) { yield return PlcVariable2.Create<byte, bool>(type, value); }
}
