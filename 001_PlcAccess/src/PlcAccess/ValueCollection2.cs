/*
 * A keyed collection of change notifiers, indexed by each item's Name for lookup by identifier.
 */
using System.Collections.ObjectModel;
using Lorvirix;

namespace PlcAccess
{
    /// <summary>
    /// Represents a collection of <see cref="IChangeNotifier"/> instances.
    /// </summary>
    internal sealed class ValueCollection2 : KeyedCollection<PlcIdentifier, IChangeNotifier>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ValueCollection2()
        {
        }

        /// <inheritdoc />
        protected override PlcIdentifier GetKeyForItem(IChangeNotifier item)
        {
            // A null item throws ArgumentNullException before its key is read. As in any
            // KeyedCollection, adding a second item with an existing Name fails with
            // ArgumentException.
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.Name;
        }
    }
}
