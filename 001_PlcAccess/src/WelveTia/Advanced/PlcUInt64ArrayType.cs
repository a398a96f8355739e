/*
 * Describes arrays of unsigned 64-bit values under the LWord type code. The Of factories validate
 * the length, take the instance from PlcType.Of and cast it, and CreateEntity wraps the type in a
 * UInt64ArrayValue.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt64ArrayType : PlcArrayType {
    internal PlcUInt64ArrayType(TagDefinition metadata) : base(metadata) {
    }

    /// <summary>
    /// Returns a new ulong array of Length zeros on each read; a length of 0 gives an empty array.
    /// </summary>
    public override object DefaultValue {
      get {
        return new ulong[this.Length];
      }
    }

    public static PlcUInt64ArrayType Of(int length) {
      // Lengths below 0 or above PlcType.MaxLength are rejected here, so PlcType.Of only sees
      // lengths in range.
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt64ArrayType)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), length);
    }

    public static PlcUInt64ArrayType Of(PlcTarget identity, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt64ArrayType)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity, length);
    }

    public static PlcUInt64ArrayType Of(PlcTarget identity, PlcIdentifier name, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt64ArrayType)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity, name, length);
    }

    public override IHasPlcType CreateEntity() {
      return new UInt64ArrayValue(this);
    }
  }
}
