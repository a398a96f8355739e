/*
 * Scalar type descriptor for 32-bit integers, built by PlcType.Of with the DInt type code and int.
 * The relative instance is created lazily once and cached under a static lock. The Of overloads
 * return variants bound to an identity and an optional name.
 */
using WelveTia.Advanced;
using System.Diagnostics;
namespace WelveTia.Advanced
{
    public class PlcInt32Type : PlcValueType
    {
        /// <summary>
        /// Cache for Relative; it is assigned only inside the getter's lock and never cleared.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcInt32Type ManagedStaticField_Relative_A04BF552942E4C5DB8261DAB2ED579BB;
        internal PlcInt32Type(PlcTypeDescriptor descriptor) : base(descriptor)
        {
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object ManagedStaticLock_Relative_71E9329AE34C4B00A12BA061AFAA06AF = new object();
        public static PlcInt32Type Relative
        {
            get
            {
                // Holding the lock means simultaneous first calls build one shared instance; later
                // calls return the cached one.
                lock (ManagedStaticLock_Relative_71E9329AE34C4B00A12BA061AFAA06AF)
                {
                    if (ManagedStaticField_Relative_A04BF552942E4C5DB8261DAB2ED579BB == null)
                    {
                        ManagedStaticField_Relative_A04BF552942E4C5DB8261DAB2ED579BB = (PlcInt32Type) PlcType.Of(PlcTypeCode.DInt, typeof(int));
                    }
                }
                return ManagedStaticField_Relative_A04BF552942E4C5DB8261DAB2ED579BB;
            }
        }
        public override object DefaultValue
        {
            get
            {
                // The boxed default is an int, matching the CLR type this descriptor uses.
                return 0;
            }
        }
        public static PlcInt32Type Of(PlcIdentity identity)
        {
            return (PlcInt32Type) PlcType.Of(PlcTypeCode.DInt, typeof(int), identity);
        }
        public static PlcInt32Type Of(PlcIdentity identity, PlcName name)
        {
            return (PlcInt32Type) PlcType.Of(PlcTypeCode.DInt, typeof(int), identity, name);
        }
        public override IPlcEntity CreateEntity()
        {
            // The new entity takes this descriptor as its type.
            return new PlcInt32(this);
        }
    }
}
