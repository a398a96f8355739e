/*
 * Array type for 16-bit integer elements, obtained from PlcType.Of with the Int type code and
 * short as the element type, then cast to this class. CreateEntity builds a matching PlcInt16Array
 * with no initial values.
 */
using WelveTia.Advanced;
namespace WelveTia.Advanced
{
    public class PlcInt16ArrayType : PlcArrayType
    {
        internal PlcInt16ArrayType(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        public override object DefaultValue
        {
            get
            {
                // Returns a new zero-filled array on each read, so a caller can change it without
                // affecting later defaults.
                return new short[this.Length];
            }
        }
        public static PlcInt16ArrayType Of(int length)
        {
            // The cast relies on PlcType.Of returning this class for Int with short; the other
            // overloads add an identity and a name.
            return (PlcInt16ArrayType) PlcType.Of(PlcTypeCode.Int, typeof(short), length);
        }
        public static PlcInt16ArrayType Of(PlcIdentity identity, int length)
        {
            return (PlcInt16ArrayType) PlcType.Of(PlcTypeCode.Int, typeof(short), identity, length);
        }
        public static PlcInt16ArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            return (PlcInt16ArrayType) PlcType.Of(PlcTypeCode.Int, typeof(short), identity, name, length);
        }
        public override IPlcEntity CreateEntity()
        {
            return new PlcInt16Array(this);
        }
    }
}
