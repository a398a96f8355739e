/*
 * Describes the PLC Real type, whose values are float. GetInstance lazily builds one shared
 * instance, while Create51 and Create50 build address-bound instances through PlcTag.Create. New
 * values start at 0.0f, and type info comes from wrapping this instance in a RealTag.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Defines the PLC value type storing a <see cref="System.Single">float value.</see>
/// </summary>
internal sealed class RealValueType : PlcValueType {

  #region Constructor

  internal RealValueType(TagDescriptor st)
      : base(st) {
  }
  #endregion //Constructor

  #region Public methods

  public static RealValueType GetInstance() {
    // The lock around the null check means that threads racing on the first call create only one
    // shared instance, which every later caller receives.
    lock (_dynamicStaticSyncObject) {
      if (_dynamic == null)
        _dynamic = (RealValueType)PlcTag.Create(PlcDataType.Real, typeof(float));
    }
    return _dynamic;
  }
  private static RealValueType _dynamic;

  private static readonly object _dynamicStaticSyncObject = new object();

  public override Object CreateInstance() {
    return 0.0f;
  }

  public static RealValueType Create51(PlcValue2 ua) {
    return (RealValueType)PlcTag.Create(PlcDataType.Real, typeof(float), ua);
  }

  public static RealValueType Create50(PlcValue2 ua, TrimmedName name) {
    return (RealValueType)PlcTag.Create(PlcDataType.Real, typeof(float), ua, name);
  }

  public override ITyped GetTypeInfo() {
    return new RealTag(this);
  }
  #endregion Public methods
}
