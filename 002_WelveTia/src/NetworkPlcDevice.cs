/*
 * A PLC device that creates a MemoryDeviceConnection for connections and a DummyRecord for any
 * block address.
 */
using System;
using Welrator.Advanced;

internal sealed class NetworkPlcDevice : Welrator.Advanced.PlcDevice {
    private ConfigurationSettings settings;
    public NetworkPlcDevice() {}
    public NetworkPlcDevice(NetworkChannelBase channel) : base(channel) {}
    public override System.String ToString() {
        System.String text;
        // Without an endpoint the base text is used; otherwise the result is the type name
        // followed by the endpoint in parentheses.
        Boolean flag = EndPoint == null;
        if (flag) {
            text = base.ToString();
        } else {
            text = String.Format("{0} ({1})", GetType().Name, EndPoint);
        }
        return text;
    }
    protected override Welrator.Advanced.PlcDeviceConnection CreateConnectionCore() {
        return new MemoryDeviceConnection(this);
    }
    protected override BlockBase GetBlockCore(BlockAddress address) {
        return new DummyRecord(this, address);
    }
}
