/*
 * Scalar type descriptor for 16-bit integers, built by PlcType.Of with the Int type code and
 * short. A single relative instance is created lazily and cached under a static lock. The Of
 * overloads produce variants tied to an identity and an optional name.
 */
using WelveTia.Advanced;
using System.Diagnostics;
namespace WelveTia.Advanced
{
    public class PlcInt16Type : PlcValueType
    {
        /// <summary>
        /// Cache for Relative; it is written only inside the getter's lock and never reset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcInt16Type ManagedStaticField_Relative_7A6A4CB19226483EBC455C40673CE8A3;
        internal PlcInt16Type(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object ManagedStaticLock_Relative_0AE2CE288291467A8A4A6FDC90E9FD82 = new object();
        public static PlcInt16Type Relative
        {
            get
            {
                // The lock makes concurrent first calls create just one instance. The field read
                // after the lock returns what was stored inside it.
                lock (ManagedStaticLock_Relative_0AE2CE288291467A8A4A6FDC90E9FD82)
                {
                    if (ManagedStaticField_Relative_7A6A4CB19226483EBC455C40673CE8A3 == null)
                    {
                        ManagedStaticField_Relative_7A6A4CB19226483EBC455C40673CE8A3 = (PlcInt16Type) PlcType.Of(PlcTypeCode.Int, typeof(short));
                    }
                }
                return ManagedStaticField_Relative_7A6A4CB19226483EBC455C40673CE8A3;
            }
        }
        public override object DefaultValue
        {
            get
            {
                // The cast to short makes the boxed default an Int16, so it unboxes as short; a
                // plain 0 would box as int.
                return (short) 0;
            }
        }
        public static PlcInt16Type Of(PlcIdentity identity)
        {
            return (PlcInt16Type) PlcType.Of(PlcTypeCode.Int, typeof(short), identity);
        }
        public static PlcInt16Type Of(PlcIdentity identity, PlcName name)
        {
            return (PlcInt16Type) PlcType.Of(PlcTypeCode.Int, typeof(short), identity, name);
        }
        public override IPlcEntity CreateEntity()
        {
            // The new entity takes this descriptor as its type.
            return new PlcInt16(this);
        }
    }
}
