/*
 * Describes the PLC DWord type, whose values are UInt32. GetInstance lazily builds one shared
 * instance, while Create53 and Create52 build address-bound instances through PlcTag.Create. New
 * values default to zero, and type info comes from a DWordTag.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Defines the PLC value type storing an <see cref="System.UInt32">unsigned 32-bit integer value.</see>
/// </summary>
internal sealed class DWordValueType : PlcValueType {

  #region Constructor

  internal DWordValueType(TagDescriptor st)
      : base(st) {
  }
  #endregion //Constructor

  #region Public methods

  public static DWordValueType GetInstance() {
    // The lock around the null check ensures that only one shared instance is created, even when
    // threads race on the first call.
    lock (_dynamicStaticSyncObject) {
      if (_dynamic == null)
        _dynamic = (DWordValueType)PlcTag.Create(PlcDataType.DWord, typeof(UInt32));
    }
    return _dynamic;
  }
  private static DWordValueType _dynamic;

  private static readonly Object _dynamicStaticSyncObject = new Object();

  public override Object CreateInstance() {
    // The cast boxes a UInt32 rather than an Int32, so the default value matches the declared
    // element type.
    return (UInt32)0;
  }

  public static DWordValueType Create53(PlcValue2 address) {
    return (DWordValueType)PlcTag.Create(PlcDataType.DWord, typeof(UInt32), address);
  }

  public static DWordValueType Create52(PlcValue2 address, TrimmedName name) {
    return (DWordValueType)PlcTag.Create(PlcDataType.DWord, typeof(UInt32), address, name);
  }

  public override ITyped GetTypeInfo() {
    return new DWordTag(this);
  }
  #endregion Public methods
}
