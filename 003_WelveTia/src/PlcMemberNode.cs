using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

/// <summary>
/// Represents a member of this database as a node.
/// </summary>
internal sealed class PlcMemberNode : PlcObjectMemberNode, IBlockSource, IPlcStatusProvider, ISupportInitialize {

	/// <summary>
	/// The constructor.
	/// </summary>
	public PlcMemberNode(PlcObject owner, PlcMember member)
		: base(owner, member) {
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
		// As on the database node, readers are derived only from the member's Type.
		return PlcReader.EnumerateTypeReaders(Type);
	}

	/// <summary>
	/// Gets the values.
	/// </summary>
	public IEnumerable<PlcVariable2> GetSymbols() {
		// Values depend on both Type and Value of this member, so an unset Value affects every
		// result.
		return PlcVariable2.CreateValues(Type, Value);
	}

	/// <summary>
	/// Creates a node.
	/// </summary>
	protected sealed override PlcDataNode CreateNode(PlcObject owner, PlcMember member) {
		ArgumentGuard.ValidateNotNull(owner, "owner", false);
		ArgumentGuard.ValidateNotNull(member, "member", false);

		// Members nest as member nodes, so a structure member yields further PlcMemberNode
		// children to any depth.
		return new PlcMemberNode(owner, member);
	}
}
