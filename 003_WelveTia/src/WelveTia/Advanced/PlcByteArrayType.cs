/*
 * Describes fixed-length byte arrays. The three Of factories check the length against 0 to
 * MaxLength, then fetch a Byte-coded type with element type byte from PlcType.Of and cast it. The
 * type defaults to a zero-filled array and creates PlcByteArray instances.
 */
using System;


namespace WelveTia.Advanced
{
    public class PlcByteArrayType : PlcArrayType
    {
        internal PlcByteArrayType(PlcTypeDescriptor metadata) : base(metadata)
        {
        }

        public override object DefaultValue
        {
            // Each call returns a fresh zeroed array, so Length 4 yields { 0, 0, 0, 0 } that
            // callers may change freely.
            get { return new byte[Length]; }
        }

        public static PlcByteArrayType Of(int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcByteArrayType)PlcType.Of(PlcTypeCode.Byte, typeof(byte), length);
        }

        public static PlcByteArrayType Of(PlcIdentity identity, int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcByteArrayType)PlcType.Of(PlcTypeCode.Byte, typeof(byte), identity, length);
        }

        public static PlcByteArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcByteArrayType)PlcType.Of(PlcTypeCode.Byte, typeof(byte), identity, name, length);
        }

        public override IPlcEntity CreateEntity()
        {
            return new PlcByteArray(this);
        }
    }
}
