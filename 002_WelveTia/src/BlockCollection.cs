/*
 * The blocks of a PlcDevice, keyed by the block address each one covers (BlockBase.GetBlock()).
 */
using System.Collections.ObjectModel;

internal sealed class BlockCollection : KeyedCollection<BlockAddress, BlockBase>
{
	protected override BlockAddress GetKeyForItem(BlockBase item)
	{
		return item.GetBlock();
	}

	public BlockBase[] ToArray()
	{
		BlockBase[] array = new BlockBase[Count];
		CopyTo(array, 0);
		return array;
	}
}
