using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Classe de date PLC étendue
    /// </summary>
    public class PlcDateInfo : PlcValueInfo<DateTime>
    {
        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du nom fourni
        /// </summary>
        public PlcDateInfo(PlcName name) : this(name, PlcDateType.MinValue) { }

        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du nom et de la valeur fournis
        /// </summary>
        public PlcDateInfo(PlcName name, DateTime initialValue) : this(PlcDateType.Relative, name, initialValue) { }

        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du type d'adressage et du nom fournis
        /// </summary>
        public PlcDateInfo(PlcIdentity identity, PlcName name) : this(PlcDateType.Of(identity), name, PlcDateType.MinValue) { }

        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du type d'adressage, du nom et de la valeur fournis
        /// </summary>
        public PlcDateInfo(PlcIdentity identity, PlcName name, DateTime initialValue) : this(PlcDateType.Of(identity), name, initialValue) { }

        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du type et du nom fournis
        /// </summary>
        public PlcDateInfo(PlcDateType type, PlcName name) : this(type, name, PlcDateType.MinValue) { }

        /// <summary>
        /// &lt;see cref="PlcDateInfo"/&gt; à partir du type, du nom et de la valeur fournis
        /// </summary>
        public PlcDateInfo(PlcDateType type, PlcName name, DateTime initialValue) : base(type, name, initialValue) {
            // The inclusive bounds come from PlcDate. This includes the MinValue that the shorter
            // constructors pass.
            if (initialValue < PlcDate.MinValue || initialValue > PlcDate.MaxValue) {
                throw new ArgumentOutOfRangeException("PLCには設定できない範囲です。");
            }
        }

        #region Method

        /// <inheritdoc/>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity) {
            // A null identity throws even when the type is already absolute.
            ArgumentGuard.ValidateNotNull(identity, "identity", false);

            // The same instance is returned when the type is already absolute.
            if (this.Type.IsAbsolute) {
                return this;
            }

            // The name and InitialValue are kept, and the constructor checks the range again.
            return new PlcDateInfo((PlcDateType)this.Type.MakeAbsoluteType(identity), this.Name, this.InitialValue);
        }

        /// <inheritdoc/>
        protected override PlcMemberInfo RelocateCore(PlcType type) {
            // The cast throws InvalidCastException unless the type is a PlcDateType.
            return new PlcDateInfo((PlcDateType)type, this.Name, this.InitialValue);
        }

        #endregion
    }
}
