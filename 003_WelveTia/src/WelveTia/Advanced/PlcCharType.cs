using System;
using System.Diagnostics;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente un type <see cref="char"/> au sein d'un AUTOMATE PLC
    /// </summary>
    public class PlcCharType : PlcValueType
    {
        internal PlcCharType(PlcTypeDescriptor _) : base(_) { }

        /// <summary>
        /// The shared relative type is created on first use. The lock stops two threads from each
        /// storing a different instance, so every caller gets the same object.
        /// </summary>
        public static PlcCharType Relative {
            get {
                lock (_lock) {
                    if (_relative == null) {
                        _relative = (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(Char));
                    }
                }

                return _relative;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcCharType? _relative;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly object _lock = new object();

        /// <summary>
        /// This is a boxed '\0', the default of char.
        /// </summary>
        public override object DefaultValue { get { return default(Char); } }

        #region Factory

        /// <summary>
        /// Instancie <see cref="PlcCharType"/> à partir du type d'adressage fourni
        /// </summary>
        public static new PlcCharType Of(PlcIdentity identity) {
            // The cast assumes PlcType.Of gives a PlcCharType for the Char code. Any other result
            // throws InvalidCastException.
            return (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(Char), identity);
        }

        /// <summary>
        /// Instancie <see cref="PlcCharType"/> à partir du nom et du type d'adressage fournis
        /// </summary>
        public static new PlcCharType Of(PlcIdentity identity, PlcName name) {
            return (PlcCharType)PlcType.Of(PlcTypeCode.Char, typeof(Char), identity, name);
        }

        #endregion

        #region Method

        /// <summary><inheritdoc/></summary>
        public override IPlcEntity CreateEntity() { return new PlcChar(this); }

        #endregion
    }
}
