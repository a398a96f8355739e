using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Data node of a value: what a read stores in the node goes to the value, and a write takes
    /// the value's current Value. The node reports through the value's status.
    /// </summary>
    public class PlcValueNode : PlcDataNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcType type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPlcValue value;

        public PlcValueNode(PlcType type, IPlcValue value)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            ArgumentGuard.ValidateNotNull(value, nameof(value), false);
            this.type = type;
            this.value = value;
        }

        public IPlcValue Instance
        {
            get { return this.value; }
        }

        public override PlcStatus Status
        {
            get { return this.value.Status; }
        }

        public override PlcType Type
        {
            get { return this.type; }
        }

        public override object Value
        {
            get { return this.value.Value; }
            set { this.value.Value = value; }
        }
    }
}
