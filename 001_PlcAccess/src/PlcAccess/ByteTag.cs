using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class ByteTag : PlcVariable<byte>
    {
        public ByteTag(PlcTarget address) : this(address, (byte)0)
        {
        }

        public ByteTag(PlcByteType type) : this(type, (byte)0)
        {
        }

        public ByteTag(PlcTarget address, byte value) : this(PlcByteType.Of(address), value)
        {
        }

        public ByteTag(PlcByteType type, byte value) : base(type, value)
        {
        }

        public ByteTag(PlcTarget address, PlcIdentifier name) : this(address, name, (byte)0)
        {
        }

        public ByteTag(PlcByteType type, PlcIdentifier name) : this(type, name, (byte)0)
        {
        }

        public ByteTag(PlcTarget address, PlcIdentifier name, byte value) : this(PlcByteType.Of(address), name, value)
        {
        }

        public ByteTag(PlcByteType type, PlcIdentifier name, byte value) : base(type, name, value)
        {
        }

        protected override byte ReadFromDevice(PlcDeviceConnection connection)
        {
            Value = connection.ReadByte(Type);
            return Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            return new ByteTag((PlcTarget)address, Name, Value);
        }

        protected override void WriteToDevice(PlcDeviceConnection connection, byte value)
        {
            connection.WriteByte(Type, value);
            Value = value;
        }
    }
}
