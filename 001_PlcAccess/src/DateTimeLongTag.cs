/*
 * Describes the DateTimeLong PLC value type, mapped to System.DateTime. A shared instance is
 * created on first request, and Open builds descriptors bound to an address and an optional name.
 * Values default to the 1970 epoch, and editing goes through a DateTimeTag wrapper.
 */
using WelveTia.Advanced;
using System;

internal sealed class DateTimeLongTag : DataType {
    private static volatile DateTimeLongTag instance;

    public static readonly DateTime MaxDateTime = new DateTime(2262, 4, 11, 23, 47, 16).AddTicks(8547758L);

    public static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    internal DateTimeLongTag(Context e)
        : base(e) {
    }

    public static DateTimeLongTag GetInstance() {
        // The first call builds the descriptor through TagDescriptor.ath and caches it in the
        // volatile field; later calls return the cached object.
        if (instance == null) {
            instance = (DateTimeLongTag)(object)TagDescriptor.ath(PlcValueType.DateTimeLong, typeof(DateTime));
        }

        return instance;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object DefaultValue() {
        return EpochStart;
    }

    public static DateTimeLongTag Open(Address e) {
        return (DateTimeLongTag)(object)TagDescriptor.ath(PlcValueType.DateTimeLong, typeof(DateTime), e);
    }

    public static DateTimeLongTag Open(Address e, TagName @as) {
        return (DateTimeLongTag)(object)TagDescriptor.ath(PlcValueType.DateTimeLong, typeof(DateTime), e, @as);
    }

    public override ITypedItem CreateEditor() {
        return new DateTimeTag(this);
    }
}
