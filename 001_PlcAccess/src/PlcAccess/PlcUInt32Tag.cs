/*
 * Wraps an unsigned 32-bit controller tag. Every constructor ends in one of the two base
 * constructors, and a PlcTarget is first turned into a PlcUInt32Type through PlcUInt32Type.Of. The
 * overrides read, write and relocate the value through a PlcDeviceConnection, keeping Value in
 * step with the device.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcUInt32Tag : PlcVariable<uint>
    {
        public PlcUInt32Tag(PlcTarget type) : this(type, 0)
        {
        }

        public PlcUInt32Tag(PlcUInt32Type type) : this(type, 0)
        {
        }

        public PlcUInt32Tag(PlcTarget type, uint value) : this(PlcUInt32Type.Of(type), value)
        {
        }

        public PlcUInt32Tag(PlcUInt32Type type, uint value) : base(type, value)
        {
        }

        public PlcUInt32Tag(PlcTarget type, PlcIdentifier name) : this(type, name, 0)
        {
        }

        public PlcUInt32Tag(PlcUInt32Type type, PlcIdentifier name) : this(type, name, 0)
        {
        }

        public PlcUInt32Tag(PlcTarget type, PlcIdentifier name, uint value) : this(PlcUInt32Type.Of(type), name, value)
        {
        }

        public PlcUInt32Tag(PlcUInt32Type type, PlcIdentifier name, uint value) : base(type, name, value)
        {
        }

        protected override uint ReadFromDevice(PlcDeviceConnection connection)
        {
            // The read result is cached in Value before it is returned. If ReadUInt32 throws,
            // Value is left unchanged.
            Value = connection.ReadUInt32((PlcUInt32Type)Type);
            return Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The copy keeps this tag's name and current value, and only the address changes.
            return new PlcUInt32Tag((PlcTarget)address, Name, Value);
        }

        protected override void WriteToDevice(PlcDeviceConnection connection, uint value)
        {
            connection.WriteUInt32((PlcUInt32Type)Type, value);
            // Value is assigned only after WriteUInt32 returns, so a failed write leaves the
            // cached value unchanged.
            Value = value;
        }
    }
}
