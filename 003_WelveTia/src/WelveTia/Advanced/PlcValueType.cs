/*
 * Base for single-value types. Each subclass must supply CreateEntity to build its own variable.
 */

using WelveTia.Advanced;

namespace WelveTia.Advanced {
  public abstract class PlcValueType : PlcType {
    internal PlcValueType(PlcTypeDescriptor metadata) : base(metadata) {
    }

    public abstract override IPlcEntity CreateEntity();
  }
}
