/*
 * A concrete PLC device that hands out PlcConnection objects as its connections and PlcBlockImpl
 * objects for named blocks. It formats itself from its type name and end point when one is set.
 */
using Welrator.Advanced;

internal sealed class PlcDeviceImpl : PlcDevice
{
	private DeviceDescriptor descriptor;

	public PlcDeviceImpl()
	{
	}

	public PlcDeviceImpl(NativeDeviceEndPoint endPoint)
		: base(endPoint)
	{
	}

	public override string ToString()
	{
		// With no end point there is nothing to show, so the base text is used.
		if (EndPoint == null)
		{
			return base.ToString();
		}
		return string.Format(ResourceStrings2.GetString(-1955384216), GetType().Name, EndPoint);
	}

	protected override PlcDeviceConnection CreateConnectionCore()
	{
		return new PlcConnection(this);
	}

	protected override DeviceAddressBinding GetBlockCore(OperandName name)
	{
		return new PlcBlockImpl(this, name);
	}
}
