using System.Collections.ObjectModel;
using WelveTia.Advanced;

/// <summary> The blocks of a ProcessImage, keyed by their operand. </summary>
internal sealed class BlockMap : KeyedCollection<PlcOperand, Block>
{
    protected override PlcOperand GetKeyForItem(Block item)
    {
        return item.Operand;
    }
}
