/*
 * Describes fixed-length boolean arrays. Each Of factory checks the requested length, then asks
 * the shared PlcType.Of factory for a Bool-coded type with element type bool and casts the result.
 * The resulting type supplies an all-false default and binds new PlcBooleanArray entities to
 * itself.
 */


namespace WelveTia.Advanced
{
    public class PlcBooleanArrayType : PlcArrayType
    {
        internal PlcBooleanArrayType(PlcTypeDescriptor metadata) : base(metadata)
        {
        }

        public override object DefaultValue
        {
            // A new array is built on every call, so filling one default leaves the others
            // untouched; Length 3 gives { false, false, false } and Length 0 gives an empty array.
            get { return new bool[Length]; }
        }

        public static PlcBooleanArrayType Of(int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcBooleanArrayType)PlcType.Of(PlcTypeCode.Bool, typeof(bool), length);
        }

        public static PlcBooleanArrayType Of(PlcIdentity identity, int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcBooleanArrayType)PlcType.Of(PlcTypeCode.Bool, typeof(bool), identity, length);
        }

        public static PlcBooleanArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            ArgumentGuard.ValidateInRange<int>(length, StringResolver.GetString(-1445216924), 0, MaxLength);
            return (PlcBooleanArrayType)PlcType.Of(PlcTypeCode.Bool, typeof(bool), identity, name, length);
        }

        public override IPlcEntity CreateEntity()
        {
            return new PlcBooleanArray(this);
        }
    }
}
