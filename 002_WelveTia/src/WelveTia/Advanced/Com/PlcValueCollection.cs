/*
 * Provides an indexable list of PlcValue wrappers whose GetItem, SetItem and ToArray methods give
 * COM clients access without using an indexer.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("2A5A4EDE-F03E-43EC-AAB9-76BF01E6EA30")]
    [ProgId("IPS7Adv.PlcValueCollection")]
    public class PlcValueCollection : Collection<PlcValue>, IPlcValueCollection
    {
        public PlcValueCollection() { }

        public PlcValue GetItem(int index)
        {
            return base[index];
        }

        /// <summary>
        /// Hides Collection&lt;T&gt;.SetItem instead of overriding it. The base indexer below
        /// dispatches to the protected virtual SetItem, so this method does not call itself.
        /// </summary>
        public new void SetItem(int index, PlcValue item)
        {
            base[index] = item;
        }

        public PlcValue[] ToArray()
        {
            // An empty collection yields a zero-length array, and later changes to the collection
            // do not affect the returned copy.
            PlcValue[] values = new PlcValue[Count];
            Items.CopyTo(values, 0);
            return values;
        }
    }
}
