/*
 * Array type for 32-bit integer elements, obtained from PlcType.Of with the DInt type code and
 * int, then cast to this class. CreateEntity returns a PlcInt32Array built on this type.
 */
using WelveTia.Advanced;
namespace WelveTia.Advanced
{
    public class PlcInt32ArrayType : PlcArrayType
    {
        internal PlcInt32ArrayType(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        public override object DefaultValue
        {
            get
            {
                // A fresh zeroed int array of Length items on every read, so no caller shares
                // another's default.
                return new int[this.Length];
            }
        }
        public static PlcInt32ArrayType Of(int length)
        {
            // The cast assumes PlcType.Of yields this class for DInt with int.
            return (PlcInt32ArrayType) PlcType.Of(PlcTypeCode.DInt, typeof(int), length);
        }
        public static PlcInt32ArrayType Of(PlcIdentity identity, int length)
        {
            return (PlcInt32ArrayType) PlcType.Of(PlcTypeCode.DInt, typeof(int), identity, length);
        }
        public static PlcInt32ArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            return (PlcInt32ArrayType) PlcType.Of(PlcTypeCode.DInt, typeof(int), identity, name, length);
        }
        public override IPlcEntity CreateEntity()
        {
            return new PlcInt32Array(this);
        }
    }
}
