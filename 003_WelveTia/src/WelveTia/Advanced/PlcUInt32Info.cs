using System;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt die Beschreibung eines Members mit <see cref="uint"/> Daten dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt32Info : PlcValueInfo<uint>
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcUInt32Info"/> Klasse.
    /// </summary>
    /// <param name="name">Der Name des UInt32.</param>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> ist <see langword="null"/> order leer.</exception>
    /// <exception cref="ArgumentException"><paramref name="name"/> enthält nur Leerraum.</exception> 
    public PlcUInt32Info(PlcName name)
      :this(name, 0)
    {
    }

    /// <summary>
    /// <see cref="PlcValueInfo{T}.PlcValueInfo(PlcType, PlcName, T)"/>
    /// </summary>
    public PlcUInt32Info(PlcName name, uint initialValue)
      :this(PlcUInt32Type.Relative, name, initialValue)
    {
    }

    /// <summary>
    /// <see cref="PlcValueInfo{T}.PlcValueInfo(PlcType, PlcName)"/>
    /// </summary>
    public PlcUInt32Info(PlcIdentity identity, PlcName name)
      :this(PlcUInt32Type.Of(identity), name)
    {
    }

    /// <summary>
    /// <see cref="PlcValueInfo{T}.PlcValueInfo(PlcType, PlcName, T)"/>
    /// </summary>
    public PlcUInt32Info(PlcIdentity identity, PlcName name, uint initialValue)
      :this(PlcUInt32Type.Of(identity), name, initialValue)
    {
    }

    /// <summary>
    /// <see cref="PlcValueInfo{T}.PlcValueInfo(PlcType, PlcName)"/>
    /// </summary>
    public PlcUInt32Info(PlcUInt32Type type, PlcName name)
      :this(type, name, 0)
    {
    }

    /// <summary>
    /// <see cref="PlcValueInfo{T}.PlcValueInfo(PlcType, PlcName, T)"/>
    /// </summary>
    public PlcUInt32Info(PlcUInt32Type type, PlcName name, uint initialValue)
      :base(type, name, initialValue)
    {
    }

    /// <summary>
    /// <see cref="IPlcMemberInfo.MakeAbsoluteMember(PlcIdentity)"/>
    /// </summary>
    public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
    {
      // identity must be non-null even when the type is already absolute.
      ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);
      // An absolute type is returned as the same instance. No copy is made.
      if(this.Type.IsAbsolute)
      {
        return this;
      }
      // The new info keeps the name and initial value and only changes the type.
      return new PlcUInt32Info((PlcUInt32Type)this.Type.MakeAbsoluteType(identity), this.Name, this.InitialValue);
    }

    /// <summary>
    /// <see cref="PlcMemberInfo.RelocateCore(PlcType)"/>
    /// </summary>
    protected override PlcMemberInfo RelocateCore(PlcType type)
    {
      // type must be a PlcUInt32Type. Any other type throws InvalidCastException.
      return new PlcUInt32Info((PlcUInt32Type)type, this.Name, this.InitialValue);
    }
  }
}
