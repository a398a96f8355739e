/*
 * Describes the Time PLC value type, mapped to TimeSpan. It provides a lock-guarded shared
 * instance and Open methods that bind descriptors to an address and an optional name. Values
 * default to zero, and editing goes through a TimeSpanVariable.
 */
using WelveTia.Advanced;
using System;

internal sealed class TimeTag : DataType {
    private static TimeTag instance;

    /// <summary>
    /// 24 days 20:31:23.647 equals 2,147,483,647 ms, the largest int value.
    /// </summary>
    public static readonly TimeSpan MaxTime = new TimeSpan(24, 20, 31, 23, 647);

    public static readonly TimeSpan ZeroTime = new TimeSpan(0, 0, 0, 0, 0);

    private static object syncRoot = new object();

    internal TimeTag(Context e)
        : base(e) {
    }

    public static TimeTag GetInstance() {
        // Checking and creating under syncRoot lets only one thread build the shared instance.
        lock (syncRoot) {
            if (instance == null) {
                instance = (TimeTag)(object)TagDescriptor.ath(PlcValueType.Time, typeof(TimeSpan));
            }
        }

        return instance;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object DefaultValue() {
        return ZeroTime;
    }

    public static TimeTag Open(Address e) {
        return (TimeTag)(object)TagDescriptor.ath(PlcValueType.Time, typeof(TimeSpan), e);
    }

    public static TimeTag Open(Address e, TagName @as) {
        return (TimeTag)(object)TagDescriptor.ath(PlcValueType.Time, typeof(TimeSpan), e, @as);
    }

    public override ITypedItem CreateEditor() {
        return new TimeSpanVariable(this);
    }
}
