/*
 * Builds a data-binding list holding one item per field of the enum T, in the order EnumValues
 * returns them.
 */
using System;
using System.ComponentModel;

namespace PlcAccess
{
    internal sealed class EnumBindingList<T> : BindingList<EnumItem<T>> where T : new()
    {
        public EnumBindingList()
        {
            // The generic constraint only demands new(), so the enum requirement is checked at run
            // time; a non-enum T throws ArgumentException naming the type.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(StringResources.GetString(-1445227742) + typeof(T).Name + StringResources.GetString(-1445227715));
            }

            foreach (EnumItem<T> field in new EnumValues<T>().GetFieldList())
            {
                EnumItem<T> item = this.CreateItem(field);
                // Null items from CreateItem are skipped rather than added.
                if (item != null)
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Makes a fresh item from the source's value instead of adding the source item itself.
        /// </summary>
        protected EnumItem<T> CreateItem(EnumItem<T> source)
        {
            return new EnumItem<T>(source.GetValue());
        }
    }
}
