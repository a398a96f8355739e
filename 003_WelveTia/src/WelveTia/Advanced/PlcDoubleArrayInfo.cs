namespace WelveTia.Advanced
{
    /// <summary>
    /// Metadata information of an array variable in a PLC program that represents a double array type.
    /// </summary>
    public class PlcDoubleArrayInfo : PlcArrayInfo<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDoubleArrayInfo"/> class.
        /// </summary>
        /// <param name="name">The source name of this array.</param>
        /// <param name="length">The length of the array (number of elements the array contains).</param>
        public PlcDoubleArrayInfo(PlcName name, int length)
            : this(PlcDoubleArrayType.Of(length), name)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDoubleArrayInfo"/> class.
        /// </summary>
        /// <param name="identity">The identity of the array start in the PLC.</param>
        /// <param name="name">The source name of this array.</param>
        /// <param name="length">The length of the array (number of elements the array contains).</param>
        public PlcDoubleArrayInfo(PlcIdentity identity, PlcName name, int length)
            : this(PlcDoubleArrayType.Of(identity, length), name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcDoubleArrayInfo"/> class.
        /// </summary>
        /// <param name="type">The identity and length of an array</param>
        /// <param name="name">The source name of this array.</param>
        public PlcDoubleArrayInfo(PlcDoubleArrayType type, PlcName name)
            : base(type, name)
        {
        }

        /// <summary>
        /// Makes an absolute member info from the case this is a relative member info.
        /// </summary>
        /// <param name="identity">The identity to use to transform this member to a relative member info.</param>
        /// <returns>A new member info where the start is an absolute location.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the identity is a null reference.</exception>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            // A null identity is rejected even when the type is already absolute, so callers get
            // the same argument check on both paths.
            ArgumentGuard.ValidateNotNull(identity, "identity", false);

            if (Type.IsAbsolute)
            {
                // An absolute member needs no transformation, so the same instance comes back;
                // callers cannot assume they always get a new object.
                return this;
            }

            // The cast relies on MakeAbsoluteType of a double array type yielding a double array
            // type. The name is carried over so only the location changes.
            return new PlcDoubleArrayInfo((PlcDoubleArrayType)Type.MakeAbsoluteType(identity), Name);
        }

        /// <summary>
        /// Relocates member to a new location.
        /// </summary>
        /// <param name="type">The new type for the relocated member info.</param>
        /// <returns>A relocated member info.</returns>
        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The caller must pass a PlcDoubleArrayType; any other PlcType makes this cast throw
            // an InvalidCastException.
            return new PlcDoubleArrayInfo((PlcDoubleArrayType)type, Name);
        }
    }
}
