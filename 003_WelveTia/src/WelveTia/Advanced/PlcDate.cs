using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Classe des types de dates
    /// </summary>
    public class PlcDate : PlcValue<DateTime>
    {
        /// <summary>
        /// These bounds come from PlcDateType. Every constructor and the Value setter reject values
        /// outside them, inclusive at both ends.
        /// </summary>
        public static readonly DateTime MaxValue = PlcDateType.MaxValue;
        public static readonly DateTime MinValue = PlcDateType.MinValue;

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type d'adressage fourni
        /// </summary>
        public PlcDate(PlcIdentity identity) : this(identity, MinValue) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type fourni
        /// </summary>
        public PlcDate(PlcDateType type) : this(type, MinValue) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type d'adressage et de la valeur fournis
        /// </summary>
        public PlcDate(PlcIdentity identity, DateTime value) : this(PlcDateType.Of(identity), value) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type et de la valeur fournis
        /// </summary>
        public PlcDate(PlcDateType type, DateTime value) : base(type, value) {
            // The check runs after the base constructor, so an out-of-range value throws only once
            // the base has already received it.
            if (value < MinValue || value > MaxValue) {
                throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
            }
        }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type d'adressage et du nom fournis
        /// </summary>
        public PlcDate(PlcIdentity identity, PlcName name) : this(identity, name, MinValue) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type et du nom fournis
        /// </summary>
        public PlcDate(PlcDateType type, PlcName name) : this(type, name, MinValue) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type d'adressage, du nom et de la valeur fournis
        /// </summary>
        public PlcDate(PlcIdentity identity, PlcName name, DateTime value) : this(PlcDateType.Of(identity), name, value) { }

        /// <summary>
        /// Instancie &lt;see cref="PlcDate"/&gt; à partir du type, du nom et de la valeur fournis
        /// </summary>
        public PlcDate(PlcDateType type, PlcName name, DateTime value) : base(type, name, value) {
            if (value < MinValue || value > MaxValue) {
                throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
            }
        }

        /// <summary>
        /// 値を取得・設定する（日付部分のみ保持する）
        /// </summary>
        public override DateTime Value {
            get { return base.Value; }
            set {
                ArgumentGuard.ValidateNotNull(value, nameof(value), false);

                // The range is checked on the full value, before the time part is dropped.
                if (value < MinValue || value > MaxValue) {
                    throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
                }

                // Only the date is kept, so a value at 13:45 is stored at midnight of that day.
                base.Value = value.Date;
            }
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
            // The result is assigned through Value, so it is range-checked and cut to its date
            // before being returned.
            Value = connection.ReadDate((PlcDateType)Type);
            return Value;
        }

        /// <summary><inheritdoc/></summary>
        protected override IPlcValue RelocateCore(PlcAddress address) {
            // The name and current value are copied to the new address. The range check runs again
            // in the constructor.
            return new PlcDate(address, this.Name, this.Value);
        }

        /// <summary>
        /// PLCに値を書き込む
        /// </summary>
        protected override void SetValueCore(PlcDeviceConnection connection, DateTime value) {
            // The write happens first. Value changes only after the write returns, so a failed
            // write leaves the cached value as it was.
            connection.WriteDate((PlcDateType)Type, value);
            Value = value;
        }
    }
}
