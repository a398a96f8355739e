/*
 * Base for typed readers of one controller data type. It stores the PlcType, starts the error code
 * at zero, and exposes values derived from them: a length, the error code as a PlcStatusCode, and
 * whether that code is zero. CreateAll maps the type's TypeCode to raw and result type arguments,
 * and Create picks an array reader or a single-value reader from IsArray. Derived readers
 * implement ReadValue. CreateAll is an iterator, so no reader is built and the argument guard does
 * not run until the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using WelveTia.Advanced;

namespace PlcAccess
{
    abstract class PlcTag2 : PlcAccessor
    {
        /// <summary>
        /// Set once by the constructor and guarded against null, so it is never null afterwards.
        /// </summary>
        private PlcType plcType;

        protected PlcTag2(PlcType type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            plcType = type;
            // Starting at zero makes GetDbNumber return true until the error code is changed.
            SetErrorCode(0);
        }

        public int GetStatus()
        {
            // GetStartByte returns plcType, so the result is the type's Length, or 1 when Length
            // is -1. DateTime and DateTimeLong always use Size instead, so a DateTime type with
            // Length -1 returns Size, not 1.
            int length = plcType.Length == -1 ? 1 : GetStartByte().Length;
            if (GetStartByte().TypeCode == PlcTypeCode.DateTime
                || GetStartByte().TypeCode == PlcTypeCode.DateTimeLong)
            {
                length = plcType.Size;
            }

            return length;
        }

        public PlcStatusCode GetArea()
        {
            // The raw error code is cast without a range check.
            return (PlcStatusCode)GetErrorCode();
        }

        public bool GetDbNumber()
        {
            return GetErrorCode() == 0;
        }

        public PlcType GetStartByte()
        {
            return plcType;
        }

        public static IEnumerable<PlcTag2> CreateAll(PlcType type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            // Each if is independent, but TypeCode holds one value, so at most one reader is
            // yielded and an unlisted code yields an empty sequence.
            var typeCode = type.TypeCode;

            if (typeCode == PlcTypeCode.Bool)
            {
                yield return Create<byte, bool>(type);
            }

            if (typeCode == PlcTypeCode.Byte)
            {
                yield return Create<byte, byte>(type);
            }

            if (typeCode == PlcTypeCode.Char)
            {
                yield return Create<char, char>(type);
            }

            // Date is read from a ushort raw value into DateTime, while DateTime and DateTimeLong
            // both read byte raw values.
            if (typeCode == PlcTypeCode.Date)
            {
                yield return Create<ushort, DateTime>(type);
            }

            if (typeCode == PlcTypeCode.DateTime)
            {
                yield return Create<byte, DateTime>(type);
            }

            if (typeCode == PlcTypeCode.DateTimeLong)
            {
                yield return Create<byte, DateTime>(type);
            }

            // Double and LReal both read double into double.
            if (typeCode == PlcTypeCode.Double)
            {
                yield return Create<double, double>(type);
            }

            if (typeCode == PlcTypeCode.Int)
            {
                yield return Create<short, short>(type);
            }

            if (typeCode == PlcTypeCode.DInt)
            {
                yield return Create<int, int>(type);
            }

            if (typeCode == PlcTypeCode.LInt)
            {
                yield return Create<long, long>(type);
            }

            if (typeCode == PlcTypeCode.Real)
            {
                yield return Create<float, float>(type);
            }

            if (typeCode == PlcTypeCode.LReal)
            {
                yield return Create<double, double>(type);
            }

            // S5Time, Time and TimeOfDay all produce TimeSpan, from ushort, int and uint raw
            // values respectively.
            if (typeCode == PlcTypeCode.S5Time)
            {
                yield return Create<ushort, TimeSpan>(type);
            }

            if (typeCode == PlcTypeCode.Time)
            {
                yield return Create<int, TimeSpan>(type);
            }

            if (typeCode == PlcTypeCode.TimeOfDay)
            {
                yield return Create<uint, TimeSpan>(type);
            }

            if (typeCode == PlcTypeCode.Word)
            {
                yield return Create<ushort, ushort>(type);
            }

            if (typeCode == PlcTypeCode.DWord)
            {
                yield return Create<uint, uint>(type);
            }

            if (typeCode == PlcTypeCode.LWord)
            {
                yield return Create<ulong, ulong>(type);
            }

            if (typeCode == PlcTypeCode.String)
            {
                // Strings bypass Create, so IsArray is never consulted and a string accessor is
                // returned even for an array type.
                yield return new PlcStringAccessor<string, string>(type);
            }
        }

        public abstract object
            ReadValue();

        /// <summary>
        /// IsArray alone decides between the array reader and the single-value reader, both built
        /// with the same raw and result types.
        /// </summary>
        private static PlcTag2 Create<TRaw, TResult>(PlcType type)
        {
            if (type.IsArray)
            {
                return new PlcArrayReader<TRaw, TResult>(type);
            }

            return new PlcDataReader<TRaw, TResult>(type);
        }
    }
}
