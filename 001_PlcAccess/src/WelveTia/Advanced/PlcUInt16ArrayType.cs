/*
 * Describes arrays of unsigned 16-bit values under the Word type code. Each Of factory checks the
 * length, gets the instance from PlcType.Of and casts it, and CreateEntity builds the matching
 * array variable.
 */
using PlcAccess;
using WelveTia.Advanced;

namespace WelveTia.Advanced {
  internal class PlcUInt16ArrayType : PlcArrayType {
    internal PlcUInt16ArrayType(TagDefinition metadata) : base(metadata) {
    }

    /// <summary>
    /// A new array is built on every read, one zero per element, so callers never share a default
    /// buffer.
    /// </summary>
    public override object DefaultValue {
      get {
        return new ushort[this.Length];
      }
    }

    public static PlcUInt16ArrayType Of(int length) {
      // A length outside the range 0 to PlcType.MaxLength fails here, before PlcType.Of is
      // reached.
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), length);
    }

    public static PlcUInt16ArrayType Of(PlcTarget identity, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, length);
    }

    public static PlcUInt16ArrayType Of(PlcTarget identity, PlcIdentifier name, int length) {
      Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, PlcType.MaxLength);
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, name, length);
    }

    public override IHasPlcType CreateEntity() {
      return new PlcUInt16ArrayVariable(this);
    }
  }
}
