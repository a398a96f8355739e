using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

/// <summary>
/// Represents this database as a node.
/// </summary>
internal sealed class PlcNode : PlcObjectNode, IBlockSource, IPlcStatusProvider, ISupportInitialize {

	/// <summary>
	/// The constructor.
	/// </summary>
	public PlcNode(PlcObject owner)
		: base(owner) {
	}

	/// <summary>
	/// Applies the specified read results.
	/// </summary>
	public void SetChildren(IEnumerable<PlcReader> nodes) {
		PlcResultApplier.ApplyReadResults(this, nodes);
	}

	/// <summary>
	/// Applies the specified values.
	/// </summary>
	public void SetSymbols(IEnumerable<PlcVariable2> updates) {
		PlcResultApplier.ApplyFeedbackStatuses(this, updates);
	}

	/// <summary>
	/// Gets the readers.
	/// </summary>
	public IEnumerable<PlcReader> GetChildren() {
		// Readers are derived from the node's Type alone, so they follow the declared structure
		// rather than the current value.
		return PlcReader.EnumerateTypeReaders(Type);
	}

	/// <summary>
	/// Gets the values.
	/// </summary>
	public IEnumerable<PlcVariable2> GetSymbols() {
		// Values are built from both Type and the current Value; both must be set before this is
		// called.
		return PlcVariable2.CreateValues(Type, Value);
	}

	/// <summary>
	/// Creates a node.
	/// </summary>
	protected sealed override PlcDataNode CreateNode(PlcObject owner, PlcMember member) {
		ArgumentGuard.ValidateNotNull(owner, "owner", false);
		ArgumentGuard.ValidateNotNull(member, "member", false);

		// Children of a database node are always member nodes, and both arguments are checked
		// before one is built.
		return new PlcMemberNode(owner, member);
	}
}
