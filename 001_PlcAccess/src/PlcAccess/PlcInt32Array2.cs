/*
 * Represents a 32-bit integer array held in PLC memory whose type may be relative or absolute.
 * Both length-based constructors build a PlcInt32ArrayType, one with a fixed length and one tied
 * to a container, and delegate to the type-and-scope constructor. RelocateOperand and
 * CreateVariable produce fresh instances that keep this object's scope and name while swapping in
 * a different type.
 */
using WelveTia.Advanced;

namespace PlcAccess;

/// <summary>Represents an array of 32-bit integers in the data space of a PLC device.</summary>
internal sealed class PlcInt32Array2 : PlcArray2<int>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PlcInt32Array2"/> class.
	/// Parameter <paramref name="length" /> specifies the length of the integer array and expresses a compile-time value.
	/// </summary>
	/// <param name="scope">Represents the identifier of the new object.</param>
	/// <param name="length">Specifies the compile-time number of elements in the integer array.</param>
	public PlcInt32Array2(PlcIdentifier scope, int length)
		: this(PlcInt32ArrayType.Of(length), scope) {
		// Nothing to do
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PlcInt32Array2"/> class.
	/// Parameter <paramref name="length" /> specifies the length of the integer array and expresses a run-time value.
	/// </summary>
	/// <param name="container">Represents the target within which the new object is located.</param>
	/// <param name="scope">Represents the identifier of the new object.</param>
	/// <param name="length">Specifies the run-time number of elements in the integer array.</param>
	public PlcInt32Array2(PlcTarget container, PlcIdentifier scope, int length)
		: this(PlcInt32ArrayType.Of(container, length), scope) {
		// Nothing to do
	}

	/// <summary>Initializes a new instance of the <see cref="PlcInt32Array2" /> class.</summary>
	/// <param name="type">The PLC object type information for the PLC array data type of the new object.</param>
	/// <param name="scope">Represents the identifier of the new object.</param>
	public PlcInt32Array2(PlcInt32ArrayType type, PlcIdentifier scope)
		: base(type, scope) {
		// Nothing to do
	}

	/// <summary>
	/// Returns a PLC array that has been relocated to the specified target.
	/// </summary>
	/// <param name="container">Represents the target within which the new object is located.</param>
	/// <returns>The current object if its type is absolute; otherwise, a new PLC array relocated to the specified target.</returns>
	public override IPlcMember RelocateOperand(PlcTarget container)
	{
		// A null container is rejected before the type is inspected, even when the type is already
		// absolute and the container would go unused.
		Guard2.EnsureNotNull(container, StringResources.GetString(-1445216937), false);
		// An absolute type needs no relocation, so the same instance is returned rather than a
		// copy.
		if (DataType().IsAbsolute)
			return this;
		// MakeAbsoluteType resolves the relative type against the container; the result is cast
		// back, so it must be a PlcInt32ArrayType.
		var large = new PlcInt32Array2((PlcInt32ArrayType)DataType().MakeAbsoluteType(container), Scope());
		// The copy receives this object's name so the relocated array keeps the same member name.
		large.SetName(Name());
		return large;
	}

	/// <summary>
	/// Constructs the new PLC array in a manner specific to the type of this object.
	/// </summary>
	/// <param name="type">The PLC object type information for the PLC array data type of the new object.</param>
	/// <returns>The PLC array that was constructed.</returns>
	protected override PlcVariable3 CreateVariable(PlcType type)
	{
		// The cast fails with an InvalidCastException unless the caller's type is a
		// PlcInt32ArrayType.
		var large = new PlcInt32Array2((PlcInt32ArrayType)type, Scope());
		large.SetName(Name());
		return large;
	}
}
