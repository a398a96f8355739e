/// <summary>
/// A PLC device whose factory overrides create S7Connection and S7Block objects bound to this
/// device; ToString adds the type name and end point when an end point is set, and otherwise falls
/// back to the base text.
/// </summary>
internal sealed class S7Device : WelveTia.Advanced.PlcDevice
{
    private VariableDescriptor deviceInfo;

    public S7Device()
    {
    }

    public S7Device(IConnectionEndPoint endPoint) : base(endPoint)
    {
    }

    public override string ToString()
    {
        if (EndPoint == null)
        {
            return base.ToString();
        }

        return string.Format(StringResolver.GetString(1496447937), (object)GetType().Name, (object)EndPoint);
    }

    protected override WelveTia.Advanced.PlcDeviceConnection CreateConnectionCore()
    {
        return new S7Connection(this);
    }

    protected override PlcBlock GetBlockCore(BlockReference reference)
    {
        return new S7Block(this, reference);
    }
}
