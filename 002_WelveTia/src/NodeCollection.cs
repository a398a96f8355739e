/*
 * Stores PlcTag items keyed by their Name. The shared Empty instance refuses every insertion, and
 * TryGetNode finds items only when the given encoding is itself a TrimmedName.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

/// <summary>
/// Keyed collection of <see cref="PlcTag"/> items by name.
/// </summary>
internal sealed class NodeCollection : KeyedCollection<TrimmedName, PlcTag>
{
    public NodeCollection() { }

    /// <summary>
    /// 要求禁止池被修改.
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public static readonly NodeCollection Empty = new NodeCollection();

    public bool TryGetNode( PlcValue2 encoding, out PlcTag type ) {
        type = null;
        // Any other PlcValue2 leaves type null, and the method returns false. The warning below is
        // logged on every call, whether the lookup hits or misses.
        TrimmedName name = (object)encoding as TrimmedName;
        if( name != null && Contains( name ) )
            type = this[ name ];

        TraceLog.LogWarning( "TypeItemCollection.TryGetByEncoding( Encoding encoding, out TypeItem type ) {0:@encoding}, {1:@type}",
            new object[] { encoding, type } );

        return type != null;
    }

    protected override void InsertItem( int index, PlcTag item ) {
        if( this == Empty ) throw new InvalidOperationException(Prompt.PoolCannotBeModified);

        base.InsertItem( index, item );
    }

    protected override TrimmedName GetKeyForItem( PlcTag item ) {
        // A null item throws, so no item enters the collection without a key.
        ArgumentGuard.ValidateNotNull( item, nameof( item ), false );
        return item.Name;
    }
}
