/*
 * TagReference, moved out of RandomExtensions.cs.
 */


internal sealed class TagReference : TypeBinding {
	public TagReference(TrimmedName name, ObjectArray type) : base(type, name) {
	}

	public TagReference(TrimmedName name, ArrayLayout layout, System.Collections.Generic.IEnumerable<IPlcNode> nodes) : this(name, ObjectArray.Create17(layout, nodes)) {
	}

	public TagReference(TrimmedName name, ArrayLayout layout, params IPlcNode[] nodes) : this(name, layout, (System.Collections.Generic.IEnumerable<IPlcNode>)nodes) {
	}

	public override IPlcNode WithLocation(PlcValue2 location) {
		ArgumentGuard.ValidateNotNull((object)location, StringTable.aqh(1156722583), false);
		// A directly addressable type needs no rebinding, so the same instance comes back
		// unchanged.
		if (GetDataType().IsDirectlyAddressable()) {
			return this;
		}
		// Builds a new reference instead of changing this one, and copies the label so the display
		// text survives the move.
		TagReference reference = new TagReference(GetLocation(), (ObjectArray)(object)GetDataType().WithSource(location));
		reference.SetLabel(GetDisplayText());
		return reference;
	}

	/// <summary>
	/// Rebinds to another type while keeping the location and label, in the same way as
	/// WithLocation.
	/// </summary>
	protected override TypeBinding WithDataType(PlcTag type) {
		TagReference reference = new TagReference(GetLocation(), (ObjectArray)(object)type);
		reference.SetLabel(GetDisplayText());
		return reference;
	}
}
