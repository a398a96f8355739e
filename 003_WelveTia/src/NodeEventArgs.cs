using System;
using System.Diagnostics;

/// <summary>
/// Carries the flags LicenseEntry found to its status listeners, which may add flags of their own.
/// </summary>
internal sealed class NodeEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcAccessFlags node;

	public NodeEventArgs(PlcAccessFlags node)
	{
		this.Node(node);
	}

	public PlcAccessFlags Node()
	{
		return this.node;
	}

	public void Node(PlcAccessFlags node)
	{
		this.node = node;
	}
}
