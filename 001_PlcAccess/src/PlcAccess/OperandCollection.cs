/*
 * Keyed collection of OperandItem values indexed by PlcOperand; each item's key is taken from
 * item.x() after a Guard2 check on the item.
 */
using System.Collections.ObjectModel;

namespace PlcAccess
{	/// <summary>
	/// Provides an implementation of the keyed collection that maintains a collection of items accessible by their operand.
	/// </summary>
	sealed class OperandCollection:KeyedCollection<WelveTia.Advanced.PlcOperand,OperandItem> {
		/// <summary>
		/// .ctor.
		/// </summary>
		public OperandCollection() { }
		protected override WelveTia.Advanced.PlcOperand GetKeyForItem(OperandItem item) {
			Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
			return item.x();
		}}}
