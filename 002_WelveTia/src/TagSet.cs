/// <summary>
/// Pairs a device connection with one kind of source (scope nodes, tags or variables) and yields
/// every ISupportInitialize object linked to them. Each non-default constructor chains to the
/// connection-only one, so the two unused collections stay as empty arrays and are never null.
/// GetStatusIterator is lazy: nothing is read until it is enumerated. It yields the connection
/// status first, then the statuses for each source, and then the sources themselves.
/// </summary>
internal sealed class TagSet {
	private readonly Welrator.Advanced.PlcDeviceConnection connection;
	private readonly System.Collections.Generic.IEnumerable<ScopeNode> items;
	private readonly System.Collections.Generic.IEnumerable<PlcTag> addresses;
	private readonly System.Collections.Generic.IEnumerable<IPlcVariable> elements;
	public TagSet(Welrator.Advanced.PlcDeviceConnection connection) {
		// The null checks run when the set is built, not later when it is enumerated.
		ArgumentGuard.ValidateNotNull((object)connection, StringTable.aqh(1156722088), false);
		this.connection = connection;
		items = System.Array.Empty<ScopeNode>();
		addresses = System.Array.Empty<PlcTag>();
		elements = System.Array.Empty<IPlcVariable>();
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, System.Collections.Generic.IEnumerable<ScopeNode> items) : this(connection) {
		ArgumentGuard.ValidateNotNull((object)items, StringTable.aqh(1156723366), false);
		this.items = items;
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, params ScopeNode[] items) : this(connection, (System.Collections.Generic.IEnumerable<ScopeNode>)items) {
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, System.Collections.Generic.IEnumerable<PlcTag> addresses) : this(connection) {
		ArgumentGuard.ValidateNotNull((object)addresses, StringTable.aqh(1156720238), false);
		this.addresses = addresses;
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, params PlcTag[] addresses) : this(connection, (System.Collections.Generic.IEnumerable<PlcTag>)addresses) {
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, System.Collections.Generic.IEnumerable<IPlcVariable> elements) : this(connection) {
		ArgumentGuard.ValidateNotNull((object)elements, StringTable.aqh(1156720227), false);
		this.elements = elements;
	}

	public TagSet(Welrator.Advanced.PlcDeviceConnection connection, params IPlcVariable[] elements) : this(connection, (System.Collections.Generic.IEnumerable<IPlcVariable>)elements) {
	}

	public Welrator.Advanced.PlcDeviceConnection GetConnection() {
		return connection;
	}

	public System.Collections.Generic.IEnumerable<ScopeNode> GetItems() {
		return items;
	}

	public System.Collections.Generic.IEnumerable<PlcTag> GetAddresses() {
		return addresses;
	}

	public System.Collections.Generic.IEnumerable<IPlcVariable> GetElements() {
		return elements;
	}

	/// <summary>
	/// Order matters here: all statuses for a group are yielded before the group's objects, which
	/// come in a second pass over the same sequence.
	/// </summary>
	public System.Collections.Generic.IEnumerable<System.ComponentModel.ISupportInitialize> GetStatusIterator() {
		Welrator.Advanced.PlcDeviceConnection deviceConnection = GetConnection();
		yield return deviceConnection.Status;

		System.Collections.Generic.IEnumerable<ScopeNode> nodes = GetItems();
		if (nodes != null) {
			foreach (ScopeNode node in nodes) {
				// Each descendant returned by EnumerateDescendants adds two entries, its own
				// status and the connection's status for its data type, so three descendants yield
				// six.
				foreach (ScopeNode descendant in node.EnumerateDescendants()) {
					yield return descendant.Status;
					yield return deviceConnection.GetStatus(descendant.GetDataType());
				}
			}
			// The nodes themselves follow only after all of their statuses, in their original
			// order.
			foreach (ScopeNode node in nodes) {
				yield return node;
			}
		}

		System.Collections.Generic.IEnumerable<PlcTag> tags = GetAddresses();
		if (tags != null) {
			// Plain tags add only the connection's status for each tag. The tags themselves are
			// not yielded.
			foreach (PlcTag tag in tags) {
				yield return deviceConnection.GetStatus(tag);
			}
		}

		System.Collections.Generic.IEnumerable<IPlcVariable> variables = GetElements();
		if (variables != null) {
			// Like the nodes, each variable yields its own status and then the connection's status
			// for its type, and the variables follow in a second pass.
			foreach (IPlcVariable variable in variables) {
				yield return variable.Status;
				yield return deviceConnection.GetStatus(variable.Type);
			}
			foreach (IPlcVariable variable in variables) {
				yield return variable;
			}
		}
	}
}
