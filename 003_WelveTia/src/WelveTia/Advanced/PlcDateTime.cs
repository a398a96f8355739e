using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Fournit un type de date et d'heure PLC
    /// </summary>
    public class PlcDateTime : PlcValue<DateTime>
    {
        /// <summary>
        /// These bounds come from PlcDateTimeType. Every constructor and the Value setter reject
        /// values outside them, inclusive at both ends.
        /// </summary>
        public static readonly DateTime MaxValue = PlcDateTimeType.MaxValue;
        public static readonly DateTime MinValue = PlcDateTimeType.MinValue;

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type d'adressage fourni
        /// </summary>
        public PlcDateTime(PlcIdentity identity) : this(identity, MinValue) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type fourni
        /// </summary>
        public PlcDateTime(PlcDateTimeType type) : this(type, MinValue) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type d'adressage et de la valeur fournis
        /// </summary>
        public PlcDateTime(PlcIdentity identity, DateTime value) : this(PlcDateTimeType.Of(identity), value) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type et de la valeur fournis
        /// </summary>
        public PlcDateTime(PlcDateTimeType type, DateTime value) : base(type, value) {
            if (value < MinValue || value > MaxValue) {
                throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
            }
        }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type d'adressage et du nom fournis
        /// </summary>
        public PlcDateTime(PlcIdentity identity, PlcName name) : this(identity, name, MinValue) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type et du nom fournis
        /// </summary>
        public PlcDateTime(PlcDateTimeType type, PlcName name) : this(type, name, MinValue) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type d'adressage, du nom et de la valeur fournis
        /// </summary>
        public PlcDateTime(PlcIdentity identity, PlcName name, DateTime value) : this(PlcDateTimeType.Of(identity), name, value) { }

        /// <summary>
        /// Instancie <see cref="PlcDateTime"/> à partir du type, du nom et de la valeur fournis
        /// </summary>
        public PlcDateTime(PlcDateTimeType type, PlcName name, DateTime value) : base(type, name, value) {
            if (value < MinValue || value > MaxValue) {
                throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
            }
        }

        /// <summary>
        /// Obtient la valeur de l'objet actuel
        /// </summary>
        public override DateTime Value {
            get { return base.Value; }
            set {
                ArgumentGuard.ValidateNotNull(value, nameof(value), false);

                // Unlike PlcDate, the value is stored whole, time included.
                if (value < MinValue || value > MaxValue) {
                    throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
                }
                base.Value = value;
            }
        }

        /// <summary>
        /// DateTimeからbyte[]に変換する
        /// </summary>
        public static Byte[] GetBytes(DateTime value) {
            // Eight bytes are written. Bytes 0 to 5 hold year, month, day, hour, minute and second
            // in BCD. Years below 2000 store year minus 1900 and others year minus 2000, so 1995
            // gives 95 and 2005 gives 5. Byte 6 holds the hundreds and tens of milliseconds. Byte
            // 7 holds the units in its high nibble and the weekday plus 1 in its low nibble,
            // Sunday 1 to Saturday 7. So 456 ms gives 0x45, then 0x6 and the weekday.
            var returnValues = new Byte[8];

            // 年
            if (value.Year < 2000) {
                // 1990年～1999年
                returnValues[0] = BcdConverter.GetBcd(value.Year - 1900);
            } else {
                // 2000年～2089年
                returnValues[0] = BcdConverter.GetBcd(value.Year - 2000);
            }

            // 月
            returnValues[1] = BcdConverter.GetBcd(value.Month);
            // 日
            returnValues[2] = BcdConverter.GetBcd(value.Day);
            // 時
            returnValues[3] = BcdConverter.GetBcd(value.Hour);
            // 分
            returnValues[4] = BcdConverter.GetBcd(value.Minute);
            // 秒
            returnValues[5] = BcdConverter.GetBcd(value.Second);

            // ﾐﾘ秒
            var mSec = value.Millisecond;

            // 百ミリ秒
            var submSecHigh = mSec / 100;

            // 指定書式の１バイトへ変更
            returnValues[6] = (Byte)(submSecHigh << 4);

            // 指定書式の１バイトへ変更（十ミリ秒）
            returnValues[6] += (Byte)((mSec - (submSecHigh * 100)) / 10);

            // 指定書式の１バイトへ変更（１ミリ秒）
            returnValues[7] = (Byte)((mSec % 10) << 4);

            // 指定書式の１バイトへ変更（曜日）
            returnValues[7] += (Byte)((Byte)value.DayOfWeek + 1);

            return returnValues;
        }

        /// <summary>
        /// byte[]をDateTimeに変換する
        /// </summary>
        public static DateTime GetDateTime(Byte[] bcdValues) {
            // At least 8 bytes are needed. Bytes past the eighth are ignored.
            ArgumentGuard.ValidateInRange<int>(bcdValues.Length, nameof(bcdValues), 8, Int32.MaxValue);

            // 年
            var year = BcdConverter.ToInt32(bcdValues[0]);
            // A two-digit year of 00 to 89 becomes 2000 to 2089, and 90 to 99 becomes 1990 to
            // 1999, matching GetBytes.
            if (year < 90) {
                year += 2000;
            } else {
                year += 1900;
            }

            // 月
            var month = BcdConverter.ToInt32(bcdValues[1]);
            // 日
            var day = BcdConverter.ToInt32(bcdValues[2]);
            // 時
            var hour = BcdConverter.ToInt32(bcdValues[3]);
            // 分
            var minute = BcdConverter.ToInt32(bcdValues[4]);
            // 秒
            var second = BcdConverter.ToInt32(bcdValues[5]);

            // 百のﾐﾘ秒
            var mSecHigh = ((Byte)(bcdValues[6] & 0xf0) >> 4) * 100;
            // 十のﾐﾘ秒
            var mSecLow = (Byte)(bcdValues[6] & 0x0f) * 10;
            // 一のﾐﾘ秒
            var mSecLower = (Byte)(bcdValues[7] & 0xf0) >> 4;
            // The weekday nibble in byte 7 is ignored. The three digits rebuild the milliseconds,
            // so 0x45 and 0x6? give 456.
            var mSec = mSecHigh + mSecLow + mSecLower;

            // BCDコードから変換できない値は、修正
            if (year == 0) {
                year = 1;
            }

            // BCDコードから変換できない値は、修正
            if (month == 0) {
                // A zero month or day, as in an all-zero buffer, becomes 1 so the DateTime
                // constructor accepts it.
                month = 1;
            }

            // BCDコードから変換できない値は、修正
            if (day == 0) {
                day = 1;
            }

            // Other invalid fields, such as hour 24 or day 31 in a 30-day month, still throw
            // ArgumentOutOfRangeException here.
            var returnValue = new DateTime(year, month, day, hour, minute, second, mSec);

            return returnValue;
        }

        /// <summary>
        /// 指定したデータは、データ型に適した範囲かチェックする
        /// </summary>
        public override Boolean IsValidValue(Object value) {
            // The cast runs only when the base check has passed, and the range is inclusive.
            var result = base.IsValidValue(value);
            if (result) {
                var v = (DateTime)value;
                result = (v >= MinValue && v <= MaxValue);
            }

            return result;
        }

        /// <summary>
        /// PLCから値を読み取る
        /// </summary>
        protected override DateTime GetValueCore(PlcDeviceConnection connection) {
            // The result is assigned through Value, so it is range-checked before being returned.
            Value = connection.ReadDateTime((PlcDateTimeType)Type);
            return Value;
        }

        /// <summary><inheritdoc/></summary>
        protected override IPlcValue RelocateCore(PlcAddress address) {
            return new PlcDateTime(address, this.Name, this.Value);
        }

        /// <summary>
        /// PLCに値を書き込む
        /// </summary>
        protected override void SetValueCore(PlcDeviceConnection connection, DateTime value) {
            // The write happens first. Value changes only after the write returns, so a failed
            // write leaves the cached value as it was.
            connection.WriteDateTime((PlcDateTimeType)Type, value);
            Value = value;
        }
    }
}
