/*
 * A tag that holds one Int16 value bound to a controller address. All constructors funnel into the
 * last one and pass type, address and value to PlcTag<Int16>; the value defaults to 0 and the type
 * to PlcInt16Type.Relative unless an area or type is given. RelocateOperand turns a relative tag
 * into an absolute one for a given area, and CreateVariable copies the tag under another type.
 * Both build a fresh instance that keeps the value, the Scope() address and the name.
 */
namespace PlcAccess
{
	using WelveTia.Advanced;
	using System;
	/// <summary>
	/// Tag holding a 16-bit integer value.
	/// </summary>
	internal sealed class PlcInt16Value : PlcTag<Int16>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcInt16Value" /> class.
		/// </summary>
		/// <param name="SourceAddress">The source address.</param>
		public PlcInt16Value(PlcIdentifier SourceAddress)
			: this(SourceAddress, (Int16)0)
		{
		}
		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		/// <param name="SourceAddress">Quelladresse</param>
		/// <param name="InitialValue">Anfangswert</param>
		public PlcInt16Value(PlcIdentifier SourceAddress, Int16 InitialValue)
			: this(PlcInt16Type.Relative, SourceAddress, InitialValue) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcInt16Value" /> class.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <param name="SourceAddress">The address.</param>
		public PlcInt16Value(PlcTarget PlcArea, PlcIdentifier SourceAddress)
			: this(PlcInt16Type.Of(PlcArea), SourceAddress) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcInt16Value" /> class.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <param name="SourceAddress">The address.</param>
		/// <param name="InitialValue">The initial value.</param>
		public PlcInt16Value(PlcTarget PlcArea, PlcIdentifier SourceAddress, Int16 InitialValue)
			: this(PlcInt16Type.Of(PlcArea), SourceAddress, InitialValue) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcInt16Value" /> class.
		/// </summary>
		/// <param name="PlcType">Type of the PLC.</param>
		/// <param name="SourceAddress">The address.</param>
		public PlcInt16Value(PlcInt16Type PlcType, PlcIdentifier SourceAddress)
			: this(PlcType, SourceAddress, (Int16)0) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcInt16Value" /> class.
		/// </summary>
		/// <param name="PlcType">Type of the PLC.</param>
		/// <param name="SourceAddress">The address.</param>
		/// <param name="InitialValue">The initial value.</param>
		public PlcInt16Value(PlcInt16Type PlcType, PlcIdentifier SourceAddress, Int16 InitialValue)
			: base(PlcType, SourceAddress, InitialValue) {}
		/// <summary>
		/// Inits the current instance with the given PLC area.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <returns>Returns a new instance of the type with corrected <paramref name="PlcArea" />.</returns>
		public override IPlcMember RelocateOperand(PlcTarget PlcArea)
		{
			// PlcArea is checked before anything else, even though an absolute tag ignores it.
			Guard2.EnsureNotNull(PlcArea, StringResources.GetString(-1445216937), false);
			// An already absolute tag is returned as is, without being copied.
			if (DataType().IsAbsolute)
				return this;
			// The absolute type from MakeAbsoluteType must cast to PlcInt16Type, and Scope() fills
			// the address argument.
			PlcInt16Value result = new PlcInt16Value((PlcInt16Type)DataType().MakeAbsoluteType(PlcArea), Scope(), GetValue());
			// The constructor does not carry the name over, so it is copied explicitly.
			result.SetName(Name());
			return result;
		}
		/// <summary>
		/// Makes a new copy of the current instance based on the given type.
		/// </summary>
		/// <param name="PlcType">The target type.</param>
		/// <returns>Creates a new copy of the instance as the specified type.</returns>
		protected override PlcVariable3 CreateVariable(PlcType PlcType)
		{
			// PlcType must be a PlcInt16Type, otherwise the cast throws InvalidCastException; the
			// name is copied afterwards, as in RelocateOperand.
			PlcInt16Value result = new PlcInt16Value((PlcInt16Type)PlcType, Scope(), GetValue());
			result.SetName(Name());
			return result;
		}
	}
}
