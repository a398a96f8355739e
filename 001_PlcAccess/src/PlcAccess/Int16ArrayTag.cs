/*
 * Models a device array of 16-bit integers on top of PlcArray. The constructors either take a
 * ready PlcInt16ArrayType or build one from a target plus a length or plus the supplied values.
 * Reads and writes go through the connection's Int16 calls using that array type, then copy the
 * overlapping part of the transferred data into the array obtained from Value. Each element is
 * handed out as an Int16Tag typed and named for its index. Relocation creates a new array tag with
 * the same name and length at the new address.
 */
using System;
using System.Linq;
using WelveTia.Advanced;
using Lorvirix;

namespace PlcAccess
{
    #region Arrays

    /// <summary>
    /// Represents a S7 'ARRAY OF <see cref="short"/>'.
    /// </summary>
    internal sealed class Int16ArrayTag : PlcArray<Int16, Int16Tag>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcInt16ArrayType type)
            : base(type, new Int16[0])
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcTarget target, int length)
            : this(PlcInt16ArrayType.Of(target, length))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcTarget target, params Int16[] values)
            : this(PlcInt16ArrayType.Of(target, values.Length), values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcInt16ArrayType type, params Int16[] values)
            : base(type, values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcTarget target, PlcIdentifier name, int length)
            : base(PlcInt16ArrayType.Of(target, length), name, new Int16[0])
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcTarget target, PlcIdentifier name, params Int16[] values)
            : base(PlcInt16ArrayType.Of(target, values.Length), name, values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Int16ArrayTag(PlcInt16ArrayType type, PlcIdentifier name, params Int16[] values)
            : base(type, name, values)
        {
        }

        /// <inheritdoc />
        protected override Int16Tag CreateElement(int index)
        {
            // The element type comes from the array type for this index, so each element tag
            // addresses its own slot rather than the array's start.
            PlcInt16Type elementType = (PlcInt16Type)Type.GetElementType(index);
            // The element name is built from a resource format string, with the array name and the
            // index as its two arguments.
            string elementName = string.Format(StringResources.GetString(-1445216959), Name, index);
            // The element tag starts with the array's current value at this index.
            return new Int16Tag(elementType, (PlcIdentifier)elementName, this[index]);
        }

        /// <inheritdoc />
        protected override short[] ReadFromDevice(PlcDeviceConnection connection)
        {
            // The device array is read using the full array type, so its length follows the type
            // and not the length of Value.
            short[] values = connection.ReadInt16((PlcInt16ArrayType)Type);
            short[] current = Value;
            // Only the overlapping count is copied. For example, with 5 values from the device and
            // 3 current ones, only the first 3 are copied; with 2 from the device, elements 2 and
            // up keep their old contents.
            Array.Copy(values, current, Math.Min(values.Length, current.Length));
            return Value;
        }

        /// <inheritdoc />
        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The new tag keeps the name and the length from GetLength. The current element values
            // are not passed to it.
            return new Int16ArrayTag((PlcTarget)address, Name, GetLength());
        }

        /// <inheritdoc />
        protected override void WriteToDevice(PlcDeviceConnection connection, short[] values)
        {
            // The device is written first, so if WriteInt16 throws, the local copy below is never
            // made.
            connection.WriteInt16((PlcInt16ArrayType)Type, values);
            short[] current = Value;
            // The same min-length rule as in ReadFromDevice applies: extra input values are
            // dropped and a shorter input leaves the tail of the current array untouched.
            Array.Copy(values, current, Math.Min(values.Length, current.Length));
        }
    }

    #endregion
}
