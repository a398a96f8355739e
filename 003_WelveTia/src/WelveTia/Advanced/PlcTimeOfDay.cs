using System;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents a <see cref="PlcTimeOfDayType"/> variable of a 
	/// <see cref="PlcDevice"/> object.
	/// </summary>
	/// <remarks>The resolution of this type is 1 millisecond.</remarks>
	public class PlcTimeOfDay : PlcValue<TimeSpan> {
		/// <summary>
		/// Represents the maximum value for this type.
		/// </summary>
		public static readonly TimeSpan MaxValue = PlcTimeOfDayType.MaxValue;

		/// <summary>
		/// Represents the minimum value for this type.
		/// </summary>
		public static readonly TimeSpan MinValue = PlcTimeOfDayType.MinValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcTimeOfDay(PlcIdentity identity) : this(identity, PlcTimeOfDay.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>

		public PlcTimeOfDay(PlcTimeOfDayType type) : this(type, PlcTimeOfDay.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTimeOfDay(PlcIdentity identity, TimeSpan value) : this(PlcTimeOfDayType.Of(identity), value) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTimeOfDay(PlcTimeOfDayType type, TimeSpan value) : base(type, value) {
			// The valid range is 00:00:00.000 to 23:59:59.999, i.e. 0 to 86,399,999 ms. A span of
			// exactly one day is rejected rather than wrapped to midnight, and negative spans are
			// rejected too.
			if (value < PlcTimeOfDay.MinValue || value > PlcTimeOfDay.MaxValue) {
				throw new ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		public PlcTimeOfDay(PlcIdentity identity, PlcName name) : this(identity, name, PlcTimeOfDay.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="name">The name for this instance.</param>
		public PlcTimeOfDay(PlcTimeOfDayType type, PlcName name) : this(type, name, PlcTimeOfDay.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="identity">The identity section to be used when calculating the type value.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="identity"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTimeOfDay(PlcIdentity identity, PlcName name, TimeSpan value) : this(PlcTimeOfDayType.Of(identity), name, value) {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeOfDay" /> class.
		/// </summary>
		/// <param name="type">The type of the <see cref="TimeSpan"/> instance.</param>
		/// <param name="name">The name for this instance.</param>
		/// <param name="value">The value of this instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not a valid value for the type.</exception>
		public PlcTimeOfDay(PlcTimeOfDayType type, PlcName name, TimeSpan value) : base(type, name, value) {
			if (value < PlcTimeOfDay.MinValue || value > PlcTimeOfDay.MaxValue) {
				// Same range check as the constructor without a name.
				throw new ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// Gets or sets value of the current <see cref="PlcTimeOfDay" /> instance.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value" /> 
		/// is not a valid value for the type.</exception>
		public override TimeSpan Value {
			get {
				return base.Value;
			}set {
				ArgumentGuard.ValidateNotNull(value, "value", false);

				// Only the range is checked. Ticks below a millisecond pass unchanged, e.g.
				// 12:00:00.0005 is stored as is.
				if (value < PlcTimeOfDay.MinValue || value > PlcTimeOfDay.MaxValue) {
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
				res = (v >= PlcTimeOfDay.MinValue && v <= PlcTimeOfDay.MaxValue);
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
			// The read value goes through the setter, so a result outside 0..23:59:59.999 throws
			// ArgumentOutOfRangeException instead of being stored.
			this.Value = connection.ReadTimeOfDay(this.Type as PlcTimeOfDayType);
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
			return new PlcTimeOfDay(address, this.Name, this.Value);
		}

		/// <summary>
		/// Sets the current value of the Siemens PLC.
		/// </summary>
		/// <param name="connection">The connection to be used in the operation.</param>
		/// <param name="value">The value to write</param>
		/// <exception cref="PlcException">An error occurred when interacting with the Siemens PLC.</exception>
		protected override void SetValueCore(PlcDeviceConnection connection, TimeSpan value) {
			// Value is updated only after WriteTimeOfDay returns, so a failed write leaves the
			// local value unchanged.
			connection.WriteTimeOfDay(this.Type as PlcTimeOfDayType, value);
			this.Value = value;
		}
	}
}
