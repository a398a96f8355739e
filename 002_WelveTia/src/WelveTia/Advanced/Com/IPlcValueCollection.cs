/*
 * COM dual interface over a list of PlcValue items, with GetItem and SetItem in place of an
 * indexer.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("EDD6931F-1F96-4E66-ACEF-F62BD180EB35")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcValueCollection
    {
        int Count { get; }
        void Add(PlcValue item);
        void Clear();
        bool Contains(PlcValue item);
        PlcValue GetItem(int index);
        int IndexOf(PlcValue item);
        void Insert(int index, PlcValue item);
        bool Remove(PlcValue item);
        void RemoveAt(int index);
        void SetItem(int index, PlcValue item);
        /// <summary>
        /// DispId 0 makes ToArray the default member for late-bound callers.
        /// </summary>
        [DispId(0)]
        PlcValue[] ToArray();
    }
}
