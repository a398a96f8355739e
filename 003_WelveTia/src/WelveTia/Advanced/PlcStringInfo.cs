using System;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents a string variable used in a Siemens PLC definition.
	/// </summary>
	public class PlcStringInfo : PlcValueInfo<string> {
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcStringInfo(PlcName name, int length) : this(name, string.Empty, length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
		public PlcStringInfo(PlcName name, string initialValue) : this(name, initialValue ?? string.Empty, 
			(initialValue ?? string.Empty).Length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcStringInfo(PlcName name, string initialValue, int length) 
			: this(PlcStringType.Of(PlcString.ClampLength(initialValue, length)), name, initialValue ?? string.Empty) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <param name="name">The name.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is not<c>null</c> and
		/// <paramref name="name" /> is <c>null</c>; -or- if both are <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcStringInfo(PlcIdentity identity, PlcName name, int length) : this(identity, name, string.Empty, length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <param name="name">The name.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is not<c>null</c> and
		/// <paramref name="name" /> is <c>null</c>; -or- if both are <c>null</c>.</exception>
		public PlcStringInfo(PlcIdentity identity, PlcName name, string initialValue) : this(identity, name, 
			initialValue, (initialValue ?? string.Empty).Length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <param name="name">The name.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is not<c>null</c> and
		/// <paramref name="name" /> is <c>null</c>; -or- if both are <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcStringInfo(PlcIdentity identity, PlcName name, string initialValue, int length) : this(PlcStringType.Of(identity, 
			PlcString.ClampLength(initialValue, length)), name, initialValue ?? string.Empty) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		/// <param name="name">The name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is not<c>null</c> and
		/// <paramref name="name" /> is <c>null</c>; -or- if both are <c>null</c>.</exception>
		public PlcStringInfo(PlcStringType type, PlcName name) : this(type, name, string.Empty) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcStringInfo" /> class.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		/// <param name="name">The name.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is not<c>null</c> and
		/// <paramref name="name" /> is <c>null</c>; -or- if both are <c>null</c>.</exception>
		public PlcStringInfo(PlcStringType type, PlcName name, string initialValue) 
			: base(type, name, initialValue ?? string.Empty) {			
		}
		
		/// <summary>
		/// Gets maximum length this string can hold.
		/// </summary>
		public int Length {
			// This is the capacity from the type, not the length of the initial value.
			get {
				return this.Type.Length;
			}
		}

		/// <summary>
		/// Makes the current <see cref="PlcMemberInfo"/> instance an absolute
		/// member within the identity specified, or returns the same instance
		/// if the object already has been made absolute in some fashion.
		/// </summary>
		/// <param name="identity">The identity part of the <see cref="PlcAddress"/>
		/// instance where the member will be located in.</param>
		/// <returns>A new <see cref="PlcMemberInfo"/> object that defines the
		/// memberformatted according to the identity provided; or the same
		/// instance if it is already absolutely formatted.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is
		/// <c>null</c>.</exception>
		public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity) {
			// The identity is checked even when the member is already absolute and the identity
			// goes unused.
			ArgumentGuard.ValidateNotNull(identity, "identity", false);

			// An absolute member is returned itself rather than copied.
			if (this.Type.IsAbsolute) {
				return this;
			}else {
				// The name and initial value carry over, while the type is made absolute under the
				// given identity.
				return new PlcStringInfo(this.Type.MakeAbsoluteType(identity) as PlcStringType, this.Name, 
					this.InitialValue) {
					InitialValue = this.InitialValue
				};
			}
		}

		/// <summary>
		/// Returns a <see cref="string" /> that represents the current <see cref="PlcStringInfo" /> object.
		/// </summary>
		/// <returns>A <see cref="string" /> that represents the current <see cref="PlcStringInfo" /> object.</returns>
		public override string ToString() {
			// A null initial value shows as (nil); anything else is shown in quotes.
			string value = this.InitialValue;

			if (value == null) {
				value = "(nil)";
			}else {
				value = "\"" + value + "\"";
			}

			// Same naming rule as PlcString.ToString: only the identity is printed when the type
			// name equals the member name.
			if (this.Type.Name == this.Name) {
				return string.Format("{0} {1}: {2}", this.Type.Identity, this.Name, value);
			}else {
				return string.Format("{0} {1}: {2}", this.Type.ToString(), this.Name, value);
			}
		}

		/// <summary>
		/// Relocates the current <see cref="PlcMemberInfo"/> to a new
		/// <see cref="PlcType"/> location within its <see cref="PlcDevice"/>.
		/// </summary>
		/// <param name="type">The <see cref="PlcType"/> to which the current 
		/// <see cref="PlcMemberInfo"/> object will be relocated.</param>
		/// <returns>The new <see cref="IPlcMemberInfo"/> object created in the new
		/// location.</returns>
		protected override PlcMemberInfo RelocateCore(PlcType type) {
			// The new member keeps its name and initial value, and its capacity is whatever the
			// given type holds. If the type is not a PlcStringType, the cast yields null and that
			// null reaches the base constructor.
			return new PlcStringInfo(type as PlcStringType, this.Name, this.InitialValue);
		}
	}
}
