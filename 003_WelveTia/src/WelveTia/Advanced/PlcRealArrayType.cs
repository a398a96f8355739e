using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Contains the type definition of the S7 data type 'real array'.
    /// </summary>
    public class PlcRealArrayType : PlcArrayType
    {
        #region ---- Constructors ----

        internal PlcRealArrayType(PlcTypeDescriptor descriptor)
            : base(descriptor)
        { }
        #endregion

        
        #region ---- Properties ----

        public override object DefaultValue
        {
            // A new zeroed array on every call, sized by Length, so a caller can change it without
            // affecting others.
            get { return new Single[Length]; }
        }
        #endregion

        #region ---- Methods ----

        /// <summary>
        /// Retrieves the type definition of the S7 real array with the specified length.
        /// </summary>
        public static PlcRealArrayType Of(int length)
        {
            // The cast assumes PlcType.Of returns a PlcRealArrayType for the Real code with a
            // length. Any other result throws InvalidCastException.
            var type = (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(Single), length);
            return type;
        }

        /// <summary>
        /// Retrieves the type definition of the S7 real array with the specified length.
        /// </summary>
        public static PlcRealArrayType Of(PlcIdentity identity, int length)
        {
            var type = (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(Single), identity, length);
            return type;
        }

        /// <summary>
        /// Retrieves the type definition of the S7 real array with the specified length.
        /// </summary>
        public static PlcRealArrayType Of(PlcIdentity identity, PlcName name, int length)
        {
            var type = (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(Single), identity, name, length);
            return type;
        }

        /// <summary>
        /// Returns a <see cref="IPlcEntity"/> that represents the S7 data type.
        /// </summary>
        public override IPlcEntity CreateEntity()
        {
            // Creates an array entity of this type without explicit values.
            return new PlcRealArray(this);
        }
        #endregion
    }
}
