using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// A device that lives in memory: its connections (VirtualDeviceConnection) keep what is
    /// written per operand and return it when read, so no controller is contacted.
    /// </summary>
    public class VirtualDevice : PlcDevice
    {
        public VirtualDevice()
        {
        }

        public VirtualDevice(PlcDeviceEndPoint endPoint) : base(endPoint)
        {
        }

        public override IPlcDeviceInfo GetInfo()
        {
            throw new NotSupportedException();
        }

        protected override PlcDeviceConnection CreateConnectionCore()
        {
            return new VirtualDeviceConnection(this);
        }

        protected override PlcBlockInfo GetBlockCore(PlcOperand operand)
        {
            throw new NotSupportedException();
        }
    }
}
