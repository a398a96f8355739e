/// <summary>
/// Marks a property or field, at most once, with a device address, read and write flags, and an
/// index. The string constructor parses the address text. Both public constructors chain to the
/// private one, which sets both flags to true and the index to -1 before the address is stored.
/// </summary>
[System.AttributeUsageAttribute(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false)]
internal sealed class PlcAddressAttribute : System.Attribute {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PlcAddress2 address;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isReadable;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isWritable;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int index;

	public PlcAddressAttribute(string address) : this(PlcAddress2.Parse(address)) {
	}

	public PlcAddressAttribute(PlcAddress2 address) : this() {
		ArgumentGuard.ValidateNotNull((object)address, StringTable.aqh(1156720086), false);
		this.address = address;
	}

	private PlcAddressAttribute() {
		isReadable = true;
		isWritable = true;
		// Index stays at -1 unless the attribute sets the Index property.
		index = -1;
	}

	public PlcAddress2 GetAddress() {
		return address;
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public bool IsReadable {
		get {
			return isReadable;
		}
		set {
			isReadable = value;
		}
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public bool IsWritable {
		get {
			return isWritable;
		}
		set {
			isWritable = value;
		}
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public int Index {
		get {
			return index;
		}
		set {
			index = value;
		}
	}
}
