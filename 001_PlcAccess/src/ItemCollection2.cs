internal sealed class ItemCollection2 : DataSourceBase, IValueAccessor, IStatusHolder, System.ComponentModel.ISupportInitialize {
    public ItemCollection2(TagDescriptor descriptor, IPlcVariable variable) : base(descriptor, variable) {
    }
    public void SetValues(System.Collections.Generic.IEnumerable<ItemRecord> values) {
        // Both overloads pass this instance to ItemBinding as the value accessor, so either item
        // type is written through the same helper.
        ItemBinding.SetValues((IValueAccessor)this, values);
    }
    public void SetValues(System.Collections.Generic.IEnumerable<TagReader> values) {
        ItemBinding.SetValues((IValueAccessor)this, values);
    }
    public System.Collections.Generic.IEnumerable<ItemRecord> GetItemsOf() {
        // Built from the data type alone, unlike GetItemsBf below, which also passes the current
        // value from GetValue.
        return ItemRecord.CreateAll(GetDataType());
    }
    public System.Collections.Generic.IEnumerable<TagReader> GetItemsBf() {
        return TagReader.CreateAll(GetDataType(), GetValue());
    }
}
