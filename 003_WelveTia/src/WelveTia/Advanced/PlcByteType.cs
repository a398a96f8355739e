/*
 * Describes a single byte value. Of asks PlcType.Of for a Byte-coded type for a target and
 * optional name. Relative lazily caches one untargeted instance, DefaultValue is zero, and
 * CreateEntity returns a PlcByte bound to the type.
 */
using System;


namespace WelveTia.Advanced
{
    public class PlcByteType : PlcValueType
    {
        internal PlcByteType(PlcTypeDescriptor metadata) : base(metadata)
        {
        }

        private static PlcByteType relative;
        private static object syncRoot = new object();

        public static PlcByteType Relative
        {
            get
            {
                // Locking on syncRoot means the untargeted type is created once and shared by all
                // later readers.
                lock (syncRoot)
                    if (relative == null)
                        relative = (PlcByteType)PlcType.Of(PlcTypeCode.Byte, typeof(byte));
                return relative;
            }
        }

        public override object DefaultValue
        {
            // The cast boxes a byte rather than an int, so the default compares equal to byte
            // values.
            get { return (byte)0; }
        }

        public static PlcByteType Of(PlcIdentity identity)
        {
            return (PlcByteType)PlcType.Of(PlcTypeCode.Byte, typeof(byte), identity);
        }

        public static PlcByteType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcByteType)PlcType.Of(PlcTypeCode.Byte, typeof(byte), identity, name);
        }

        public override IPlcEntity CreateEntity()
        {
            return new PlcByte(this);
        }
    }
}
