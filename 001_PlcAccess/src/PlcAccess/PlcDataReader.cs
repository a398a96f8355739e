/*
 * Reads a run of typed values from a controller memory area into an array and turns the first
 * element into a .NET value. The start byte's type code decides, in the constructor, which
 * inherited reader fills the buffer from the address. In ReadValue2 it decides which array reader
 * refreshes the buffer and how element 0 becomes a number, character, DateTime or TimeSpan. Both
 * paths share the buffer field and reinterpret it as that code's raw array type. T1 must therefore
 * be exactly that element type (short for Int, for example) and T2 the result type, or the casts
 * throw InvalidCastException.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcDataReader<T1, T2> : PlcValueBase<T1[], T2>
    {
        /// <summary>
        /// Allocated once with GetStatus() elements and reused by every read; the readers fill it
        /// in place.
        /// </summary>
        private T1[] buffer;

        public PlcDataReader(PlcType type)
            : base(type)
        {
            // initialize buffer
            this.buffer = new T1[this.GetStatus()];

            // Raw element types per code: Bool uses the bit-addressed path with bytes. Date and
            // S5Time share ushort with Word, Time shares int with DInt, and TimeOfDay shares uint
            // with DWord. DateTime and DateTimeLong are read as raw bytes, and Double and LReal
            // both use double.
            PlcTypeCode standardType = this.GetStartByte().TypeCode;
            if (standardType == PlcTypeCode.Bool)
            {
                // Bool is the only code that also passes the address's bit number, through
                // AccessBits.
                this.AccessBits<byte>(this.StoreByteArray);
            }
            else if (standardType == PlcTypeCode.Byte)
            {
                this.Access<byte>(this.WriteByteArray);
            }
            else if (standardType == PlcTypeCode.Char)
            {
                this.Access<char>(this.WriteCharArray);
            }
            else if (standardType == PlcTypeCode.Double)
            {
                this.Access<double>(this.WriteDoubleArrayLooped);
            }
            else if (standardType == PlcTypeCode.Int)
            {
                this.Access<short>(this.WriteInt16ArrayIndexed);
            }
            else if (standardType == PlcTypeCode.DInt)
            {
                this.Access<int>(this.WriteInt32ArraySliced);
            }
            else if (standardType == PlcTypeCode.LInt)
            {
                this.Access<long>(this.WriteInt64Array);
            }
            else if (standardType == PlcTypeCode.Real)
            {
                this.Access<float>(this.WriteSingleArrayLooped);
            }
            else if (standardType == PlcTypeCode.LReal)
            {
                this.Access<double>(this.WriteDoubleArrayTyped);
            }
            else if (standardType == PlcTypeCode.Word)
            {
                this.Access<ushort>(this.WriteUInt16ArrayMapped);
            }
            else if (standardType == PlcTypeCode.DWord)
            {
                this.Access<uint>(this.WriteUInt32ArraySliced);
            }
            else if (standardType == PlcTypeCode.LWord)
            {
                this.Access<ulong>(this.WriteUInt64Array);
            }
            else if (standardType == PlcTypeCode.Date)
            {
                this.Access<ushort>(this.WriteUInt16ArrayMapped);
            }
            else if (standardType == PlcTypeCode.DateTime)
            {
                this.Access<byte>(this.WriteByteArray);
            }
            else if (standardType == PlcTypeCode.DateTimeLong)
            {
                this.Access<byte>(this.WriteByteArray);
            }
            else if (standardType == PlcTypeCode.S5Time)
            {
                this.Access<ushort>(this.WriteUInt16ArrayMapped);
            }
            else if (standardType == PlcTypeCode.Time)
            {
                this.Access<int>(this.WriteInt32ArraySliced);
            }
            else if (standardType == PlcTypeCode.TimeOfDay)
            {
                this.Access<uint>(this.WriteUInt32ArraySliced);
            }
            else
            {
                // Any type code without a branch makes construction fail, so no reader instance
                // exists for it.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each branch refreshes the buffer with its array reader and converts only element 0;
        /// further elements stay unused here. The (T2)(object) box-and-unbox needs T2 to equal the
        /// branch's result type exactly.
        /// </summary>
        public override T2 ReadValue2()
        {
            PlcTypeCode standardType = this.GetStartByte().TypeCode;
            if (standardType == PlcTypeCode.Bool)
            {
                // Any nonzero byte reads as true.
                return (T2)(object)this.Convert<byte, bool>(
                    this.ReadByteArray,
                    bytes => bytes[0] != 0);
            }
            else if (standardType == PlcTypeCode.Byte)
            {
                return (T2)(object)this.Convert<byte, byte>(
                    this.ReadByteArray,
                    bytes => bytes[0]);
            }
            else if (standardType == PlcTypeCode.Char)
            {
                return (T2)(object)this.Convert<char, char>(
                    this.ReadCharArray,
                    chars => chars[0]);
            }
            else if (standardType == PlcTypeCode.Double)
            {
                return (T2)(object)this.Convert<double, double>(
                    this.ReadDoubleArray,
                    doubles => doubles[0]);
            }
            else if (standardType == PlcTypeCode.Int)
            {
                return (T2)(object)this.Convert<short, short>(
                    this.ReadInt16Array,
                    shorts => shorts[0]);
            }
            else if (standardType == PlcTypeCode.DInt)
            {
                return (T2)(object)this.Convert<int, int>(
                    this.GetData,
                    integers => integers[0]);
            }
            else if (standardType == PlcTypeCode.LInt)
            {
                return (T2)(object)this.Convert<long, long>(
                    this.ReadInt64Array,
                    longs => longs[0]);
            }
            else if (standardType == PlcTypeCode.Real)
            {
                return (T2)(object)this.Convert<float, float>(
                    this.ReadSingleArray,
                    floats => floats[0]);
            }
            else if (standardType == PlcTypeCode.LReal)
            {
                return (T2)(object)this.Convert<double, double>(
                    this.ReadDoubleArray,
                    doubles => doubles[0]);
            }
            else if (standardType == PlcTypeCode.Word)
            {
                return (T2)(object)this.Convert<ushort, ushort>(
                    this.ReadUInt16Array,
                    ushorts => ushorts[0]);
            }
            else if (standardType == PlcTypeCode.DWord)
            {
                return (T2)(object)this.Convert<uint, uint>(
                    this.ReadUInt32Array,
                    uintegers => uintegers[0]);
            }
            else if (standardType == PlcTypeCode.LWord)
            {
                return (T2)(object)this.Convert<ulong, ulong>(
                    this.ReadUInt64Array,
                    ulongs => ulongs[0]);
            }
            else if (standardType == PlcTypeCode.Date)
            {
                // The ushort counts days after PlcEpoch.Value: 0 is the epoch itself, and 3 is
                // three days later.
                return (T2)(object)this.Convert<ushort, DateTime>(
                    this.ReadUInt16Array,
                    ushorts => PlcEpoch.Value.AddDays(ushorts[0]));
            }
            else if (standardType == PlcTypeCode.DateTime)
            {
                // The whole byte buffer, not a single element, is handed to the decoder.
                return (T2)(object)this.Convert<byte, DateTime>(
                    this.ReadByteArray,
                    bytes => PlcDateTimeVariable.FromS7Bytes(bytes));
            }
            else if (standardType == PlcTypeCode.DateTimeLong)
            {
                return (T2)(object)this.Convert<byte, DateTime>(
                    this.ReadByteArray,
                    bytes => DateTimeTag.FromBytes(bytes));
            }
            else if (standardType == PlcTypeCode.S5Time)
            {
                // The word goes through DecodeS5Time rather than being used as a plain count.
                return (T2)(object)this.Convert<ushort, TimeSpan>(
                    this.ReadUInt16Array,
                    ushorts => S5TimeValue.DecodeS5Time(ushorts[0]));
            }
            else if (standardType == PlcTypeCode.Time)
            {
                // The signed value goes through NetworkByteConverter.FromMilliseconds rather than
                // TimeSpan directly.
                return (T2)(object)this.Convert<int, TimeSpan>(
                    this.GetData,
                    integers => NetworkByteConverter.FromMilliseconds(integers[0]));
            }
            else if (standardType == PlcTypeCode.TimeOfDay)
            {
                // Unsigned milliseconds since midnight, so 3600000 becomes one hour.
                return (T2)(object)this.Convert<uint, TimeSpan>(
                    this.ReadUInt32Array,
                    uintegers => TimeSpan.FromMilliseconds(uintegers[0]));
            }
            else
            {
                // Type codes without a branch give default(T2).
                return default;
            }
        }

        /// <summary>
        /// The buffer must hold at least one element, since every convertor reads index 0 and an
        /// empty array throws IndexOutOfRangeException. The int returned by the reader is ignored.
        /// </summary>
        private TResultData Convert<TRawData, TResultData>(
            ArrayReader<TRawData> action,
            Func<TRawData[], TResultData> convertor)
        {
            // Reinterprets the same array reference; nothing is copied.
            TRawData[] array = (TRawData[])(object)this.buffer;
            action(array);
            // Stores back the same reference, so the field keeps pointing at the filled array.
            this.buffer = (T1[])(object)array;
            return convertor(array);
        }

        private void Access<TRawData>(ByteRangeReader<TRawData> action)
        {
            // The area letter comes from DataTypeNames.ToChar and an operand number of -1 becomes
            // 0. The reader then fills array.Length elements starting at ByteNumber.
            PlcAddress address = this.GetStartByte().Address;
            TRawData[] array = (TRawData[])(object)this.buffer;
            action(
                DataTypeNames.ToChar(address.OperandType),
                address.OperandNumber == -1 ? 0 : address.OperandNumber,
                address.ByteNumber,
                array.Length,
                array);
            this.buffer = (T1[])(object)array;
        }

        /// <summary>
        /// Same steps as Access, with BitNumber passed as well.
        /// </summary>
        private void AccessBits<TRawData>(BitRangeReader<TRawData> action)
        {
            PlcAddress address = this.GetStartByte().Address;
            TRawData[] array = (TRawData[])(object)this.buffer;
            action(
                DataTypeNames.ToChar(address.OperandType),
                address.OperandNumber == -1 ? 0 : address.OperandNumber,
                address.ByteNumber,
                address.BitNumber,
                array.Length,
                array);
            this.buffer = (T1[])(object)array;
        }

        /// <summary>
        /// Arguments are area letter, operand number, start byte, element count and target array;
        /// the int result is ignored by Access.
        /// </summary>
        private delegate int ByteRangeReader<TRawData>(char operandType, int operandNumber, int byteNumber, int length, TRawData[] buffer);

        /// <summary>
        /// Refills an existing array without address arguments.
        /// </summary>
        private delegate int ArrayReader<TRawData>(TRawData[] buffer);

        /// <summary>
        /// Like ByteRangeReader, with a bit number after the byte number.
        /// </summary>
        private delegate int BitRangeReader<TRawData>(char operandType, int operandNumber, int byteNumber, int bitNumber, int length, TRawData[] buffer);
    }
}
