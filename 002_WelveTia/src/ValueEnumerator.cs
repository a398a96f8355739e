/*
 * Walks an EntryList<T> from front to back and hands out the Value of each ValueNode<T> in its
 * item collection. The cursor starts at -1, so MoveNext must be called before Current holds
 * anything, and until then Current is default(T). Each step looks the item up by index and reads
 * the item count again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// Enumerator over entry list values.
/// </summary>
/// <typeparam name="T">Type - must implement default contructor because of "where new() contraint" on EntryList.</typeparam>
internal sealed class ValueEnumerator<T> : IEnumerator<T>
    where T : new()
{
    /// <summary>
    /// Current enumator position.
    /// </summary>
    private int position;

    /// <summary>
    /// Enumerated entry list.
    /// </summary>
    private EntryList<T> bitArray;

    /// <summary>
    /// Current item.
    /// </summary>
    private T current = default(T);

    /// <summary>
    /// Create new enumerator over passed entry list.
    /// </summary>
    /// <param name="bitArraySlice">Entry list to enumerate.</param>
    public ValueEnumerator(EntryList<T> bitArraySlice)
    {
        // sanity
        ArgumentGuard.ValidateNotNull(bitArraySlice, nameof(bitArraySlice), false);

        this.bitArray = bitArraySlice;
        // -1 puts the cursor before the first item, and the first MoveNext moves it to index 0.
        this.position = -1;
    }

    /// <summary>
    /// Gets current element.
    /// </summary>
    public T Current
    {
        get
        {
            // Holds the value read by the last successful MoveNext; neither Reset nor a MoveNext
            // that runs past the end clears it, so the last item read stays visible.
            return this.current;
        }
    }

    /// <summary>
    /// Gets current element.
    /// </summary>
    object IEnumerator.Current
    {
        get
        {
            return this.current;
        }
    }

    /// <summary>
    /// Gets enumerated entry list.
    /// </summary>
    /// <returns>Generic entry list.</returns>
    public EntryList<T> GetSource()
    {
        return this.bitArray;
    }

    /// <summary>
    /// Release resources.
    /// </summary>
    public void Dispose()
    {
        // OnDispose does no work, so disposing has no effect on the cursor or the list.
        this.OnDispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Advance internal cursor to next item.
    /// </summary>
    /// <returns>False, if no item present.</returns>
    public bool MoveNext()
    {
        // The cursor is incremented before the compare, so with 3 items, calls move it to 0, 1 and
        // 2 and return true, the fourth call moves it to 3 and returns false, and further calls
        // keep incrementing and keep returning false.
        if (++this.position >= this.bitArray.GetItems().Count)
        {
            return false;
        }

        this.current = ((Collection<ValueNode<T>>)this.bitArray.GetItems())[this.position].Value;
        return true;
    }

    /// <summary>
    /// Reset enumerator cursor to initial position.
    /// </summary>
    public void Reset()
    {
        // Only the cursor is rewound; Current keeps the last value read until the next successful
        // MoveNext.
        this.position = -1;
    }

    /// <summary>
    /// Releases the resources used by this enumerator.
    /// </summary>
    /// <param name="disposing">If true, is called by Dispose.</param>
    protected void OnDispose(bool disposing)
    {
        // no unmanaged resources here
    }
}
