using System.Diagnostics;

namespace SyleTix.Advanced.MatLab
{
    /// <summary>
    /// Represents a member with type restricted enumeration.
    /// </summary>
    internal class ConnectedValue : kk
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ConnectedValue" />.
        /// </summary>
        /// <param name="memberType">The type of the member.</param>
        public ConnectedValue(IPlcOperand memberType)
            : base(ResolveDataType(memberType))
        {
            // ResolveDataType has already rejected a null operand before the base constructor ran;
            // this repeated check guards the stored field.
            ArgumentGuard.aei(memberType, StringResolver.GetString(1496441096), false);
            this.operand = memberType;

            // Only operands that also carry a payload seed an initial value; any other operand
            // starts with whatever value the base provides.
            IPlcValueSource val = memberType as IPlcValueSource;
            if (val != null)
            {
                // This goes through the overridable WriteValue, so when an enum member is found it
                // is set as well as the base value.
                WriteValue(val.GetPayload());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of <see cref="IPlcOperand" />.
        /// </summary>
        /// <returns>Instance of <see cref="IPlcOperand" />.</returns>
        public IPlcOperand GetSource()
        {
            return this.operand;
        }

        /// <summary>
        /// The .NET value represented by this member. 
        /// Can't be <see langword="null" />.
        /// This property is <see langword="virtual" /> (<see langword="Overridable" /> 
        /// in Visual Basic) and therfore can be overridden by subclasses to validate
        /// the type of the new value or to perform other additional tasks.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">
        /// value is <see langword="null" />.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// Enum basic type not valid: must be one of Byte, SByte, Int16, UInt16, Int32, or UInt32
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        public override object ReadValue()
        {
            // When the member resolves to an enum member, that member's value takes precedence.
            if (this.TryGetEnumMember(out fm enumType, out MemberVariable memberNameResolver))
            {
                // If the enum member yields null, the stored base value is returned instead, so
                // the result is null only if the base value is null.
                return memberNameResolver.aer(enumType) ?? base.ReadValue();
            }

            return base.ReadValue();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the value of the symbol's enumeration member using the specified enum value.
        /// </summary>
        /// <param name="newValue">Can be the the name, a string representation of the value, or the value or an instance of the type.</param>
        /// <exception cref="T:System.ArgumentException">
        /// The specified enumeration member is not the valid for the PLC symbol.
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        public override void WriteValue(object newValue)
        {
            // The enum member is updated first, and its call may throw, in which case the base
            // value is left unchanged.
            if (this.TryGetEnumMember(out fm enumType, out MemberVariable memberNameResolver))
            {
                memberNameResolver.aer(enumType, newValue);
            }
            
            // The base value is always written, whether or not an enum member was found, so it
            // stays in step with the enum member.
            base.WriteValue(newValue);
        }

        // -------------------------------------------------------------------
        // PRIVATE METHODS
        // -------------------------------------------------------------------

        /// <summary>
        /// Gets the data type of the member.
        /// </summary>
        /// <returns>The data type of the member.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// The member type is <see langword="null" />.
        /// </exception>
        private static TagDescriptor ResolveDataType(IPlcOperand memberType)
        {
            ArgumentGuard.aei(memberType, StringResolver.GetString(1496441096), false);
            return memberType.GetDataType();
        }

        /// <summary>
        /// Gets the enumeration type of the parent and the enumeration member named 
        /// like this member.
        /// </summary>
        /// <param name="enumType">The enumuration type.</param>
        /// <param name="nameResolver">The enumeration member.</param>
        /// <returns><see langword="true" /> if both were found; 
        /// otherwise, <see langword="false" />.
        /// </returns>
        private bool TryGetEnumMember(out fm enumType, out MemberVariable nameResolver)
        {
            enumType = null;
            nameResolver = null;
            // The parent is checked as a member first; the owner path is tried only when the
            // parent is not a member.
            var parentMember = dil() as kk;
            if (parentMember == null)
            {
                var parentOwner = dil() as oe;
                if (parentOwner != null)
                {
                    enumType = parentOwner.cif();
                }
            }
            else
            {
                // The enum type is taken from the parent member's current value, so it follows
                // whatever that value currently holds.
                enumType = parentMember.ReadValue() as fm;
            }

            if (enumType != null)
            {
                var name = operand.GetName();
                var members = enumType.Members;
                // Contains is checked before the indexer so that a missing name leaves
                // nameResolver null instead of throwing.
                if (members.Contains(name))
                {
                    nameResolver = members[name];
                }
            }
            // Both outputs must be found for the result to be true; when it is false, nameResolver
            // is null, though enumType may already be set.
            return enumType != null && nameResolver != null;
        }

        #endregion

        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPlcOperand operand;

        #endregion
    }
}
