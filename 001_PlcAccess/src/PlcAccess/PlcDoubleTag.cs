/*
 * Wraps a double-valued controller tag. Every constructor ends in one of the two base
 * constructors, and a PlcTarget is first turned into a PlcDoubleType through PlcDoubleType.Of. The
 * overrides read, write and relocate the value through a PlcDeviceConnection, keeping Value in
 * step with the device.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcDoubleTag : PlcVariable<double>
    {
        public PlcDoubleTag(PlcTarget type) : this(type, 0)
        {
        }

        public PlcDoubleTag(PlcDoubleType type) : this(type, 0)
        {
        }

        public PlcDoubleTag(PlcTarget type, double value) : this(PlcDoubleType.Of(type), value)
        {
        }

        public PlcDoubleTag(PlcDoubleType type, double value) : base(type, value)
        {
        }

        public PlcDoubleTag(PlcTarget type, PlcIdentifier name) : this(type, name, 0)
        {
        }

        public PlcDoubleTag(PlcDoubleType type, PlcIdentifier name) : this(type, name, 0)
        {
        }

        public PlcDoubleTag(PlcTarget type, PlcIdentifier name, double value) : this(PlcDoubleType.Of(type), name, value)
        {
        }

        public PlcDoubleTag(PlcDoubleType type, PlcIdentifier name, double value) : base(type, name, value)
        {
        }

        protected override double ReadFromDevice(PlcDeviceConnection connection)
        {
            // The read result is stored in Value before it is returned. If ReadDouble throws,
            // Value keeps its previous contents.
            Value = connection.ReadDouble((PlcDoubleType)Type);
            return Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The copy keeps this tag's name and current value, and only the address changes.
            return new PlcDoubleTag((PlcTarget)address, Name, Value);
        }

        protected override void WriteToDevice(PlcDeviceConnection connection, double value)
        {
            connection.WriteDouble((PlcDoubleType)Type, value);
            // Value is assigned only after WriteDouble returns, so a write that throws leaves the
            // cached value as it was.
            Value = value;
        }
    }
}
