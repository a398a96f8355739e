using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// PLC étendu à un tableau de <see cref="char"/>
    /// </summary>
    public class PlcCharArrayInfo : PlcArrayInfo<Char>
    {
        /// <summary>
        /// Instancie <see cref="PlcCharArrayInfo"/> à partir du nom et de la longueur fournie
        /// </summary>
        public PlcCharArrayInfo(PlcName name, int length) : this(PlcCharArrayType.Of(length), name) { }
        /// <summary>
        /// Instancie <see cref="PlcCharArrayInfo"/> à partir du type d'adressage, du nom et de la longueur fournie
        /// </summary>
        public PlcCharArrayInfo(PlcIdentity identity, PlcName name, int length) : this(PlcCharArrayType.Of(identity,length), name) { }
        /// <summary>
        /// Instancie <see cref="PlcCharArrayInfo"/> à partir du type et du nom fournis
        /// </summary>
        public PlcCharArrayInfo(PlcCharArrayType type, PlcName name) : base(type, name) { }

        #region Method

        /// <summary>
        /// Returns this same instance when the type is already absolute, so callers cannot count on
        /// a new object. Otherwise it builds a new info with the absolute type and keeps the name.
        /// </summary>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity) {
            ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);

            if (this.Type.IsAbsolute) {
                return this;
            }

            return new PlcCharArrayInfo((PlcCharArrayType)Type.MakeAbsoluteType(identity), this.Name);
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the given type is a PlcCharArrayType.
        /// </summary>
        protected override PlcMemberInfo RelocateCore(PlcType type) {
            return new PlcCharArrayInfo((PlcCharArrayType)type, this.Name);
        }

        #endregion
    }
}
