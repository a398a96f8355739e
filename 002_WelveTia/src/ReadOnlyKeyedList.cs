/*
 * Read-only list over a KeyedCollection that answers index, key and membership queries by
 * delegating to the wrapped collection. It keeps a reference rather than a copy, so changes made
 * to the collection through other references show through. Every mutating member of IList,
 * IList<T> and ICollection<T> throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Read-only list view over a keyed collection.
/// </summary>
internal sealed partial class ReadOnlyKeyedList<TKey, TValue> : IList<TValue>, ICollection<TValue>, IEnumerable<TValue>, IEnumerable, IList, ICollection
{

    #region Private Variables

    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    System.Collections.ObjectModel.KeyedCollection<TKey, TValue> result;

    #endregion

    public ReadOnlyKeyedList( System.Collections.ObjectModel.KeyedCollection<TKey, TValue> e ) {
        // A null collection throws, so every member can delegate without further checks.
        ArgumentGuard.ValidateNotNull( e, nameof( e ), false );

        this.result = e;
    }

    public IEqualityComparer<TKey> GetComparer() {
        // Same comparer the wrapped collection uses for the key lookups in GetByKey and
        // ContainsKey.
        return this.result.Comparer;
    }

    public int Count {
        get { return this.result.Count; }
    }

    bool System.Collections.Generic.ICollection<TValue>.IsReadOnly {
        get { return IsReadOnlyCore(); }
    }

    bool ICollection.IsSynchronized {
        get { return cmv(); }
    }

    object ICollection.SyncRoot {
        get { return cmw(); }
    }

    bool IList.IsFixedSize {
        get { return IsFixedSizeCore(); }
    }

    bool IList.IsReadOnly {
        get { return IsReadOnlyCore(); }
    }

    /// <summary>
    /// Always true: the size cannot change through this view, even though the wrapped collection
    /// itself can change.
    /// </summary>
    public bool IsFixedSizeCore() { return true; }

    public bool IsReadOnlyCore() { return true; }

    object IList.this[ int index ] {
        get { return this[ index ]; }
        // Setting through either interface indexer throws, matching IsReadOnly.
        set { throw new NotSupportedException( Prompt.CollectionIsReadOnly ); }
    }

    TValue IList<TValue>.this[ int index ] {
        get { return this[ index ]; }
        set { throw new NotSupportedException( Prompt.CollectionIsReadOnly ); }
    }

    [System.Runtime.CompilerServices.IndexerName( "Item" )]
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public TValue this[ int index ] {
        get {
            // An out-of-range index throws ArgumentOutOfRangeException from the wrapped
            // collection.
            return this.result[ index ];
        }
    }

    public TValue GetByKey( TKey key ) {
        // A missing key throws KeyNotFoundException from the wrapped collection's key indexer, so
        // test with ContainsKey first.
        return this.result[ key ];
    }

    public bool ContainsKey( TKey key ) {
        return this.result.Contains( key );
    }

    public bool Contains( TValue item ) {
        return this.result.Contains( item );
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    int IList.Add( object value ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    bool IList.Contains( object value ) {
        // The object is cast to TValue, so a value of another type throws InvalidCastException
        // instead of returning false.
        return Contains( (TValue)value );
    }

    void IList.Clear() {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    int IList.IndexOf( object value ) {
        // Same cast as in Contains: a value of the wrong type throws instead of returning -1.
        return IndexOf( (TValue)value );
    }

    void IList.Insert( int index, object value ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    void IList.Remove( object value ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    void IList.RemoveAt( int index ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    public void CopyTo( TValue[] array, int arrayIndex ) {
        this.result.CopyTo( array, arrayIndex );
    }

    void ICollection<TValue>.Add( TValue item ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    void ICollection<TValue>.Clear() {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    bool ICollection<TValue>.Remove( TValue item ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    void ICollection.CopyTo( Array array, int index ) {
        // The target must be a TValue[]; any other array type throws InvalidCastException on the
        // cast.
        CopyTo( (TValue[])array, index );
    }

    public IEnumerator<TValue> GetEnumerator() {
        // Enumerates the wrapped collection directly, so modifying that collection during
        // enumeration invalidates the enumerator.
        return this.result.GetEnumerator();
    }

    public int IndexOf( TValue item ) {
        return this.result.IndexOf( item );
    }

    void System.Collections.Generic.IList<TValue>.Insert( int index, TValue item ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

    void System.Collections.Generic.IList<TValue>.RemoveAt( int index ) {
        throw new NotSupportedException( Prompt.CollectionIsReadOnly );
    }

}
