/*
 * Node that reads and writes one item inside a dynamic record, sending every value access through
 * its DataItemBase. The same item also decides readability (IsEnabled) and writability (IsCached),
 * and child nodes are built as further ObjectEntry instances.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal class ObjectEntry : SourceTag
{
	public ObjectEntry(DynamicRecord oLnkStructure, DataItemBase oExSymbol) : base(oLnkStructure)
	{
		ArgumentGuard.ValidateNotNull(oExSymbol, "oExSymbol", false);
		// Must be set before the type check and GetValue below, because both delegate to this
		// item.
		this.exSymbol = oExSymbol;
		if (oExSymbol.GetDataType().GetDataType() == PlcDataType.Object)
		{
			// For an Object item, the record currently held is used, or the type's own record if
			// none is held; it is written back and attached so that nested entries have a record
			// to work on.
			DynamicRecord plcStructValue = GetValue() as DynamicRecord;
			if (plcStructValue == null)
			{
				plcStructValue = (GetDataType().GetTypeInfo() as DynamicRecord);
			}
			if (plcStructValue != null)
			{
				this.SetValue(plcStructValue);
				AttachRecord(plcStructValue);
			}
		}
	}
	[SpecialName]
	public override bool IsEnabled()
	{
		return this.exSymbol.IsEnabled();
	}
	[SpecialName]
	public override bool IsVisible()
	{
		return this.exSymbol.IsCached();
	}
	public DataItemBase GetItem()
	{
		return this.exSymbol;
	}
	[SpecialName]
	public override PlcTag GetDataType()
	{
		return this.exSymbol.GetDataType();
	}
	[SpecialName]
	public override object GetValue()
	{
		return this.exSymbol.Read(GetRecord());
	}
	[SpecialName]
	public override void SetValue(object oLnkValue)
	{
		this.exSymbol.Write(GetRecord(), oLnkValue);
	}
	protected override void AttachRecord(DynamicRecord oLnkStructure)
	{
		if (oLnkStructure != GetRecord())
		{
			base.AttachRecord(oLnkStructure);
		}
	}
	protected override ScopeNode CreateChildNode(DynamicRecord oLnkStructure, DataItemBase oExSymbol)
	{
		ArgumentGuard.ValidateNotNull(oLnkStructure, "oLnkStructure", false);
		ArgumentGuard.ValidateNotNull(oExSymbol, "oExSymbol", false);
		return new ObjectEntry(oLnkStructure, oExSymbol);
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DataItemBase exSymbol;
}
