using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Base of a typed value at a PLC address that keeps a local value and moves it to and from a
    /// device. Every change goes through the Value setter, which validates the value and raises the
    /// Changed events. Between BeginInit and the matching EndInit an assignment is queued and
    /// applied once at the end. Reads and writes go through GetValueCore and SetValueCore.
    /// </summary>
    public abstract class PlcValue<T> : IPlcValue<T>, IPlcValue, IPlcSymbol, IPlcEntity, IPlcStatusProvider, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler changed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler<T> changedTyped;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasPendingValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int initCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcName name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T pendingValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventArgs<T> pendingChanged;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcStatus status;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcType type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T value;

        /// <summary>
        /// The value takes its name from the type and its starting value from the type's
        /// DefaultValue when that is a T, otherwise default(T).
        /// </summary>
        protected PlcValue(PlcType type)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            this.type = type;
            this.name = type.Name;
            this.value = type.DefaultValue is T ? (T) type.DefaultValue : default(T);
            this.status = new PlcStatus();
        }

        protected PlcValue(PlcType type, T value) : this(type)
        {
            this.value = value;
        }

        protected PlcValue(PlcType type, PlcName name, T value) : this(type, value)
        {
            ArgumentGuard.ValidateNotNull(name, nameof(name), false);
            this.name = name;
        }

        public event ValueChangedEventHandler<T> Changed
        {
            add { this.changedTyped += value; }
            remove { this.changedTyped -= value; }
        }

        event ValueChangedEventHandler IPlcValue.Changed
        {
            add { this.changed += value; }
            remove { this.changed -= value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public PlcName Name
        {
            get { return this.name; }
        }

        public PlcStatus Status
        {
            get { return this.status; }
        }

        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public PlcType Type
        {
            get { return this.type; }
        }

        protected bool IsInitializing
        {
            get { return this.initCount > 0; }
        }

        /// <summary>
        /// An equal value is a no-op; a different one must pass ValidateValue before it is stored
        /// and announced. During initialization the value is only queued.
        /// </summary>
        public virtual T Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.IsInitializing)
                {
                    this.pendingValue = value;
                    this.hasPendingValue = true;
                    return;
                }
                T oldValue = this.value;
                if (!object.Equals(oldValue, value))
                {
                    this.ValidateValue(value);
                    this.value = value;
                    this.OnChanged(oldValue, value);
                }
            }
        }

        object IPlcValue.Value
        {
            get { return this.Value; }
            set { this.Value = (T) value; }
        }

        public static explicit operator T(PlcValue<T> value)
        {
            return value == null ? default(T) : value.Value;
        }

        void ISupportInitialize.BeginInit()
        {
            Interlocked.Increment(ref this.initCount);
        }

        /// <summary>
        /// The queued value is applied once the outermost EndInit is reached; its change is kept
        /// as pending and raised by z (or dropped by y), as a session does after its lock.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (Interlocked.Decrement(ref this.initCount) == 0 && this.hasPendingValue)
            {
                this.hasPendingValue = false;
                T oldValue = this.value;
                if (!object.Equals(oldValue, this.pendingValue))
                {
                    this.ValidateValue(this.pendingValue);
                    this.value = this.pendingValue;
                    this.pendingChanged = new ValueChangedEventArgs<T>(oldValue, this.pendingValue);
                }
            }
        }

        /// <summary>
        /// Raises the change kept by EndInit.
        /// </summary>
        internal void z()
        {
            ValueChangedEventArgs<T> e = this.pendingChanged;
            this.pendingChanged = null;
            if (e != null)
            {
                this.OnChanged(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Drops the change kept by EndInit.
        /// </summary>
        internal void y()
        {
            this.pendingChanged = null;
        }

        /// <summary>
        /// Reads through a connection that the device hands out (a new one when none is open).
        /// </summary>
        public T GetValue(IPlcDevice device)
        {
            ArgumentGuard.ValidateNotNull(device, nameof(device), false);
            return this.GetValue(device.CreateConnection(false));
        }

        object IPlcValue.GetValue(IPlcDevice device)
        {
            return this.GetValue(device);
        }

        public T GetValue(PlcDeviceConnection connection)
        {
            ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);
            return this.GetValueCore(connection);
        }

        object IPlcValue.GetValue(PlcDeviceConnection connection)
        {
            return this.GetValue(connection);
        }

        public void SetValue(IPlcDevice device)
        {
            this.SetValue(device, this.Value);
        }

        public void SetValue(IPlcDevice device, T value)
        {
            ArgumentGuard.ValidateNotNull(device, nameof(device), false);
            this.SetValue(device.CreateConnection(false), value);
        }

        void IPlcValue.SetValue(IPlcDevice device, object value)
        {
            this.SetValue(device, (T) value);
        }

        public void SetValue(PlcDeviceConnection connection)
        {
            this.SetValue(connection, this.Value);
        }

        public void SetValue(PlcDeviceConnection connection, T value)
        {
            ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);
            this.ValidateValue(value);
            this.SetValueCore(connection, value);
        }

        void IPlcValue.SetValue(PlcDeviceConnection connection, object value)
        {
            this.SetValue(connection, (T) value);
        }

        /// <summary>
        /// Null is valid for class types; otherwise the runtime type must be the type's
        /// FrameworkType or a subclass of it.
        /// </summary>
        public virtual bool IsValidType(object value)
        {
            if (value == null)
            {
                return !typeof(T).IsValueType;
            }
            return value is T;
        }

        public virtual bool IsValidValue(object value)
        {
            return value != null && this.IsValidType(value);
        }

        public void ValidateValue(object value)
        {
            if (!this.IsValidValue(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        public IPlcValue Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber, 0);
        }

        public IPlcValue Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber, 0);
        }

        /// <summary>
        /// Only a value whose type has an absolute address can move; the new address is the old
        /// one shifted by the offsets.
        /// </summary>
        public IPlcValue Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            if (!this.type.IsAbsolute)
            {
                throw new InvalidOperationException();
            }
            return this.RelocateCore(this.type.Address.Offset(operandNumber, byteNumber, bitNumber));
        }

        public IPlcValue Relocate(PlcAddress address)
        {
            ArgumentGuard.ValidateNotNull(address, nameof(address), false);
            return this.RelocateCore(address);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return this.Relocate(operandNumber, byteNumber, bitNumber);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
        {
            return this.Relocate(address);
        }

        public override string ToString()
        {
            if (this.type.Name == this.name)
            {
                return string.Format("{0} = {1}", this.type.Identity, this.Value);
            }
            return string.Format("{0} [{1}] = {2}", this.type, this.name, this.Value);
        }

        protected abstract T GetValueCore(PlcDeviceConnection connection);

        protected abstract IPlcValue RelocateCore(PlcAddress address);

        protected abstract void SetValueCore(PlcDeviceConnection connection, T value);

        protected virtual void OnChanged(T oldValue, T newValue)
        {
            this.changedTyped?.Invoke(this, new ValueChangedEventArgs<T>(oldValue, newValue));
            this.changed?.Invoke(this, new ValueChangedEventArgs(oldValue, newValue));
        }
    }

    /// <summary>
    /// Old and new value of a change.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object NewValue { get; }

        public object OldValue { get; }
    }

    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T NewValue { get; }

        public T OldValue { get; }
    }
}
