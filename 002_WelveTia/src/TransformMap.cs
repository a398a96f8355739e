/*
 * The byte windows of a TransformChain, one per memory area, keyed by that area; written from
 * TransformChain's calls (Add, Contains and the indexer by area).
 */
using System.Collections.ObjectModel;

internal sealed class TransformMap : KeyedCollection<BlockAddress, ByteWindow>
{
    protected override BlockAddress GetKeyForItem(ByteWindow item)
    {
        return item.GetDataType();
    }
}
