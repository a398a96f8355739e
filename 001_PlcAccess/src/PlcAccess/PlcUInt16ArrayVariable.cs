/*
 * Holds a controller array of unsigned 16-bit words, with the values cached in Value and moved to
 * and from the device in one array transfer. Each element is exposed as a separate UInt16Variable
 * built on request. Constructors given only a length start with an empty value array, and the
 * others size the array type from the values passed.
 */
using WelveTia.Advanced;
using System;

namespace PlcAccess
{
    internal sealed class PlcUInt16ArrayVariable : PlcArray<ushort, UInt16Variable>
    {
        public PlcUInt16ArrayVariable(PlcUInt16ArrayType type)
          : base((PlcArrayType)type, Array.Empty<ushort>())
        {
        }

        public PlcUInt16ArrayVariable(PlcTarget target, int length)
          : this(PlcUInt16ArrayType.Of(target, length))
        {
        }

        public PlcUInt16ArrayVariable(PlcTarget target, params ushort[] values)
          : this(PlcUInt16ArrayType.Of(target, values.Length), values)
        {
        }

        public PlcUInt16ArrayVariable(PlcUInt16ArrayType type, params ushort[] values)
          : base((PlcArrayType)type, values)
        {
        }

        public PlcUInt16ArrayVariable(PlcTarget target, PlcIdentifier name, int length)
          : base((PlcArrayType)PlcUInt16ArrayType.Of(target, length), name, Array.Empty<ushort>())
        {
        }

        public PlcUInt16ArrayVariable(PlcTarget target, PlcIdentifier name, params ushort[] values)
          : base((PlcArrayType)PlcUInt16ArrayType.Of(target, values.Length), name, values)
        {
        }

        public PlcUInt16ArrayVariable(PlcUInt16ArrayType type, PlcIdentifier name, params ushort[] values)
          : base((PlcArrayType)type, name, values)
        {
        }

        protected override UInt16Variable CreateElement(int index)
        {
            // Each element takes its own type from the array type and a name of the form
            // name[index], so index 3 of Data becomes Data[3], holding the current cached word.
            PlcUInt16Type elementType = (PlcUInt16Type)this.Type.GetElementType(index);
            string elementName = string.Format("{0}[{1}]", (object)this.Name, (object)index);
            return new UInt16Variable(elementType, (PlcIdentifier)elementName, this[index]);
        }

        protected override ushort[] ReadFromDevice(PlcDeviceConnection connection)
        {
            ushort[] array = connection.ReadUInt16((PlcUInt16ArrayType)this.Type);
            ushort[] Value = this.Value;
            // The device words are copied into the existing Value array in place, only as many as
            // both arrays hold. With 10 read and 8 cached, words 8 and 9 are dropped; with 8 read
            // and 10 cached, cached words 8 and 9 stay unchanged.
            Array.Copy((Array)array, (Array)Value, Math.Min(array.Length, Value.Length));
            return this.Value;
        }

        /// <summary>
        /// The relocated copy keeps the name and length but not the cached words.
        /// </summary>
        protected override IPlcValue CreateRelocated(PlcAddress address) => (IPlcValue)new PlcUInt16ArrayVariable((PlcTarget)address, this.Name, this.GetLength());

        protected override void WriteToDevice(PlcDeviceConnection connection, ushort[] values)
        {
            connection.WriteUInt16((PlcUInt16ArrayType)this.Type, values);
            ushort[] Value = this.Value;
            Array.Copy((Array)values, (Array)Value, Math.Min(values.Length, Value.Length));
        }
    }
}
