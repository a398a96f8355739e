/*
 * Describes one unsigned 64-bit value under the LWord type code. Relative holds a shared instance
 * with no target, created on first read, while Of makes instances for a target or name, and
 * CreateEntity builds a PlcUInt64Entity.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt64Type : PlcValueType {
    /// <summary>
    /// Filled by the first read of Relative and reused after that.
    /// </summary>
    private static PlcUInt64Type relative;

    private static object syncRoot = new object();

    internal PlcUInt64Type(TagDefinition metadata) : base(metadata) {
    }

    public static PlcUInt64Type Relative {
      get {
        object syncRoot = PlcUInt64Type.syncRoot;
        PlcUInt64Type result;
        // Holding the lock across the null check and the assignment keeps concurrent first reads
        // from building two instances.
        lock (syncRoot) {
          if (PlcUInt64Type.relative == null) {
            PlcUInt64Type.relative = (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong));
          }
          result = PlcUInt64Type.relative;
        }
        return result;
      }
    }

    public override object DefaultValue {
      get {
        return 0UL;
      }
    }

    public static PlcUInt64Type Of(PlcTarget identity) {
      return (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity);
    }

    public static PlcUInt64Type Of(PlcTarget identity, PlcIdentifier name) {
      return (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity, name);
    }

    public override IHasPlcType CreateEntity() {
      return new PlcUInt64Entity(this);
    }
  }
}
