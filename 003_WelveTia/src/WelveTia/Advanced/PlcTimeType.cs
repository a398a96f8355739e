using System;
using System.Diagnostics;

namespace WelveTia.Advanced 
{
	/// <summary>
	/// Represents an PLC <c>TimeSpan</c> type.
	/// </summary>
	public class PlcTimeType : PlcValueType {
		/// <summary>
		/// Holds the cached <see cref="PlcTimeType"/> instance that represents <c>TIME</c> 
		/// types without an identity section.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static PlcTimeType relative;

		/// <summary>
		/// Represents the maximum value for this type.
		/// </summary>
		public static readonly TimeSpan MaxValue = new TimeSpan(24, 20, 31, 23, 647);

		/// <summary>
		/// Represents the minimum value for this type.
		/// </summary>
		public static readonly TimeSpan MinValue = new TimeSpan(0, 0, 0, 0, 0);
		
		/// <summary>
		/// Guards the one-time creation of the cached Relative instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static object lockObj = new object();
		
		internal PlcTimeType(PlcTypeDescriptor token) : base(token) {
		}

		/// <summary>
		/// Gets the <see cref="PlcTimeType" /> instance without an identity section.
		/// </summary>
		public static PlcTimeType Relative {
			get {
				// The lock makes concurrent first calls build the instance only once. The field is
				// never reset, so the read after the lock returns the same object every time.
				lock (lockObj) {
					if (relative == null) {
						relative = (PlcTimeType) PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan));
					}
				}

				return relative;
			}
		}

		/// <summary>
		/// Gets the default value for this type.
		/// </summary>
		public override object DefaultValue 
			=> PlcTimeType.MinValue;

		/// <summary>
		/// Calculates a <see cref="PlcTimeType"/> object using the specified identity.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <returns>The calculated <see cref="PlcTimeType"/> object.</returns>
		public static PlcTimeType Of(PlcIdentity identity) 
			=> (PlcTimeType) PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan), identity);

		/// <summary>
		/// Calculates a <see cref="PlcTimeType"/> object using the specified identity.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <param name="name">The type name to be used when calculating the type.</param>
		/// <returns>The calculated <see cref="PlcTimeType"/> object.</returns>
		public static PlcTimeType Of(PlcIdentity identity, PlcName name) 
			=> (PlcTimeType) PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan), identity, name);
		
		/// <summary>
		/// Creates a new instance of the <see cref="PlcEntity{T}"/> class using the current
		/// <see cref="PlcType"/> object.
		/// </summary>
		public override IPlcEntity CreateEntity() {
			// The entity starts at MinValue, a zero span.
			return new PlcTime(this);
		}
	}
}
