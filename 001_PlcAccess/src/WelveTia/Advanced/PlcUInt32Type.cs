/*
 * Describes one unsigned 32-bit value under the DWord type code. It keeps a lazily created shared
 * instance with no target in Relative, Of gives instances for a target or name, and CreateEntity
 * builds a PlcUInt32Tag.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt32Type : PlcValueType {
    /// <summary>
    /// Cached result of Relative; null until the first read.
    /// </summary>
    private static PlcUInt32Type relative;

    private static object syncRoot = new object();

    internal PlcUInt32Type(TagDefinition metadata) : base(metadata) {
    }

    public static PlcUInt32Type Relative {
      get {
        object syncRoot = PlcUInt32Type.syncRoot;
        PlcUInt32Type result;
        // Check and create happen under one lock, so two threads reading at once still get one
        // shared instance.
        lock (syncRoot) {
          if (PlcUInt32Type.relative == null) {
            PlcUInt32Type.relative = (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint));
          }
          result = PlcUInt32Type.relative;
        }
        return result;
      }
    }

    public override object DefaultValue {
      get {
        return 0U;
      }
    }

    public static PlcUInt32Type Of(PlcTarget identity) {
      return (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity);
    }

    public static PlcUInt32Type Of(PlcTarget identity, PlcIdentifier name) {
      return (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity, name);
    }

    public override IHasPlcType CreateEntity() {
      return new PlcUInt32Tag(this);
    }
  }
}
