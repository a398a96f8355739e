using System;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt ein Array Typ des Datentyps ganze Zahlen ohne Vorzeichen 16-Bit dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt16ArrayType : PlcArrayType
  {
    /// <summary>
    /// Instances are created only inside the assembly. Callers obtain them through the Of methods.
    /// </summary>
    internal PlcUInt16ArrayType(PlcTypeDescriptor identity):base(identity)
    {}

    /// <summary>
    /// <see cref="PlcType.DefaultValue"/>
    /// </summary>
    public override object DefaultValue
    {
      // Returns a new zeroed array of Length elements on each call, so no two callers share one.
      get { return new ushort[this.Length]; }
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, int)"/>
    /// </summary>
    public static PlcUInt16ArrayType Of(int length)
    {
      // The cast assumes PlcType.Of returns this class for Word with ushort. Any other result
      // throws InvalidCastException.
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), length);
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity, int)"/>
    /// </summary>
    public static PlcUInt16ArrayType Of(PlcIdentity identity, int length)
    {
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, length);
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity, PlcName, int)"/>
    /// </summary>
    public static PlcUInt16ArrayType Of(PlcIdentity identity, PlcName name, int length)
    {
      return (PlcUInt16ArrayType)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, name, length);
    }
    /// <summary>
    /// <see cref="PlcType.CreateEntity()"/>
    /// </summary>
    public override IPlcEntity CreateEntity()
    {
      // The new array entity is bound to this type instance.
      return new PlcUInt16Array(this);
    }

  }
}
