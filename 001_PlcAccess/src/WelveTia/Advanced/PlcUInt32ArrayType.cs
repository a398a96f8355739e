/*
 * Describes arrays of unsigned 32-bit values under the DWord type code. The Of factories check the
 * length, then take the instance from PlcType.Of and cast it, and CreateEntity returns a
 * PlcDWordArray for it.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt32ArrayType : PlcArrayType {
    internal PlcUInt32ArrayType(TagDefinition metadata) : base(metadata) {
    }

    /// <summary>
    /// Allocates a fresh uint array of Length zeros each time, so edits to one default never reach
    /// another.
    /// </summary>
    public override object DefaultValue {
      get {
        return new uint[this.Length];
      }
    }

    public static PlcUInt32ArrayType Of(int length) {
      // The length is range-checked against 0 and PlcType.MaxLength before the type lookup.
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt32ArrayType)PlcType.Of(PlcTypeCode.DWord, typeof(uint), length);
    }

    public static PlcUInt32ArrayType Of(PlcTarget identity, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt32ArrayType)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity, length);
    }

    public static PlcUInt32ArrayType Of(PlcTarget identity, PlcIdentifier name, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt32ArrayType)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity, name, length);
    }

    public override IHasPlcType CreateEntity() {
      return new PlcDWordArray(this);
    }
  }
}
