using System;
using System.Collections;
using System.Collections.Generic;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents a string variable of a <see cref="PlcDevice"/> object.
	/// </summary>
	public class PlcString : PlcValue<string>, IEnumerable, IEnumerable<Char> {

		/// <summary>
		/// The maximum length, in bytes, for Siemens PLC strings.
		/// </summary>
		/// <remarks>Modules CP 243-1 and CP 343-1 Advanced have this limit.</remarks>
		public const int MaxLength = 254;

		/// <summary>
		/// The minimum length, in bytes, for Siemens PLC strings.
		/// </summary>
		public const int MinLength = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString"/> class with an empty value.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		public PlcString(PlcStringType type) : this(type, string.Empty) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class with an empty value.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is less than zero or greater than 254.</exception>
		public PlcString(PlcIdentity identity, int length) : this(identity, string.Empty, length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcString(PlcIdentity identity, string value) : this(identity, value, (value ?? string.Empty).Length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public PlcString(PlcStringType type, string value) : base(type, value) {
			// A value longer than the type's capacity is cut to that many characters, e.g.
			// "ABCDEF" with length 4 becomes "ABCD". Null is passed to the base as is.
			if (value != null && value.Length > this.Type.Length) {
				this.Value = value.Substring(0, this.Type.Length);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcString(PlcIdentity identity, string value, int length) : this(PlcStringType.Of(identity, 
			PlcString.ClampLength(value, length)), value) {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString"/> class with a name and empty value.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		/// <param name="name">The name for this instance.</param>
		public PlcString(PlcStringType type, PlcName name) : this(type, name, string.Empty) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class with a name and empty value.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is less than zero or greater than 254.</exception>
		public PlcString(PlcIdentity identity, PlcName name, int length) : this(identity, name, string.Empty, length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcString(PlcIdentity identity, PlcName name, string value) : this(identity, name, value, (value 
			?? string.Empty).Length) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="type">The type of the string instance.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public PlcString(PlcStringType type, PlcName name, string value) : base(type, name, value) {
			// Same truncation as the constructor without a name.
			if (value != null && value.Length > this.Type.Length) {
				this.Value = value.Substring(0, this.Type.Length);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcString" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The initial value of this object.</param>
		/// <param name="length">The maximum length this string can hold.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is not between
		/// 0 and 254.</exception>
		public PlcString(PlcIdentity identity, PlcName name, string value, int length) : this(PlcStringType.Of(identity, 
			PlcString.ClampLength(value, length)), name, value ?? string.Empty) {
		}

		/// <summary>
		/// Gets maximum length this string can hold.
		/// </summary>
		public int Length {
			// This is the capacity from the type, not the length of the current value.
			get {
				return this.Type.Length;
			}
		}

		/// <summary>
		/// Gets or sets value of the current <see cref="PlcString" /> instance.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value" /> is <c>null</c>.</exception>
		public override string Value {
			get {
				return base.Value;
			}set {
				// Null is rejected, but an empty string is allowed.
				ArgumentGuard.ValidateNotNull(value, "value", false);

				// Longer input is cut silently rather than rejected.
				if (value.Length > this.Type.Length) {
					value = value.Substring(0, this.Type.Length);
				}

				base.Value = value;
			}
		}
		
		/// <summary>
		/// Gets an item at a specific position in the current <see cref="PlcString" /> instance.
		/// </summary>
		/// <param name="index">The zero-based index of the item to be returned.</param>
		/// <returns>The item at the specified <paramref name="index" />.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> is less than 0 or is greater than 
		/// <see cref="PlcString" />.Length.</exception>
		public char this[int index] {
			get {
				ArgumentGuard.ValidateInRange<int>(index, "index", 0, this.Type.Length);
				if (index >= this.Value.Length) {
					throw new ArgumentOutOfRangeException("index");
				}
				return this.Value[index];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.Value.GetEnumerator();
		}

		/// <summary>
		/// Provides an enumerator that iterates through the current <see cref="PlcString" /> object.
		/// </summary>
		/// <returns>An enumerator that iterates through the current <see cref="PlcString" /> object.</returns>
		public IEnumerator<char> GetEnumerator() {
			return ((IEnumerable<char>) this.Value).GetEnumerator();
		}

		/// <summary>
		/// Returns a <see cref="string" /> that represents the current <see cref="PlcString" /> object.
		/// </summary>
		/// <returns>A <see cref="string" /> that represents the current <see cref="PlcString" /> object.</returns>
		public override string ToString() {
			string value = this.Value;

			// Null shows as (nil); any other value is shown in quotes.
			if (value == null) {
				value = "(nil)";
			}else {
				value = "\"" + value + "\"";
			}

			// When the type carries the same name as the instance, only the identity is printed,
			// so the name does not appear twice.
			if (this.Type.Name == this.Name) {
				return string.Format("{0} {1}: {2}", this.Type.Identity, this.Name, value);
			}else {
				return string.Format("{0} {1}: {2}", this.Type.ToString(), this.Name, value);
			}
		}

		/// <summary>
		/// Resolves the capacity for a new string type. A length outside 0..254 throws. A length of
		/// 0 means the capacity is derived: null gives 254, "ABC" gives 3, and "" gives 254 through
		/// the check below. A nonzero length is kept even when the value is longer, e.g. ("ABCDEF",
		/// 4) gives 4, and the value is cut later by the constructor.
		/// </summary>
		internal static int ClampLength(string value, int length) {
			ArgumentGuard.ValidateInRange<int>(length, "length", PlcString.MinLength, PlcString.MaxLength);

			if (length == 0) {
				if (value == null) {
					length = PlcString.MaxLength;
				}else if (value.Length > 0) {
					length = value.Length;
				}
			}

			if (length == 0 || length > PlcString.MaxLength) {
				length = PlcString.MaxLength;
			}

			return length;
		}

		/// <summary>
		/// Returns the current value of the Siemens PLC.
		/// </summary>
		/// <param name="connection">The connection to be used in the operation.</param>
		/// <returns>The current value of the Siemens PLC.</returns>
		protected override string GetValueCore(PlcDeviceConnection connection) {
			// The read result goes through the overridden setter, so anything longer than the
			// capacity is cut before it is stored.
			this.Value = connection.ReadString(this.Type as PlcStringType);
			return this.Value;
		}

		/// <summary>
		/// Relocates the current <see cref="IPlcEntity"/> to a new
		/// <see cref="PlcAddress"/> location within its <see cref="PlcDevice"/>.
		/// </summary>
		/// <param name="address">The <see cref="PlcAddress"/> to which the current 
		/// <see cref="IPlcEntity"/> object will be relocated.</param>
		/// <returns>The new <see cref="IPlcEntity"/> object created in the new
		/// location.</returns>
		protected override IPlcValue RelocateCore(PlcAddress address) {
			// The relocated copy keeps the name, current value and capacity. Only the identity
			// comes from the new address.
			return new PlcString(address, this.Name, this.Value, this.Type.Length);
		}

		/// <summary>
		/// Sets the current value of the Siemens PLC.
		/// </summary>
		/// <param name="connection">The connection to be used in the operation.</param>
		/// <param name="value">The value to write</param>
		protected override void SetValueCore(PlcDeviceConnection connection, string value) {
			// Value is updated only after WriteString returns, so a failed write leaves the local
			// value as it was.
			connection.WriteString(this.Type as PlcStringType, value);
			this.Value = value;
		}
	}
}
