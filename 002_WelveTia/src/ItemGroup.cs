/*
 * Group entry for a record. It exposes tag items and child filter items derived from its data type
 * and value, and writes statuses back for either kind through ResultWriter.WriteStatus. The
 * children it creates are ItemGroups as well, so nested groups behave the same way.
 */
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Group entry holding tag items of a record.
/// </summary>
internal sealed class ItemGroup : ObjectEntry, IPlcTagContainer, IHasStatus, ISupportInitialize
{
    /// <param name="record">The owning record</param>
    /// <param name="item">The data item</param>
    public ItemGroup( DynamicRecord record, DataItemBase item ) : base( record, item ) { }

    public void SetChildren( IEnumerable<TagAccessor2> e ) {
        ResultWriter.WriteStatus( (IPlcTagContainer)this, e );
    }

    public void SetChildren( IEnumerable<FilterItem> e ) {
        ResultWriter.WriteStatus( (IPlcTagContainer)this, e );
    }

    public IEnumerable<TagAccessor2> GetItems() {
        return TagAccessor2.CreateAll( GetDataType() );
    }

    public IEnumerable<FilterItem> GetChildren() {
        return FilterItem.CreateAll( GetDataType(), GetValue() );
    }

    protected override ScopeNode CreateChildNode( DynamicRecord record, DataItemBase item ) {
        // Both the record and the item are required before a child group is created.
        ArgumentGuard.ValidateNotNull( record, nameof( record ), false );
        ArgumentGuard.ValidateNotNull( item, nameof( item ), false );

        return new ItemGroup( record, item );
    }
}
