/*
 * Moved from DataSavers.cs: the read-only list of tags an engine holds.
 */
namespace PlcAccess
{
	using System.Collections.ObjectModel;

	[global::System.Reflection.Preserve]
	internal sealed class VariableItemList : ReadOnlyCollection<TagBase>
	{
		/// <summary>
		/// ReadOnlyCollection wraps the given list without copying, so later changes made through
		/// the original list show up here; a null list throws ArgumentNullException.
		/// </summary>
		public VariableItemList(global::System.Collections.Generic.IList<TagBase> items) : base(items)
		{
		}
	}
}
