/*
 * Moved from PlcAccess.cs: the keyed collection of an enum's fields, keyed by field value.
 */
using System.Collections.ObjectModel;

namespace PlcAccess
{
    /// <summary>
    /// Items are keyed by EnumItem.Value, so two fields with equal values cannot both be added. The
    /// second AddField throws ArgumentException from KeyedCollection.
    /// </summary>
    internal sealed class FieldBindingCollection<T> : KeyedCollection<T, EnumItem<T>> where T : new()
    {
        internal FieldBindingCollection() { }

        internal EnumItem<T> AddField(System.Reflection.FieldInfo field)
        {
            // The reflected field is wrapped in a new EnumItem, which is both added and returned
            // to the caller.
            var item = new EnumItem<T>(field);
            base.Add(item);
            return item;
        }

        protected override T GetKeyForItem(EnumItem<T> item)
        {
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.Value;
        }
    }
}
