using System;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents a <see cref="PlcTimeType"/> variable of a 
	/// <see cref="PlcDevice"/> object.
	/// </summary>
	/// <remarks>The resolution of this type is 1 millisecond.</remarks>
	public class PlcTime : PlcValue<TimeSpan> {
		/// <summary>
		/// Represents the maximum value for this type.
		/// </summary>
		public static readonly TimeSpan MaxValue = PlcTimeType.MaxValue;

		/// <summary>
		/// Represents the minimum value for this type.
		/// </summary>
		public static readonly TimeSpan MinValue = PlcTimeType.MinValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcTime(PlcIdentity identity) : this(identity, PlcTime.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>

		public PlcTime(PlcTimeType type) : this(type, PlcTime.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTime(PlcIdentity identity,  TimeSpan value) : this(PlcTimeType.Of(identity), value) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTime(PlcTimeType type,  TimeSpan value) : base(type, value) {
			// The valid range is 0 to 24 days 20:31:23.647, which is 2,147,483,647 ms, the largest
			// Int32. Negative spans are rejected. The check runs after the base constructor has
			// already taken the value.
			if (value < PlcTime.MinValue || value > PlcTime.MaxValue) {
				throw new ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcTime(PlcIdentity identity, PlcName name) : this(identity, name, PlcTime.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="name">The name for this instance.</param>
		public PlcTime(PlcTimeType type, PlcName name) : this(type, name, PlcTime.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTime(PlcIdentity identity, PlcName name,  TimeSpan value) : this(PlcTimeType.Of(identity), name, value) {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTime" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTime(PlcTimeType type, PlcName name, TimeSpan value) : base(type, name, value) {
			if (value < PlcTime.MinValue || value > PlcTime.MaxValue) {
				// Same range check as the constructor without a name.
				throw new ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// Gets or sets value of the current <see cref="PlcTime" /> instance.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> 
		/// is not a valid value for the type.</exception>
		public override TimeSpan Value {
			get {
				return base.Value;
			}set {
				ArgumentGuard.ValidateNotNull(value, "value", false);

				// Only the range is checked. Ticks below a millisecond pass unchanged, e.g. 1.5 ms
				// is stored as is.
				if (value < PlcTime.MinValue || value > PlcTime.MaxValue) {
					throw new ArgumentOutOfRangeException("value");
				}

				base.Value = value;
			}
		}
		
		/// <summary>
		/// Determines whether a value is valid to be used with the current
		/// <see cref="IPlcValue"/> object.
		/// </summary>
		/// <param name="value">The value to validate.</param>
		/// <returns><c>true</c> if the value is a valid value for the object;
		/// otherwise, <c>false</c>.</returns>
		public override bool IsValidValue(object value) {
			// The cast runs only after the base check passes. The range check then applies the
			// same limits as the setter.
			bool res = base.IsValidValue(value);

			if (res) {
				TimeSpan v = (TimeSpan) value;
				res = (v >= PlcTime.MinValue && v <= PlcTime.MaxValue);
			}

			return res;
		}

		/// <summary>
		/// Returns the current value of the Siemens PLC.
		/// </summary>
		/// <param name="connection">The connection to be used in the operation.</param>
		/// <returns>The current value of the Siemens PLC.</returns>
		/// <exception cref="PlcException">An error occurred when interacting with the Siemens PLC.</exception>
		protected override TimeSpan GetValueCore(PlcDeviceConnection connection) {
			// The read value goes through the setter, so an out-of-range result throws
			// ArgumentOutOfRangeException instead of being stored.
			this.Value = connection.ReadTime(this.Type as PlcTimeType);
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
			// The copy keeps the name and value, and the type is recomputed from the new address.
			return new PlcTime(address, this.Name, this.Value);
		}

		/// <summary>
		/// Sets the current value of the Siemens PLC.
		/// </summary>
		/// <param name="connection">The connection to be used in the operation.</param>
		/// <param name="value">The value to write</param>
		/// <exception cref="PlcException">An error occurred when interacting with the Siemens PLC.</exception>
		protected override void SetValueCore(PlcDeviceConnection connection, TimeSpan value) {
			// Value is updated only after WriteTime returns, so a failed write leaves the local
			// value unchanged.
			connection.WriteTime(this.Type as PlcTimeType, value);
			this.Value = value;
		}
	}
}
