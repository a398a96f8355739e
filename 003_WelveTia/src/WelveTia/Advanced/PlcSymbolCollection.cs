using System;
using System.Collections.ObjectModel;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents a collection of <see cref="IPlcSymbol"/> objects.
	/// </summary>
	public class PlcSymbolCollection : KeyedCollection<PlcName, IPlcSymbol> {
		/// <summary>
		/// Initializes a new instance of the <see cref="PlcSymbolCollection" /> class.
		/// </summary>
		public PlcSymbolCollection() {
		}
		
		/// <summary>
		/// Gets the key name for the specified <see cref="IPlcSymbol"/> instance.
		/// </summary>
		/// <param name="item">The <see cref="IPlcSymbol"/> element.</param>
		/// <returns>The key name for the <see cref="IPlcSymbol"/> element.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="item"/> is <c>null</c>.
		/// </exception>
		protected override PlcName GetKeyForItem(IPlcSymbol item) {
			// The symbol's Name is its key, so adding a second symbol with an equal name throws
			// ArgumentException. A null item is rejected here before any key is used.
			ArgumentGuard.ValidateNotNull(item, "item", false);

			return item.Name;
		}
	}
}
