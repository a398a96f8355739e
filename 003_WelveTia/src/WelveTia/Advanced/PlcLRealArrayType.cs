/*
 * Array type for 64-bit floating-point elements, obtained from PlcType.Of with the LReal type code
 * and double, then cast to this class. The Of overloads add an identity and a name, and
 * CreateEntity returns a PlcLRealArray on this type.
 */
using WelveTia.Advanced;
namespace WelveTia.Advanced
{
    public class PlcLRealArrayType : PlcArrayType
    {
        internal PlcLRealArrayType(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        public override object DefaultValue
        {
            get
            {
                // Each read gives a new array of Length doubles, all 0.0, so callers never share a
                // default.
                return new double[this.Length];
            }
        }
        public static PlcLRealArrayType Of(int length)
        {
            // The cast assumes PlcType.Of returns this class for LReal with double.
            return (PlcLRealArrayType) PlcType.Of(PlcTypeCode.LReal, typeof(double), length);
        }
        public static PlcLRealArrayType Of(PlcIdentity identity, int length)
        {
            return (PlcLRealArrayType) PlcType.Of(PlcTypeCode.LReal, typeof(double), identity, length);
        }
        public static PlcLRealArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            return (PlcLRealArrayType) PlcType.Of(PlcTypeCode.LReal, typeof(double), identity, name, length);
        }
        public override IPlcEntity CreateEntity()
        {
            return new PlcLRealArray(this);
        }
    }
}
