/*
 * Change event arguments that add the originating DataItemBase to the old/new pair kept by
 * ObjectPair; a null source is rejected at construction.
 */
using System.Diagnostics;

sealed class ItemChangedEventArgs : ObjectPair
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DataItemBase source;

	public ItemChangedEventArgs(DataItemBase e, object? @as, object? by)
		: base(@as, by)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156724440), false);
		SetSource(e);
	}

	public DataItemBase GetSource()
	{
		return source;
	}

	private void SetSource(DataItemBase e)
	{
		source = e;
	}
}
