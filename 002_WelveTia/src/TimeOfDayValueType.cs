/*
 * Describes the PLC TimeOfDay type, whose values are TimeSpan. GetInstance lazily builds one
 * shared instance, while Create55 and Create54 build address-bound instances through
 * PlcTag.Create. Type info comes from a TimeOfDayValue. New values start at StartOfDay.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Defines the PLC value type storing a <see cref="System.TimeSpan"/> time of day value.
/// </summary>
internal sealed class TimeOfDayValueType : PlcValueType {

  /// <summary>
  /// EndOfDay is 23:59:59.999, one millisecond short of a full day. StartOfDay is zero and is the
  /// default returned by CreateInstance.
  /// </summary>
  public static readonly TimeSpan EndOfDay =
      new TimeSpan(0, 23, 59, 59, 999);
  public static readonly TimeSpan StartOfDay =
      new TimeSpan(0, 0, 0, 0, 0);

  #region Constructor

  internal TimeOfDayValueType(TagDescriptor st)
      : base(st) {
  }
  #endregion //Constructor

  #region Public methods

  public static TimeOfDayValueType GetInstance() {
    // Locked so that threads racing on the first call create only one shared instance.
    lock (_dynamicStaticSyncObject) {
      if (_dynamic == null)
        _dynamic = (TimeOfDayValueType)PlcTag.Create(PlcDataType.TimeOfDay, typeof(TimeSpan));
    }
    return _dynamic;
  }
  private static TimeOfDayValueType _dynamic;

  private static readonly object _dynamicStaticSyncObject = new object();

  public override object CreateInstance() {
    return StartOfDay;
  }

  public static TimeOfDayValueType Create55(PlcValue2 ua) {
    return (TimeOfDayValueType)PlcTag.Create(PlcDataType.TimeOfDay, typeof(TimeSpan), ua);
  }

  public static TimeOfDayValueType Create54(PlcValue2 ua, TrimmedName name) {
    return (TimeOfDayValueType)PlcTag.Create(PlcDataType.TimeOfDay, typeof(TimeSpan), ua, name);
  }

  public override ITyped GetTypeInfo() {
    return new TimeOfDayValue(this);
  }
  #endregion Public methods
}
