/*
 * Describes one unsigned 16-bit value under the Word type code. Relative lazily creates and keeps
 * one shared instance with no target, Of builds instances bound to a target or name, and
 * CreateEntity makes the variable.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt16Type : PlcValueType {
    /// <summary>
    /// Holds the instance handed out by Relative; it stays null until that property is first read.
    /// </summary>
    private static PlcUInt16Type relative;

    private static object syncRoot = new object();

    internal PlcUInt16Type(TagDefinition metadata) : base(metadata) {
    }

    public static PlcUInt16Type Relative {
      get {
        object syncRoot = PlcUInt16Type.syncRoot;
        PlcUInt16Type result;
        // The lock makes concurrent first reads create and store only one instance, so every
        // caller gets the same object.
        lock (syncRoot) {
          if (PlcUInt16Type.relative == null) {
            PlcUInt16Type.relative = (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort));
          }
          result = PlcUInt16Type.relative;
        }
        return result;
      }
    }

    public override object DefaultValue {
      get {
        return (ushort)0;
      }
    }

    public static PlcUInt16Type Of(PlcTarget identity) {
      return (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity);
    }

    public static PlcUInt16Type Of(PlcTarget identity, PlcIdentifier name) {
      return (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, name);
    }

    public override IHasPlcType CreateEntity() {
      return new UInt16Variable(this);
    }
  }
}
