/*
 * Binds items to a tag descriptor. Both SetValues overloads pass the incoming items to
 * ItemBinding.Apply with this collection as the value accessor. GetItemsOf builds records from the
 * data type alone, while GetItemsBf also uses the current value. CreateCursor wraps each operand
 * in an OperandEntry.
 */
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Collection of items bound to a tag descriptor.
/// </summary>
internal sealed class ItemCollection : ItemCollectionBase, IValueAccessor, IStatusHolder, ISupportInitialize
{
    public ItemCollection(TagDescriptor descriptor) : base(descriptor)
    {
    }
    /// <inheritdoc/>
    public void SetValues(IEnumerable<ItemRecord> coll)
    {
        ItemBinding.Apply((IValueAccessor)this, coll);
    }
    /// <inheritdoc/>
    public void SetValues(IEnumerable<TagReader> coll)
    {
        ItemBinding.Apply((IValueAccessor)this, coll);
    }
    /// <inheritdoc/>
    public IEnumerable<ItemRecord> GetItemsOf()
    {
        return ItemRecord.CreateAll(this.GetDataType());
    }
    /// <inheritdoc/>
    public IEnumerable<TagReader> GetItemsBf()
    {
        // Unlike GetItemsOf, this passes the current value as well as the data type, so the
        // readers are built from the collection's state at the time of the call.
        return TagReader.CreateAll(this.GetDataType(), this.GetValue());
    }
    /// <inheritdoc/>
    protected override TagEntry CreateCursor(IPlcOperand operand)
    {
        // A null operand is rejected before any entry is created.
        ArgumentGuard.NotNull(operand, StringResolver.GetString(1496441096), false);
        return new OperandEntry(operand);
    }
}
