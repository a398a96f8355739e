/*
 * Wraps a native value for COM clients and re-raises its change notifications with the wrapper as
 * sender. The status and type wrappers are created once in the constructor. Reads, writes,
 * validation and relocation delegate to the inner value, and relocation asks the derived class to
 * wrap the relocated native value in the matching subclass. Handlers for Changed are stored in one
 * delegate field that is updated without locks.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("D6FB3406-EC07-400A-B3DE-44791F7704C0")]
    [ProgId("IPS7Adv.PlcValue")]
    public abstract class PlcValue : IPlcValue
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler changed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeValueBase value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcStatus status;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcType type;

        internal PlcValue(NativeValueBase value)
        {
            Guard.VerifyArgumentNotNull(value, "value", false);
            this.value = value;
            status = new PlcStatus(value.Status);
            type = new PlcType(value.Type);

            // Subscribed for the life of the wrapper, and nothing shown removes this handler.
            value.Changed += HandleValueChanged;
        }

        public event ValueChangedEventHandler Changed
        {
            add 
            {
                ValueChangedEventHandler oldValue = changed;
                ValueChangedEventHandler newValue;
                // Lock-free add: combine onto the snapshot and publish only if the field still
                // holds that snapshot. If another thread changed it in between, CompareExchange
                // returns the newer delegate and the loop retries with it.
                do
                {
                    newValue = oldValue;
                    ValueChangedEventHandler combined = (ValueChangedEventHandler)Delegate.Combine(newValue, value);
                    oldValue = Interlocked.CompareExchange(ref changed, combined, newValue);
                }
                while (oldValue != newValue);
            }
            remove 
            {
                ValueChangedEventHandler oldValue = changed;
                ValueChangedEventHandler newValue;
                do
                {
                    newValue = oldValue;
                    // Same retry loop as add. Removing a handler that was never added leaves the
                    // delegate unchanged and the loop ends after one pass.
                    ValueChangedEventHandler remaining = (ValueChangedEventHandler)Delegate.Remove(newValue, value);
                    oldValue = Interlocked.CompareExchange(ref changed, remaining, newValue);
                }
                while (oldValue != newValue);
            }
        }

        public PlcStatus Status
        {
            get { return status; }
        }

        public object Tag
        {
            get { return value.Tag; }
            set { this.value.Tag = value; }
        }

        public PlcType Type
        {
            get { return type; }
        }

        public object Value
        {
            get { return value.Value; }
            set { this.value.Value = value; }
        }

        internal NativeValueBase GetInner()
        {
            return value;
        }

        public object GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return value.GetValue(connection.GetInnerConnection());
        }

        public object GetValueUsingDevice(PlcDevice device)
        {
            return value.GetValue((NativeDevice)device.GetNativeDevice());
        }

        public bool IsValidType(object value)
        {
            return this.value.IsValidType(value);
        }

        public bool IsValidValue(object value)
        {
            return this.value.IsValidValue(value);
        }

        public IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0)
        {
            // The relocated native value goes through Wrap, so the caller gets the same subclass
            // as this wrapper, not a bare PlcValue.
            NativeValueBase value = ((IBindable<NativeValueBase>)this.value).Relocate(operandNumber, byteNumber, bitNumber);
            return Wrap(value);
        }

        internal abstract PlcValue Wrap(NativeValueBase value);

        public void SetValueUsingConnection(PlcDeviceConnection connection, object value = null)
        {
            // A null value picks the overload without a value argument, so null itself is never
            // passed on as the value to write.
            if (value == null)
            {
                this.value.SetValue(connection.GetInnerConnection());
            }
            else
            {
                this.value.SetValue(connection.GetInnerConnection(), value);
            }
        }

        public void SetValueUsingDevice(PlcDevice device, object value = null)
        {
            if (value == null)
            {
                this.value.SetValue((NativeDevice)device.GetNativeDevice());
            }
            else
            {
                this.value.SetValue((NativeDevice)device.GetNativeDevice(), value);
            }
        }

        /// <summary>
        /// Dispatch ID 0 makes ToString the default member for COM late-bound callers.
        /// </summary>
        [DispId(0)]
        public override string ToString()
        {
            return value.ToString();
        }

        public void ValidateValue(object value)
        {
            this.value.ValidateValue(value);
        }

        private void HandleValueChanged(object sender, NativeValueChangedEventArgs e)
        {
            // The native sender is replaced with this wrapper so subscribers only ever see the COM
            // object.
            sender = this;
            // Copied to a local so a concurrent remove between the null check and the call cannot
            // leave a null delegate to invoke.
            var handler = changed;
            if (handler != null)
            {
                handler(ref sender, new ValueChangedEventArgs(e));
            }
        }
    }
}
