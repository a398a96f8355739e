/*
 * A read-only view over a KeyedCollection. Reads, lookups by index or key, and enumeration pass
 * straight to the wrapped collection, so later changes to it show through this view. Every
 * mutating member of IList, IList<T1>, ICollection and ICollection<T1> throws
 * NotSupportedException. The view reports itself as read-only and fixed-size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed partial class ReadOnlyKeyedCollection<T0, T1> : IList<T1>, ICollection<T1>, IEnumerable<T1>, IEnumerable, IList, ICollection
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private KeyedCollection<T0, T1> items;

    public ReadOnlyKeyedCollection(KeyedCollection<T0, T1> collection)
    {
        ArgumentGuard.ValidateNotNull(collection, ResourceStrings2.GetString(-1955390048), false);
        // Keeps a reference without copying. The collection's owner can still change it.
        this.items = collection;
    }

    public IEqualityComparer<T0> GetComparer()
    {
        return items.Comparer;
    }

    public int Count => items.Count;

    /// <summary>
    /// The read-only and fixed-size properties report true, and IsSynchronized reports false,
    /// regardless of the wrapped collection.
    /// </summary>
    bool ICollection<T1>.IsReadOnly => IsReadOnlyValue();

    bool ICollection.IsSynchronized => IsSynchronizedValue();

    object ICollection.SyncRoot => SyncRootValue();

    bool IList.IsFixedSize => IsFixedSizeValue();

    bool IList.IsReadOnly => IsReadOnlyValue();

    public bool IsFixedSizeValue()
    {
        return true;
    }

    public bool IsReadOnlyValue()
    {
        return true;
    }

    public bool IsSynchronizedValue()
    {
        return false;
    }

    /// <summary>
    /// The wrapped collection's lock object, so callers lock the same object as its owner.
    /// </summary>
    public object SyncRootValue()
    {
        return ((ICollection)items).SyncRoot;
    }

    object? IList.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
        }
    }

    T1 IList<T1>.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T1 this[int index] => items[index];

    /// <summary>
    /// A missing key makes the KeyedCollection indexer throw rather than return a default.
    /// </summary>
    public T1 GetByKey(T0 key)
    {
        return items[key];
    }

    public bool ContainsKey(T0 key)
    {
        return items.Contains(key);
    }

    public bool Contains(T1 item)
    {
        return items.Contains(item);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    int IList.Add(object? value)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    bool IList.Contains(object? value)
    {
        // The cast throws for an object of another type, and for null when T1 is a value type.
        return Contains((T1)value);
    }

    void IList.Clear()
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    int IList.IndexOf(object? value)
    {
        // Same cast rules as Contains. A missing item gives -1.
        return IndexOf((T1)value);
    }

    void IList.Insert(int index, object? value)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    void IList.Remove(object? value)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    void IList.RemoveAt(int index)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    public void CopyTo(T1[] array, int index)
    {
        items.CopyTo(array, index);
    }

    void ICollection<T1>.Add(T1 item)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    void ICollection<T1>.Clear()
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    bool ICollection<T1>.Remove(T1 item)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    void ICollection.CopyTo(Array array, int index)
    {
        // Only an array whose runtime type converts to T1[] works. Any other array makes the cast
        // throw.
        CopyTo((T1[])(object)array, index);
    }

    public IEnumerator<T1> GetEnumerator()
    {
        // Changing the wrapped collection while this enumerator is in use makes it throw on the
        // next step.
        return items.GetEnumerator();
    }

    public int IndexOf(T1 item)
    {
        return items.IndexOf(item);
    }

    void IList<T1>.Insert(int index, T1 item)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }

    void IList<T1>.RemoveAt(int index)
    {
        throw new NotSupportedException(ResourceStrings2.GetString(-1955390061));
    }
}
