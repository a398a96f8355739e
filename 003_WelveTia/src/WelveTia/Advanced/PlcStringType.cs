using System;

namespace WelveTia.Advanced 
{
	/// <summary>
	/// Represents an PLC <c>String</c> type.
	/// </summary>
	public class PlcStringType : PlcValueType {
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
		/// Only code inside this assembly can construct instances. The Of methods obtain them
		/// through PlcType.Of.
		/// </summary>
		internal PlcStringType(PlcTypeDescriptor token) : base(token) {
		}

		/// <summary>
		/// Gets the default value for this type.
		/// </summary>
		public override object DefaultValue 
			=> string.Empty;

		/// <summary>
		/// Calculates a <see cref="PlcStringType"/> object using the specified size.
		/// </summary>
		/// <param name="length">The maximum length for the string.</param>
		/// <returns>The calculated <see cref="PlcStringType"/> object.</returns>
		public static PlcStringType Of(int length) 
			=> (PlcStringType) PlcType.Of(PlcTypeCode.String, typeof(string), length);

		/// <summary>
		/// Calculates a <see cref="PlcStringType"/> object using the specified identity and size.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <param name="length">The maximum length for the string.</param>
		/// <returns>The calculated <see cref="PlcStringType"/> object.</returns>
		public static PlcStringType Of(PlcIdentity identity, int length) 
			=> (PlcStringType) PlcType.Of(PlcTypeCode.String, typeof(string), identity, length);

		/// <summary>
		/// Calculates a <see cref="PlcStringType"/> object using the specified identity and size.
		/// </summary>
		/// <param name="identity">The indentity section to be used when calculating the type.</param>
		/// <param name="name">The type name to be used when calculating the type.</param>
		/// <param name="length">The maximum length for the string.</param>
		/// <returns>The calculated <see cref="PlcStringType"/> object.</returns>
		public static PlcStringType Of(PlcIdentity identity, PlcName name, int length) 
			=> (PlcStringType) PlcType.Of(PlcTypeCode.String, typeof(string), identity, name, length);

		/// <summary>
		/// Creates a new instance of the <see cref="PlcEntity{T}"/> class using the current
		/// <see cref="PlcType"/> object.
		/// </summary>
		public override IPlcEntity CreateEntity() {
			// The entity starts with an empty string and takes its capacity from this type.
			return new PlcString(this);
		}
	}
}
