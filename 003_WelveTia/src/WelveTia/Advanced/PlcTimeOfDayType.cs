using System;
using System.Diagnostics;

namespace WelveTia.Advanced 
{
	/// <summary>
	/// Represents an PLC time of day <c>TimeSpan</c> type.
	/// </summary>
	public class PlcTimeOfDayType : PlcValueType {
		/// <summary>
		/// Holds the cached <see cref="PlcTimeOfDayType"/> instance that represents <c>TOD</c> 
		/// types without an identity section.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static PlcTimeOfDayType relative;

		/// <summary>
		/// Represents the maximum value for this type.
		/// </summary>
		public static readonly TimeSpan MaxValue = new TimeSpan(0, 23, 59, 59, 999);

		/// <summary>
		/// Represents the minimum value for this type.
		/// </summary>
		public static readonly TimeSpan MinValue = new TimeSpan(0, 0, 0, 0, 0);
		
		/// <summary>
		/// Guards the one-time creation of the cached Relative instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static object lockObj = new object();
		
		internal PlcTimeOfDayType(PlcTypeDescriptor token) : base(token) {
		}

		/// <summary>
		/// Gets the <see cref="PlcTimeOfDayType" /> instance without an identity section.
		/// </summary>
		public static PlcTimeOfDayType Relative {
			get {
				// The lock makes concurrent first calls build the instance only once. The field is
				// never reset, so the read after the lock returns the same object every time.
				lock (lockObj) {
					if (relative == null) {
						relative = (PlcTimeOfDayType) PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan));
					}
				}

				return relative;
			}
		}

		/// <summary>
		/// Gets the default value for this type.
		/// </summary>
		public override object DefaultValue 
			=> PlcTimeOfDayType.MinValue;

		/// <summary>
		/// Calculates a <see cref="PlcTimeOfDayType"/> object using the specified identity.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <returns>The calculated <see cref="PlcTimeOfDayType"/> object.</returns>
		public static PlcTimeOfDayType Of(PlcIdentity identity) 
			=> (PlcTimeOfDayType) PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan), identity);

		/// <summary>
		/// Calculates a <see cref="PlcTimeOfDayType"/> object using the specified identity.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <param name="name">The type name to be used when calculating the type.</param>
		/// <returns>The calculated <see cref="PlcTimeOfDayType"/> object.</returns>
		public static PlcTimeOfDayType Of(PlcIdentity identity, PlcName name) 
			=> (PlcTimeOfDayType) PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan), identity, name);

		/// <summary>
		/// Creates a new instance of the <see cref="PlcEntity{T}"/> class using the current
		/// <see cref="PlcType"/> object.
		/// </summary>
		public override IPlcEntity CreateEntity() {
			// The entity starts at MinValue, which is midnight.
			return new PlcTimeOfDay(this);
		}
	}
}
