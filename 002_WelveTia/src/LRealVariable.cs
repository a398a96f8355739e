/*
 * Double-valued controller variable on a RealDataType. Its constructors default the value to 0.0
 * and build the type from a parent address when no type is given. Reads and writes go through the
 * connection's LReal calls, and CreateView copies the name and current value to a new address.
 */
using System;
using Welrator.Advanced;
internal sealed class LRealVariable : TypedVariable2<double>
{
	public LRealVariable(PlcValue2 oParentElement) : this(oParentElement, 0.0)
	{
	}
	public LRealVariable(RealDataType oLnkStructure) : this(oLnkStructure, 0.0)
	{
	}
	public LRealVariable(PlcValue2 oParentElement, double oValue) : this(RealDataType.Create45(oParentElement), oValue)
	{
	}
	public LRealVariable(RealDataType oLnkStructure, double oValue) : base(oLnkStructure, oValue)
	{
	}
	public LRealVariable(PlcValue2 oParentElement, TrimmedName oType) : this(oParentElement, oType, 0.0)
	{
	}
	public LRealVariable(RealDataType oLnkStructure, TrimmedName oType) : this(oLnkStructure, oType, 0.0)
	{
	}
	public LRealVariable(PlcValue2 oParentElement, TrimmedName oType, double oValue) : this(RealDataType.Create45(oParentElement), oType, oValue)
	{
	}
	public LRealVariable(RealDataType oLnkStructure, TrimmedName oType, double oValue) : base(oLnkStructure, oType, oValue)
	{
	}
	protected override double ReadFromDevice(Welrator.Advanced.PlcDeviceConnection oPlcConnection)
	{
		// Passes the value just read to StoreValue and then returns GetInitialValue, so the
		// stored value and the returned value come from the same state.
		this.StoreValue(oPlcConnection.ReadLReal((RealDataType)this.Type));
		return this.GetInitialValue();
	}
	protected override IPlcVariable CreateView(PlcAddress2 oAddress)
	{
		return new LRealVariable((PlcValue2)oAddress, this.Name, this.GetInitialValue());
	}
	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection oPlcConnection, double oValue)
	{
		oPlcConnection.WriteLReal((RealDataType)this.Type, oValue);
		// The stored value changes only after WriteLReal has returned, so a write that throws
		// leaves the previous value in place.
		this.StoreValue(oValue);
	}
}
