/*
 * Scalar type descriptor for 64-bit integers, built by PlcType.Of with the LInt type code and
 * long. The relative instance is created lazily once and kept in a static cache guarded by a lock.
 * The Of overloads bind the type to an identity and an optional name.
 */
using WelveTia.Advanced;
using System.Diagnostics;
namespace WelveTia.Advanced
{
    public class PlcInt64Type : PlcValueType
    {
        /// <summary>
        /// Cache for Relative; it is set only inside the getter's lock and then reused.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcInt64Type ManagedStaticField_Relative_2D8082B35E614DD9A1EAC7E2E1C0DC10;
        internal PlcInt64Type(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object ManagedStaticLock_Relative_A8A395759686403B8C2386755DDEE5F1 = new object();
        public static PlcInt64Type Relative
        {
            get
            {
                // The lock ensures concurrent first accesses produce one instance; every later
                // call returns that same object.
                lock (ManagedStaticLock_Relative_A8A395759686403B8C2386755DDEE5F1)
                {
                    if (ManagedStaticField_Relative_2D8082B35E614DD9A1EAC7E2E1C0DC10 == null)
                    {
                        ManagedStaticField_Relative_2D8082B35E614DD9A1EAC7E2E1C0DC10 = (PlcInt64Type) PlcType.Of(PlcTypeCode.LInt, typeof(long));
                    }
                }
                return ManagedStaticField_Relative_2D8082B35E614DD9A1EAC7E2E1C0DC10;
            }
        }
        public override object DefaultValue
        {
            get
            {
                // The L suffix makes the boxed default a long; a plain 0 would box as int and fail
                // to unbox as long.
                return 0L;
            }
        }
        public static PlcInt64Type Of(PlcIdentity identity)
        {
            return (PlcInt64Type) PlcType.Of(PlcTypeCode.LInt, typeof(long), identity);
        }
        public static PlcInt64Type Of(PlcIdentity identity, PlcName name)
        {
            return (PlcInt64Type) PlcType.Of(PlcTypeCode.LInt, typeof(long), identity, name);
        }
        public override IPlcEntity CreateEntity()
        {
            // The new entity takes this descriptor as its type.
            return new PlcInt64(this);
        }
    }
}
