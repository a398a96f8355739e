using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// PLC étendu à un <see cref="char"/>
    /// </summary>
    public class PlcCharInfo : PlcValueInfo<Char>
    {
        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du nom et de la valeur fournis
        /// </summary>
        public PlcCharInfo(PlcName name) : this(name, default) { }

        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du nom et de la valeur fournis
        /// </summary>
        public PlcCharInfo(PlcName name, Char initialValue) : this(PlcCharType.Relative, name, initialValue) { }

        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du type d'adressage et du nom fournis
        /// </summary>
        public PlcCharInfo(PlcIdentity identity, PlcName name) : this(PlcCharType.Of(identity), name) { }

        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du type d'adressage, du nom et de la valeur fournis
        /// </summary>
        public PlcCharInfo(PlcIdentity identity, PlcName name, Char initialValue) : this(PlcCharType.Of(identity), name, initialValue) { }

        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du type et du nom fournis
        /// </summary>
        public PlcCharInfo(PlcCharType type, PlcName name) : this(type, name, default) { }

        /// <summary>
        /// Instancie <see cref="PlcCharInfo"/> à partir du type, du nom et de la valeur fournis
        /// </summary>
        public PlcCharInfo(PlcCharType type, PlcName name, Char initialValue) : base(type, name, initialValue) { }

        #region Method

        /// <inheritdoc/>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity) {
            // A null identity throws here, before the absolute check, even when the type is
            // already absolute.
            ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);

            if (this.Type.IsAbsolute) {
                return this;
            }

            // InitialValue is carried over, so the absolute copy starts from the same char.
            return new PlcCharInfo((PlcCharType)Type.MakeAbsoluteType(identity), this.Name, this.InitialValue);
        }

        /// <inheritdoc/>
        public override string ToString() {
            // The value is wrapped in double quotes, so 'A' prints as "A".
            var text = $"{this.InitialValue}";
            if (text == null) {
                text = "null";
            } else {
                text = '\"' + text + '\"';
            }

            // When the type name equals the member name, only the identity is printed, giving
            // (identity Name "A"). This keeps the name from showing twice. Otherwise the full type
            // text is printed.
            if (Type.Name == Name) {
                return string.Format("({0} {1} {2})", Type.Identity, Name, text);
            }

            return string.Format("({0} {1} {2})", Type.ToString(), Name, text);
        }

        /// <inheritdoc/>
        protected override PlcMemberInfo RelocateCore(PlcType type) {
            // The cast throws InvalidCastException unless the type is a PlcCharType. The name and
            // InitialValue stay unchanged.
            return new PlcCharInfo((PlcCharType)type, this.Name, this.InitialValue);
        }

        #endregion
    }
}
