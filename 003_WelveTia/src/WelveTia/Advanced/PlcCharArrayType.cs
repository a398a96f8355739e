using System;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente un type <see cref="char"/> étendu à un tableau de caractères au sein d'un AUTOMATE PLC
    /// </summary>
    public class PlcCharArrayType : PlcArrayType
    {
        /// <summary>
        /// The constructor is internal, so outside code gets instances only through the Of
        /// factories.
        /// </summary>
        internal PlcCharArrayType(PlcTypeDescriptor _) : base(_) { }

        /// <summary>
        /// Each read allocates a new array of Length '\0' chars, for example ten for a length of
        /// 10. Filling one result never changes a later default.
        /// </summary>
        public override object DefaultValue { get { return new Char[this.Length]; } }

        #region Factory

        /// <summary>
        /// Instancie <see cref="PlcCharArrayType"/> à partir de la longueur fournie
        /// </summary>
        public static new PlcCharArrayType Of(int length) {
            // The cast throws InvalidCastException if PlcType.Of returns anything other than a
            // PlcCharArrayType for the Char code with a length.
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(Char), length);
        }

        /// <summary>
        /// Instancie <see cref="PlcCharArrayType"/> à partir de la longueur et du type d'adressage fournis
        /// </summary>
        public static new PlcCharArrayType Of(PlcIdentity identity, int length) {
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(Char), identity, length);
        }

        /// <summary>
        /// Instancie <see cref="PlcCharArrayType"/> à partir de la longueur, du nom et du type d'adressage fournis
        /// </summary>
        public static new PlcCharArrayType Of(PlcIdentity identity, PlcName name, int length) {
            return (PlcCharArrayType)PlcType.Of(PlcTypeCode.Char, typeof(Char), identity, name, length);
        }

        #endregion

        #region Method

        /// <summary><inheritdoc/></summary>
        public override IPlcEntity CreateEntity() { return new PlcCharArray(this); }

        #endregion
    }
}
