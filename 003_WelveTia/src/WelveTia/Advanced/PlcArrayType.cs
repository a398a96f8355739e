/*
 * Marks array-shaped PlcType variants built from tag metadata; each subclass must implement
 * CreateEntity.
 */


#pragma warning disable 1591

namespace WelveTia.Advanced
{
    public abstract class PlcArrayType : PlcType
    {
        internal PlcArrayType (PlcTypeDescriptor metadata) : base (metadata) { }

        public override abstract IPlcEntity CreateEntity();
    }
}
