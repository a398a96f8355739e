/*
 * A keyed collection of device values, indexed by each value's Name so callers can look values up
 * by identifier.
 */
using System.Collections.ObjectModel;
using Lorvirix;

namespace PlcAccess
{
    /// <summary>
    /// Represents a collection of <see cref="IPlcValue"/> instances.
    /// </summary>
    internal sealed class ItemCollection : KeyedCollection<PlcIdentifier, IPlcValue>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ItemCollection()
        {
        }

        /// <inheritdoc />
        protected override PlcIdentifier GetKeyForItem(IPlcValue item)
        {
            // A null item is rejected before its Name is read. Duplicate names are refused by
            // KeyedCollection when the item is added.
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.Name;
        }
    }
}
