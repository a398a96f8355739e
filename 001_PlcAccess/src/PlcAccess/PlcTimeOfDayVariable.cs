/*
 * Models a time-of-day variable. Every constructor funnels into the one that takes a
 * PlcTimeOfDayType, a name and a value, and that constructor rejects values outside
 * PlcTimeOfDayType.MinValue to MaxValue. Overloads without a type use PlcTimeOfDayType.Relative,
 * overloads with an address derive the type through PlcTimeOfDayType.Of, and overloads without a
 * value start at MinValue. RelocateOperand and CreateVariable both return copies with the same
 * scope, value and name on a different type.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
    /// <summary>
    ///   Represents a daytime value in one of the PLC's data formats.
    /// </summary>
    ///
    internal sealed class PlcTimeOfDayVariable : PlcTag<TimeSpan>
    {
        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="name">The application-specified name for the data.</param>
        ///
        public PlcTimeOfDayVariable(PlcIdentifier name)
            : this(name, PlcTimeOfDayType.MinValue)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="name">The application-specified name for the data.</param>
        /// <param name="value">The value of this element.</param>
        ///
        public PlcTimeOfDayVariable(PlcIdentifier name, TimeSpan value)
            : this(PlcTimeOfDayType.Relative, name, value)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="addresser">The unique address to access the element on a device.</param>
        /// <param name="name">The application-specified name for the data.</param>
        ///
        public PlcTimeOfDayVariable(PlcTarget addresser, PlcIdentifier name)
            : this(PlcTimeOfDayType.Of(addresser), name, PlcTimeOfDayType.MinValue)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="addresser">The unique address to access the element on a device.</param>
        /// <param name="name">The application-specified name for the data.</param>
        /// <param name="value">The value of this element.</param>
        ///
        public PlcTimeOfDayVariable(PlcTarget addresser, PlcIdentifier name, TimeSpan value)
            : this(PlcTimeOfDayType.Of(addresser), name, value)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="type">The PLC's data type for the data.</param>
        /// <param name="name">The application-specified name for the data.</param>
        ///
        public PlcTimeOfDayVariable(PlcTimeOfDayType type, PlcIdentifier name)
            : this(type, name, PlcTimeOfDayType.MinValue)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="type">The PLC's data type for the data.</param>
        /// <param name="name">The application-specified name for the data.</param>
        /// <param name="value">The value of this element.</param>
        ///
        public PlcTimeOfDayVariable(PlcTimeOfDayType type, PlcIdentifier name, TimeSpan value)
            : base(type, name, value)
        {
            // Both bounds are inclusive: a value equal to MinValue or MaxValue is accepted, and
            // anything beyond either throws. The check runs after the base constructor has
            // received the value, so the exception is the only way an out-of-range instance is
            // rejected.
            if ((value < PlcTimeOfDayType.MinValue) || (value > PlcTimeOfDayType.MaxValue))
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445220508));
        }

        /// <summary>
        ///   Returns an equivalent item attached to the specified address.
        /// </summary>
        ///
        /// <param name="addresser">The address to return this instance at.</param>
        ///
        /// <returns>An equivalent item attached to the specified address.</returns>
        ///
        /// <exception cref="T:ArgumentNullException"><paramref name="addresser"/> is a null reference.</exception>
        ///
        public override IPlcMember RelocateOperand(PlcTarget addresser)
        {
            // A null address throws before the type is examined, even when no relocation would be
            // needed.
            Guard2.EnsureNotNull(addresser, StringResources.GetString(-1445216937), false);

            // An already absolute type returns this same instance, not a copy.
            if (this.DataType().IsAbsolute)
                return this;

            // Builds the copy through the checked constructor, so the current value is
            // range-checked again. The cast throws InvalidCastException if MakeAbsoluteType
            // returns a type other than PlcTimeOfDayType.
            var result = new PlcTimeOfDayVariable((PlcTimeOfDayType)this.DataType().MakeAbsoluteType(addresser), this.Scope(), this.GetValue());
            // The constructor receives Scope() as its identifier, so the name has to be copied
            // separately.
            result.SetName(this.Name());
            return result;
        }

        /// <summary>
        ///   Returns an item with the same name and value as this item
        ///   whose type is the specified type.
        /// </summary>
        ///
        /// <param name="type">The type to use.</param>
        ///
        /// <returns>An equivalent item of the specified type.</returns>
        ///
        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            // Follows the same copy steps as RelocateOperand for any supplied type. The type must
            // be a PlcTimeOfDayType for the cast to succeed.
            var result = new PlcTimeOfDayVariable((PlcTimeOfDayType)type, this.Scope(), this.GetValue());
            result.SetName(this.Name());
            return result;
        }
    }
}
