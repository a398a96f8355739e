using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt ein Datentyp ganze Zahlen ohne Vorzeichen 64-Bit dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt64Type : PlcValueType
  {
    internal PlcUInt64Type(PlcTypeDescriptor identity):base(identity)
    {}
    #region static

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static PlcUInt64Type _relative = null;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static object _relativeLock = new object();
    /// <summary>
    /// <see cref="PlcType.Relative"/>
    /// </summary>
    public static PlcUInt64Type Relative
    {
      get
      {
        // The lock makes the lazy creation happen once across threads. Later reads always get the
        // same instance.
        lock(_relativeLock)
        {
          if(_relative == null)
          {
            _relative = (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong));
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
      // The value is boxed as ulong, so unboxing it as ulong works. A boxed int 0 would not unbox
      // to ulong.
      get { return (ulong)0; }
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity)"/>
    /// </summary>
    public static PlcUInt64Type Of(PlcIdentity identity)
    {
      return (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity);
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity, PlcName)"/>
    /// </summary>
    public static PlcUInt64Type Of(PlcIdentity identity, PlcName name)
    {
      return (PlcUInt64Type)PlcType.Of(PlcTypeCode.LWord, typeof(ulong), identity, name);
    }

    /// <summary>
    /// <see cref="PlcType.CreateEntity()"/>
    /// </summary>
    public override IPlcEntity CreateEntity()
    {
      // The new entity is bound to this type instance.
      return new PlcUInt64(this);
    }
    #endregion
    
  }
}
