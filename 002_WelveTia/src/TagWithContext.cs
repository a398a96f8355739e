/// <summary>
/// Pairs a typed member binding and its status with a caller-supplied context object, which
/// GetContext hands back unchanged.
/// </summary>
internal sealed class TagWithContext : MemberBinding {
	private object context;
	public TagWithContext(ITyped type, OperationStatus status, object context) : base(type, status) {
		this.context = context;
	}

	public object GetContext() {
		return context;
	}
}
