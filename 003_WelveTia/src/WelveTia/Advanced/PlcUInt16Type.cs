using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt ein Datentyp ganze Zahlen ohne Vorzeichen 16-Bit dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt16Type : PlcValueType
  {
    internal PlcUInt16Type(PlcTypeDescriptor identity):base(identity)
    {}
    #region static

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static PlcUInt16Type _relative = null;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static object _relativeLock = new object();
    /// <summary>
    /// <see cref="PlcType.Relative"/>
    /// </summary>
    public static PlcUInt16Type Relative
    {
      get
      {
        // The lock makes the lazy creation happen once across threads. Later reads always get the
        // same instance.
        lock(_relativeLock)
        {
          if(_relative == null)
          {
            _relative = (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort));
          }
        }
        return _relative;
      }
    }

    #endregion
    #region methods

    /// <summary>
    /// <see cref="PlcType.DefaultValue"/>
    /// </summary>
    public override object DefaultValue
    {
      // The value is boxed as ushort, so unboxing it as ushort works. A boxed int 0 would not
      // unbox to ushort.
      get { return (ushort)0; }
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity)"/>
    /// </summary>
    public static PlcUInt16Type Of(PlcIdentity identity)
    {
      return (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity);
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity, PlcName)"/>
    /// </summary>
    public static PlcUInt16Type Of(PlcIdentity identity, PlcName name)
    {
      return (PlcUInt16Type)PlcType.Of(PlcTypeCode.Word, typeof(ushort), identity, name);
    }

    /// <summary>
    /// <see cref="PlcType.CreateEntity()"/>
    /// </summary>
    public override IPlcEntity CreateEntity()
    {
      // The new entity is bound to this type instance.
      return new PlcUInt16(this);
    }
    #endregion
    
  }
}
