/*
 * Reads and writes a typed array tag through native access calls, choosing the raw element type
 * and the call from the tag's type code. The constructor first reads the whole array, sized by
 * GetSize(), and then writes the initial value through SetValue. SetValue turns the object into
 * the raw element type for the type code, writes it, and only then stores it through the base
 * class. Every read and write helper builds its call from the same PlcAddress: an operand type
 * character, an operand number with −1 sent as 0, the byte number, the bit number for Bool only,
 * and the element count.
 */
using System;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;
namespace PlcAccess
{
    internal sealed class PlcArrayTag<T0, T1> : TypedValue<T0[], T1>
    {
        public PlcArrayTag(PlcType type, T1 value)
        : base(type, value)
        {
            // The type code picks both the raw element type and the delegate target. SetValue has
            // its own chain with a different mapping, so a new type code must be added to both
            // chains.
            PlcTypeCode typeCode = GetPlcType().TypeCode;
            if (typeCode == PlcTypeCode.Bool)
            {
                // Bool is the only type code read through the bit variant, so the address's bit
                // number is passed as well.
                ReadBits(new ReadBitArrayDelegate<byte>(Q));
            }
            else if (typeCode == PlcTypeCode.Byte)
            {
                ReadValues(new ReadArrayDelegate<byte>(Q));
            }
            else if (typeCode == PlcTypeCode.Char)
            {
                // Char is read as char elements here, while SetValue writes it as a single byte.
                ReadValues(new ReadArrayDelegate<char>(Q));
            }
            else if (typeCode == PlcTypeCode.Double)
            {
                ReadValues(new ReadArrayDelegate<double>(V));
            }
            else if (typeCode == PlcTypeCode.Int)
            {
                ReadValues(new ReadArrayDelegate<short>(x));
            }
            else if (typeCode == PlcTypeCode.DInt)
            {
                ReadValues(new ReadArrayDelegate<int>(x));
            }
            else if (typeCode == PlcTypeCode.LInt)
            {
                ReadValues(new ReadArrayDelegate<long>(Q));
            }
            else if (typeCode == PlcTypeCode.Real)
            {
                ReadValues(new ReadArrayDelegate<float>(V));
            }
            else if (typeCode == PlcTypeCode.LReal)
            {
                ReadValues(new ReadArrayDelegate<double>(x));
            }
            else if (typeCode == PlcTypeCode.Word)
            {
                ReadValues(new ReadArrayDelegate<ushort>(V));
            }
            else if (typeCode == PlcTypeCode.DWord)
            {
                ReadValues(new ReadArrayDelegate<uint>(V));
            }
            else if (typeCode == PlcTypeCode.LWord)
            {
                ReadValues(new ReadArrayDelegate<ulong>(Q));
            }
            else if (typeCode == PlcTypeCode.Date)
            {
                // Date, S5Time and Word all use ushort elements, and DateTime and DateTimeLong use
                // byte elements, which matches the byte arrays SetValue writes for those two.
                ReadValues(new ReadArrayDelegate<ushort>(V));
            }
            else if (typeCode == PlcTypeCode.DateTime)
            {
                ReadValues(new ReadArrayDelegate<byte>(Q));
            }
            else if (typeCode == PlcTypeCode.DateTimeLong)
            {
                ReadValues(new ReadArrayDelegate<byte>(Q));
            }
            else if (typeCode == PlcTypeCode.S5Time)
            {
                ReadValues(new ReadArrayDelegate<ushort>(V));
            }
            else if (typeCode == PlcTypeCode.Time)
            {
                ReadValues(new ReadArrayDelegate<int>(V));
            }
            else if (typeCode == PlcTypeCode.TimeOfDay)
            {
                ReadValues(new ReadArrayDelegate<uint>(V));
            }
            else
            {
                // Any other type code throws here, before SetValue runs, so a tag cannot be built
                // for it.
                throw new NotSupportedException();
            }
            // This runs after the read, so the device sees the initial value written and the base
            // class stores it.
            SetValue(value);
        }
        [SpecialName]
        public override object GetValue()
        {
            return base.GetValue();
        }
        [SpecialName]
        public override void SetValue(object value)
        {
            PlcTypeCode typeCode = GetPlcType().TypeCode;
            if (typeCode == PlcTypeCode.Bool)
            {
                // Convert.ToByte maps true to 1 and false to 0, and the byte is written as one
                // element at the address's bit.
                WriteBit(new WriteBitDelegate<byte>(Q), Convert.ToByte(value));
            }
            else if (typeCode == PlcTypeCode.Byte)
            {
                WriteValue(new WriteArrayDelegate<byte>(Q), Convert.ToByte(value));
            }
            else if (typeCode == PlcTypeCode.Char)
            {
                // The char goes through NetworkByteConverter.ToBytes, and only the first byte of
                // the result is written.
                WriteValue(new WriteArrayDelegate<byte>(Q), NetworkByteConverter.ToBytes(Convert.ToChar(value))[0]);
            }
            else if (typeCode == PlcTypeCode.Double)
            {
                WriteValue(new WriteArrayDelegate<double>(V), Convert.ToDouble(value));
            }
            else if (typeCode == PlcTypeCode.Int)
            {
                // Convert.ToInt16 throws OverflowException outside −32768..32767; for example,
                // 40000 fails here before anything is written.
                WriteValue(new WriteArrayDelegate<short>(x), Convert.ToInt16(value));
            }
            else if (typeCode == PlcTypeCode.DInt)
            {
                WriteValue(new WriteArrayDelegate<int>(V), Convert.ToInt32(value));
            }
            else if (typeCode == PlcTypeCode.LInt)
            {
                WriteValue(new WriteArrayDelegate<long>(Q), Convert.ToInt64(value));
            }
            else if (typeCode == PlcTypeCode.Real)
            {
                WriteValue(new WriteArrayDelegate<float>(V), Convert.ToSingle(value));
            }
            else if (typeCode == PlcTypeCode.LReal)
            {
                WriteValue(new WriteArrayDelegate<double>(x), Convert.ToDouble(value));
            }
            else if (typeCode == PlcTypeCode.Word)
            {
                WriteValue(new WriteArrayDelegate<ushort>(V), Convert.ToUInt16(value));
            }
            else if (typeCode == PlcTypeCode.DWord)
            {
                WriteValue(new WriteArrayDelegate<uint>(V), Convert.ToUInt32(value));
            }
            else if (typeCode == PlcTypeCode.LWord)
            {
                WriteValue(new WriteArrayDelegate<ulong>(Q), Convert.ToUInt64(value));
            }
            else if (typeCode == PlcTypeCode.Date)
            {
                // The day count since PlcEpoch.V is truncated by the ushort cast; for example,
                // 10.5 days after the epoch is written as 10.
                TimeSpan timeSpan = ((DateTime)value).Subtract(PlcEpoch.V);
                WriteValue(new WriteArrayDelegate<ushort>(V), (ushort)timeSpan.TotalDays);
            }
            else if (typeCode == PlcTypeCode.DateTime)
            {
                // The encoders return a whole byte array, so this branch and the next call
                // WriteValues with that array, not a single element.
                WriteValues(new WriteArrayDelegate<byte>(Q), PlcDateTimeVariable.ToS7Bytes((DateTime)value));
            }
            else if (typeCode == PlcTypeCode.DateTimeLong)
            {
                WriteValues(new WriteArrayDelegate<byte>(Q), DateTimeTag.ToBytes((DateTime)value));
            }
            else if (typeCode == PlcTypeCode.S5Time)
            {
                // S5TimeValue.EncodeS5Time packs the TimeSpan into a single ushort.
                WriteValue(new WriteArrayDelegate<ushort>(V), S5TimeValue.EncodeS5Time((TimeSpan)value));
            }
            else if (typeCode == PlcTypeCode.Time)
            {
                TimeSpan timeSpan = (TimeSpan)value;
                // Time and TimeOfDay are sent as total milliseconds, truncated; for example, 1.5 s
                // becomes 1500. TimeOfDay uses uint instead of int.
                WriteValue(new WriteArrayDelegate<int>(V), (int)timeSpan.TotalMilliseconds);
            }
            else if (typeCode == PlcTypeCode.TimeOfDay)
            {
                TimeSpan timeSpan2 = (TimeSpan)value;
                WriteValue(new WriteArrayDelegate<uint>(V), (uint)timeSpan2.TotalMilliseconds);
            }
            // This runs after the write, so if the write throws, the stored value is left
            // unchanged.
            base.SetValue(value);
        }
        /// <summary>
        /// Wraps a single element in a one-element array, so the native call receives a count of 1.
        /// </summary>
        private void WriteValue<TRawData>(WriteArrayDelegate<TRawData> write, TRawData value)
        {
            WriteValues(write, new[]
            {
                value
            });
        }
        private void WriteValues<TRawData>(WriteArrayDelegate<TRawData> write, TRawData[] values)
        {
            PlcAddress address = GetPlcType().Address;
            // An operand number of −1 is sent as 0, and any other number is passed through
            // unchanged. The count always equals the array length.
            write(DataTypeNames.ToChar(address.OperandType), address.OperandNumber != -1 ? address.OperandNumber : 0, address.ByteNumber, values.Length, values);
        }
        private void WriteBit<TRawData>(WriteBitDelegate<TRawData> write, TRawData value)
        {
            WriteBits(write, new[]
            {
                value
            });
        }
        private void WriteBits<TRawData>(WriteBitDelegate<TRawData> write, TRawData[] values)
        {
            PlcAddress address = GetPlcType().Address;
            // Same as WriteValues, plus the address's bit number between the byte number and the
            // count.
            write(DataTypeNames.ToChar(address.OperandType), address.OperandNumber != -1 ? address.OperandNumber : 0, address.ByteNumber, address.BitNumber, values.Length, values);
        }
        private void ReadValues<TRawData>(ReadArrayDelegate<TRawData> read)
        {
            PlcAddress address = GetPlcType().Address;
            // The buffer length comes from GetSize() and is also the count passed; for example, a
            // size of 8 asks for 8 elements into an 8-element buffer.
            TRawData[] array = new TRawData[GetSize()];
            read(DataTypeNames.ToChar(address.OperandType), address.OperandNumber != -1 ? address.OperandNumber : 0, address.ByteNumber, array.Length, array);
        }
        private void ReadBits<TRawData>(ReadBitArrayDelegate<TRawData> read)
        {
            PlcAddress address = GetPlcType().Address;
            TRawData[] array = new TRawData[GetSize()];
            read(DataTypeNames.ToChar(address.OperandType), address.OperandNumber != -1 ? address.OperandNumber : 0, address.ByteNumber, address.BitNumber, array.Length, array);
        }
        /// <summary>
        /// All four delegates take, in this order: the operand type character, the operand number,
        /// the byte number, the bit number (bit variants only), the element count, and the data
        /// array.
        /// </summary>
        private delegate int ReadArrayDelegate<T>(char operandType, int operandNumber, int byteNumber, int count, T[] data);
        private delegate int WriteBitDelegate<T>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, T[] data);
        private delegate int WriteArrayDelegate<T>(char operandType, int operandNumber, int byteNumber, int count, T[] data);
        private delegate int ReadBitArrayDelegate<T>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, T[] data);
    }
}
