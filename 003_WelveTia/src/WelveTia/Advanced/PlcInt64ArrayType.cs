/*
 * Array type for 64-bit integer elements, obtained from PlcType.Of with the LInt type code and
 * long, then cast to this class. CreateEntity returns a PlcInt64Array on this type.
 */
using WelveTia.Advanced;
namespace WelveTia.Advanced
{
    public class PlcInt64ArrayType : PlcArrayType
    {
        internal PlcInt64ArrayType(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        public override object DefaultValue
        {
            get
            {
                // Each read yields a new zeroed long array of Length items, so callers can change
                // it freely.
                return new long[this.Length];
            }
        }
        public static PlcInt64ArrayType Of(int length)
        {
            // The cast assumes PlcType.Of returns this class for LInt with long.
            return (PlcInt64ArrayType) PlcType.Of(PlcTypeCode.LInt, typeof(long), length);
        }
        public static PlcInt64ArrayType Of(PlcIdentity identity, int length)
        {
            return (PlcInt64ArrayType) PlcType.Of(PlcTypeCode.LInt, typeof(long), identity, length);
        }
        public static PlcInt64ArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            return (PlcInt64ArrayType) PlcType.Of(PlcTypeCode.LInt, typeof(long), identity, name, length);
        }
        public override IPlcEntity CreateEntity()
        {
            return new PlcInt64Array(this);
        }
    }
}
