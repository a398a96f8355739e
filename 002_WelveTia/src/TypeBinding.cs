/*
 * Base of the value nodes: a data type bound to a location, with a display label. Element access
 * (GetChild) rebinds the node to the element type through WithDataType, so each subclass keeps
 * its concrete kind, its location and its label.
 */
using System;

internal abstract class TypeBinding : IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
	private PlcTag dataType;

	private TrimmedName location;

	private string label;

	protected TypeBinding(PlcTag dataType, TrimmedName location)
	{
		ArgumentGuard.ValidateNotNull(dataType, nameof(dataType), false);
		ArgumentGuard.ValidateNotNull(location, nameof(location), false);
		this.dataType = dataType;
		this.location = location;
	}

	public abstract IPlcNode WithLocation(PlcValue2 location);

	protected abstract TypeBinding WithDataType(PlcTag type);

	public TrimmedName GetLocation()
	{
		return location;
	}

	public PlcTag GetDataType()
	{
		return dataType;
	}

	/// <summary>
	/// The label when one was set, else the location's text.
	/// </summary>
	public string GetDisplayText()
	{
		return label ?? location.ToString();
	}

	protected void SetLabel(string text)
	{
		label = text;
	}

	public IPlcNode GetChild(int index)
	{
		return WithDataType(dataType.GetChild(index));
	}

	public IPlcNode GetChild(int index, int subIndex)
	{
		return WithDataType(dataType.GetChild(index, subIndex));
	}

	public IPlcNode GetChild(int index, int subIndex, int bitIndex)
	{
		return WithDataType(dataType.GetChild(index, subIndex, bitIndex));
	}

	public IPlcNode GetChild(PlcAddress2 address)
	{
		return WithDataType(dataType.GetChild(address));
	}

	IPlcIndexable IPlcIndexable.GetChild(int index)
	{
		return GetChild(index);
	}

	IPlcIndexable IPlcIndexable.GetChild(int index, int subIndex)
	{
		return GetChild(index, subIndex);
	}

	IPlcIndexable IPlcIndexable.GetChild(int index, int subIndex, int bitIndex)
	{
		return GetChild(index, subIndex, bitIndex);
	}

	IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 address)
	{
		return GetChild(address);
	}
}
