/*
 * Base for single-value types. Each subclass must supply CreateEntity to build its own variable.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal abstract class PlcValueType : PlcType {
    internal PlcValueType(TagDefinition metadata) : base(metadata) {
    }

    public abstract override IHasPlcType CreateEntity();
  }
}
