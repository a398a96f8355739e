using System;
using System.Net;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Base of the end points that say how a device is reached. A change of a setting raises
    /// StateChange, so a device drops its cached connection.
    /// </summary>
    [Serializable]
    public abstract class PlcDeviceEndPoint : EndPoint
    {
        protected PlcDeviceEndPoint()
        {
        }

        public event EventHandler StateChange;

        protected void RaiseChanged()
        {
            this.StateChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
