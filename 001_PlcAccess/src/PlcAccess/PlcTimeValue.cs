/*
 * The time-valued counterpart of the Int16 tag: it holds a TimeSpan and defaults to TimeSpan.Zero
 * and PlcTimeType.Relative. The value is checked against PlcTimeType.MinValue and MaxValue. Every
 * constructor ends in the last one, so the range check covers all of them, including the copies
 * that RelocateOperand and CreateVariable make.
 */
namespace PlcAccess
{
	using WelveTia.Advanced;
	using System;
	/// <summary>
	/// Tag holding a time value.
	/// </summary>
	internal sealed class PlcTimeValue : PlcTag<System.TimeSpan>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="SourceAddress">The source address.</param>
		public PlcTimeValue(PlcIdentifier SourceAddress)
			: this(SourceAddress, System.TimeSpan.Zero)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="SourceAddress">The source address.</param>
		/// <param name="InitialValue">The initial value.</param>
		public PlcTimeValue(PlcIdentifier SourceAddress, System.TimeSpan InitialValue)
			: this(PlcTimeType.Relative, SourceAddress, InitialValue) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <param name="SourceAddress">The address.</param>
		public PlcTimeValue(PlcTarget PlcArea, PlcIdentifier SourceAddress)
			: this(PlcTimeType.Of(PlcArea), SourceAddress, System.TimeSpan.Zero) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <param name="SourceAddress">The address.</param>
		/// <param name="InitialValue">The initial value.</param>
		public PlcTimeValue(PlcTarget PlcArea, PlcIdentifier SourceAddress, System.TimeSpan InitialValue)
			: this(PlcTimeType.Of(PlcArea), SourceAddress, InitialValue) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="PlcType">Type of the PLC.</param>
		/// <param name="SourceAddress">The address.</param>
		public PlcTimeValue(PlcTimeType PlcType, PlcIdentifier SourceAddress)
			: this(PlcType, SourceAddress, System.TimeSpan.Zero) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcTimeValue" /> class.
		/// </summary>
		/// <param name="PlcType">Type of the PLC.</param>
		/// <param name="SourceAddress">The address.</param>
		/// <param name="InitialValue">The initial value.</param>
		public PlcTimeValue(PlcTimeType PlcType, PlcIdentifier SourceAddress, System.TimeSpan InitialValue)
			: base(PlcType, SourceAddress, InitialValue)
		{
			// Runs after the base constructor has stored the value. A value outside
			// PlcTimeType.MinValue to MaxValue throws ArgumentOutOfRangeException; the bounds
			// themselves are accepted.
			if (InitialValue < PlcTimeType.MinValue || InitialValue > PlcTimeType.MaxValue)
				throw new ArgumentOutOfRangeException(StringResources.GetString(-1445220560));
		}
		/// <summary>
		/// Inits the current instance with the given PLC area.
		/// </summary>
		/// <param name="PlcArea">The PLC area.</param>
		/// <returns>Returns a new instance of the type with corrected <paramref name="PlcArea" />.</returns>
		public override IPlcMember RelocateOperand(PlcTarget PlcArea)
		{
			// Follows the same flow as the Int16 tag: PlcArea is checked first, and an absolute
			// tag is returned unchanged.
			Guard2.EnsureNotNull(PlcArea, StringResources.GetString(-1445216937), false);
			if (DataType().IsAbsolute)
				return this;
			// The relocated copy passes through the checking constructor again, keeps the value
			// and the Scope() address, and has its name copied afterwards.
			PlcTimeValue result = new PlcTimeValue((PlcTimeType)DataType().MakeAbsoluteType(PlcArea), Scope(), GetValue());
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
			// PlcType must cast to PlcTimeType. The copy is range-checked by the constructor and
			// then given the original name.
			PlcTimeValue result = new PlcTimeValue((PlcTimeType)PlcType, Scope(), GetValue());
			result.SetName(Name());
			return result;
		}
	}
}
