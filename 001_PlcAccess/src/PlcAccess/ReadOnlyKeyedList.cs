/*
 * Exposes a KeyedCollection as a read-only list that can be read by position or by key. It wraps
 * the collection without copying, so later changes to it show through Count, the indexers and
 * enumeration. Every mutating member of IList, IList<V> and ICollection<V> throws
 * NotSupportedException, while synchronization queries are forwarded to the wrapped collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class ReadOnlyKeyedList<T0, V> : IList<V>, ICollection<V>, IEnumerable<V>, IEnumerable, IList, ICollection
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private KeyedCollection<T0, V> _collection;

        public ReadOnlyKeyedList(KeyedCollection<T0, V> dictionary)
        {
            Guard2.EnsureNotNull(dictionary, StringResources.GetString(-1445227835), false);
            // Kept as a reference, not a copy; this class never changes it.
            _collection = dictionary;
        }

        public IEqualityComparer<T0> GetComparer()
        {
            return _collection.Comparer;
        }

        public int Count => _collection.Count;

        bool ICollection<V>.IsReadOnly => this.IsReadOnlyCore();

        bool ICollection.IsSynchronized => this.IsSynchronizedCore();

        object ICollection.SyncRoot => this.GetSyncRootCore();

        bool IList.IsFixedSize => this.IsFixedSizeCore();

        bool IList.IsReadOnly => this.IsReadOnlyCore();

        public bool IsFixedSizeCore()
        {
            return true;
        }

        public bool IsReadOnlyCore()
        {
            return true;
        }

        public bool IsSynchronizedCore()
        {
            // Forwarding SyncRoot and IsSynchronized means code that locks on this list locks the
            // same object as code using the wrapped collection.
            return ObjectExtensions.Identity<ICollection>((ICollection)_collection).IsSynchronized;
        }

        public object GetSyncRootCore()
        {
            return ObjectExtensions.Identity<ICollection>((ICollection)_collection).SyncRoot;
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException(StringResources.GetString(-1445227820));
            }
        }

        V IList<V>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException(StringResources.GetString(-1445227820));
            }
        }

        /// <summary>
        /// IndexerName renames the indexer's metadata property to byIndex. The cast to
        /// Collection&lt;V&gt; forces positional access: KeyedCollection also has an indexer by
        /// key, and when T0 is int the call this[2] would otherwise look up the key 2 rather than
        /// the third item.
        /// </summary>
        [IndexerName("byIndex")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public V this[int index] => ((Collection<V>)_collection)[index];

        public V GetByKey(T0 key)
        {
            // A missing key throws KeyNotFoundException from the KeyedCollection indexer.
            return _collection[key];
        }

        public bool ContainsKey(T0 key)
        {
            return _collection.Contains(key);
        }

        public bool Contains(V value)
        {
            // Without the cast, C# would bind to KeyedCollection.Contains(T0) whenever V converts
            // to T0, and it would search keys instead of items.
            return ((Collection<V>)_collection).Contains(value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        bool IList.Contains(object value)
        {
            // The argument is cast to V, so an object of another type throws InvalidCastException;
            // IList.IndexOf below works the same way.
            return Contains((V)value);
        }

        void IList.Clear()
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((V)value);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        public void CopyTo(V[] array, int index)
        {
            _collection.CopyTo(array, index);
        }

        void ICollection<V>.Add(V item)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        void ICollection<V>.Clear()
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        bool ICollection<V>.Remove(V item)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // An array whose element type is not V makes the cast throw InvalidCastException.
            CopyTo((V[])array, index);
        }

        public IEnumerator<V> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        public int IndexOf(V value)
        {
            return _collection.IndexOf(value);
        }

        void IList<V>.Insert(int index, V item)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }

        void IList<V>.RemoveAt(int index)
        {
            throw new NotSupportedException(StringResources.GetString(-1445227820));
        }
    }
}
