/*
 * Holds a single-precision float stored on a controller as a named or unnamed variable. Every
 * constructor ends in the base with a PlcRealType and starts at 0 when no value is given. Device
 * reads and writes go through the connection's real-number calls and keep Value in step with what
 * was last read or written.
 */
using WelveTia.Advanced;
using System;

namespace PlcAccess
{
    internal sealed class PlcRealVariable : PlcVariable<float>
    {
        public PlcRealVariable(PlcTarget target)
          : this(target, 0.0f)
        {
        }

        public PlcRealVariable(PlcRealType type)
          : this(type, 0.0f)
        {
        }

        public PlcRealVariable(PlcTarget target, float value)
          : this(PlcRealType.Of(target), value)
        {
        }

        public PlcRealVariable(PlcRealType type, float value)
          : base((PlcType)type, value)
        {
        }

        public PlcRealVariable(PlcTarget target, PlcIdentifier name)
          : this(target, name, 0.0f)
        {
        }

        public PlcRealVariable(PlcRealType type, PlcIdentifier name)
          : this(type, name, 0.0f)
        {
        }

        public PlcRealVariable(PlcTarget target, PlcIdentifier name, float value)
          : this(PlcRealType.Of(target), name, value)
        {
        }

        public PlcRealVariable(PlcRealType type, PlcIdentifier name, float value)
          : base((PlcType)type, name, value)
        {
        }

        protected override float ReadFromDevice(PlcDeviceConnection connection)
        {
            this.Value = connection.ReadReal((PlcRealType)this.Type);
            return this.Value;
        }

        /// <summary>
        /// The copy keeps this variable's name and current value but takes its type from the new
        /// address.
        /// </summary>
        protected override IPlcValue CreateRelocated(PlcAddress address) => (IPlcValue)new PlcRealVariable((PlcTarget)address, this.Name, this.Value);

        /// <summary>
        /// Value changes only after WriteReal returns, so if the write throws, the cached value
        /// keeps its previous contents.
        /// </summary>
        protected override void WriteToDevice(PlcDeviceConnection connection, float value)
        {
            connection.WriteReal((PlcRealType)this.Type, value);
            this.Value = value;
        }
    }
}
