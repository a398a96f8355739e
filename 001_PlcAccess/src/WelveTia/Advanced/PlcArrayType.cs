/*
 * Marks array-shaped PlcType variants built from tag metadata; each subclass must implement
 * CreateEntity.
 */
using PlcAccess;

#pragma warning disable 1591

namespace WelveTia.Advanced
{
    internal abstract class PlcArrayType : PlcType
    {
        internal PlcArrayType (TagDefinition metadata) : base (metadata) { }

        public override abstract IHasPlcType CreateEntity();
    }
}
