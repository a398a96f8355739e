using System;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt ein Array des Datentyps ganze Zahlen ohne Vorzeichen 16-Bit dar.
  /// </summary>
  [CLSCompliant(false)]
  public class PlcUInt16Array : PlcArray<ushort,PlcUInt16>
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcUInt16Array"/> Klasse.
    /// </summary>
    /// <param name="type">Der Typ des Arrays.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="type"/> ist <see langword="null"/>.</exception>
    public PlcUInt16Array(PlcUInt16ArrayType type):base(type, Array.Empty<ushort>())
    {
    }
    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcIdentity identity, int length)
      :this(PlcUInt16ArrayType.Of(identity, length))
    {
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcIdentity identity, params ushort[] values)
      : this(PlcUInt16ArrayType.Of(identity, values.Length), values)
    {
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcUInt16ArrayType type, params ushort[] values)
      : base(type, values)
    {
    }
    
    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, PlcName, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcIdentity identity, PlcName name, int length)
      : base(PlcUInt16ArrayType.Of(identity, length), name, Array.Empty<ushort>())
    {
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, PlcName, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcIdentity identity, PlcName name, params ushort[] values)
      : base(PlcUInt16ArrayType.Of(identity, values.Length), name, values)
    {
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.PlcArray(PlcArrayType, PlcName, T1[])"/>
    /// </summary>
    public PlcUInt16Array(PlcUInt16ArrayType type, PlcName name, params ushort[] values)
      : base(type, name, values)
    {
    }
    /// <summary>
    /// <see cref="PlcArray{T1, T2}.GetElementCore(int)"/>
    /// </summary>
    protected override PlcUInt16 GetElementCore(int index)
    {
      // The element type comes from the array type by index. The name takes the form "Name[3]".
      var type = (PlcUInt16Type) this.Type.GetElementType(index);
      string name = string.Format("{0}[{1}]", this.Name, index);
      return new PlcUInt16(type, (PlcName)name, this[index]);
    }
    /// <summary>
    /// <see cref="PlcArray{T1, T2}.GetValueCore(PlcDeviceConnection)"/>
    /// </summary>
    protected override ushort[] GetValueCore(PlcDeviceConnection connection)
    {
      // Copies into the existing buffer instead of replacing it. Only the shorter length is
      // copied, so extra read values are dropped and uncopied slots keep their old values.
      var values = connection.ReadUInt16((PlcUInt16ArrayType)this.Type);
      var buffer = this.Value;
      Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
      return this.Value;
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.RelocateCore(PlcAddress)"/>
    /// </summary>
    protected override IPlcValue RelocateCore(PlcAddress address)
    {
      // The new array gets the address, name and length, but not the current values.
      return new PlcUInt16Array(address, this.Name, this.Length);
    }

    /// <summary>
    /// <see cref="PlcArray{T1, T2}.SetValueCore(PlcDeviceConnection, T1[])"/>
    /// </summary>
    protected override void SetValueCore(PlcDeviceConnection connection, ushort[] value)
    {
      // The controller is written first. If the write throws, the local buffer stays unchanged.
      connection.WriteUInt16((PlcUInt16ArrayType)this.Type, value);
      var buffer = this.Value;
      // Only the shorter length is copied into the buffer. The buffer is never resized.
      Array.Copy(value, buffer, Math.Min(value.Length, buffer.Length));
    }
  }
}
