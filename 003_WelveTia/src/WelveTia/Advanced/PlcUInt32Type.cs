using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt ein Datentyp ganze Zahlen ohne Vorzeichen 32-Bit dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt32Type : PlcValueType
  {
    internal PlcUInt32Type(PlcTypeDescriptor identity):base(identity)
    {}
    #region static

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static PlcUInt32Type _relative = null;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static object _relativeLock = new object();
    /// <summary>
    /// <see cref="PlcType.Relative"/>
    /// </summary>
    public static PlcUInt32Type Relative
    {
      get
      {
        // The lock makes the lazy creation happen once across threads. Later reads always get the
        // same instance.
        lock(_relativeLock)
        {
          if(_relative == null)
          {
            _relative = (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint));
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
      // The value is boxed as uint, so unboxing it as uint works. A boxed int 0 would not unbox to
      // uint.
      get { return (uint)0; }
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity)"/>
    /// </summary>
    public static PlcUInt32Type Of(PlcIdentity identity)
    {
      return (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity);
    }

    /// <summary>
    /// <see cref="PlcType.Of(PlcTypeCode, Type, PlcIdentity, PlcName)"/>
    /// </summary>
    public static PlcUInt32Type Of(PlcIdentity identity, PlcName name)
    {
      return (PlcUInt32Type)PlcType.Of(PlcTypeCode.DWord, typeof(uint), identity, name);
    }

    /// <summary>
    /// <see cref="PlcType.CreateEntity()"/>
    /// </summary>
    public override IPlcEntity CreateEntity()
    {
      // The new entity is bound to this type instance.
      return new PlcUInt32(this);
    }
    #endregion
    
  }
}
