/*
 * Base for a typed PLC variable that keeps a local value and moves it to and from a device. Every
 * change goes through the Value setter, which validates the value, stores it through
 * SetStoredValue and raises the typed then the untyped Changed events; GetValueCore and SetValueCore
 * also end by assigning Value, so device reads and writes raise the same events. Between BeginInit
 * and the matching final EndInit, assignments are queued in pendingValue and applied once at the
 * end. ReadCore and WriteCore flag the operation in progress for IsReading and IsWriting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using PlcAccess;

namespace WelveTia.Advanced
{
    public abstract class PlcValue<T0> : IPlcValue<T0>, IPlcValue, IPlcStatusProvider, IPlcEntity, IPlcSymbol, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize
    {
        /// <summary>
        /// Handlers for the untyped Changed event, which always fires after the typed Changed
        /// handlers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler changed;

        /// <summary>
        /// This and pendingChanging hold the event arguments that NotifyValueChanged stores during
        /// initialization; RaisePendingEvents fires and clears them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventArgs pendingChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventHandler<T0> changing;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueChangedEventArgs<T0> pendingChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;

        /// <summary>
        /// Set when an assignment is queued during initialization; only then does EndInit apply
        /// pendingValue.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasPendingValue;

        /// <summary>
        /// Nesting depth of BeginInit calls, changed with Interlocked; EndInit does its work only
        /// when this returns to zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int initCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isReading;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInitializing;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isWriting;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcName name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T0 pendingValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcStatus status;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcType type;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T0 value;

        protected abstract IPlcValue RelocateCore(PlcAddress address);

        /// <summary>
        /// The variable takes its name from the type, and its starting value from the type's
        /// DefaultValue when that is a T0, otherwise default(T0).
        /// </summary>
        protected PlcValue(PlcType type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
            this.type = type;
            this.name = type.Name;
            if (type.DefaultValue is T0)
                this.value = (T0)type.DefaultValue;
            else
                this.value = default(T0);
            status = new PlcStatus();
        }

        /// <summary>
        /// Runs the type-only constructor first, so name and status are set, then replaces the
        /// default value with the given one without raising events.
        /// </summary>
        protected PlcValue(PlcType type, T0 value)
            : this(type)
        {
            this.value = value;
        }

        protected PlcValue(PlcType type, PlcName name)
            : this(type, name, default(T0))
        {
        }

        /// <summary>
        /// The name must be non-null here, unlike the shorter forms that inherit the type's name.
        /// </summary>
        protected PlcValue(PlcType type, PlcName name, T0 value)
            : this(type, value)
        {
            Guard2.EnsureNotNull(name, StringResources.GetString(-1445222829), false);
            this.name = name;
        }

        public event ValueChangedEventHandler<T0> Changed
        {
            add { this.changing += value; }
            remove { this.changing -= value; }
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
            get { return status; }
        }

        public virtual object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public PlcType Type
        {
            get { return this.type; }
        }

        public virtual T0 Value
        {
            get
            {
                return GetStoredValue();
            }
            // Outside initialization an equal value is a no-op, so no events fire; a different
            // value must be non-null and pass ValidateValue before it is stored and announced.
            // During initialization the value is only queued, unless it already equals both the
            // current and the queued value. For example, with current 5 and nothing queued yet,
            // assigning 5 still queues it when default(T0) differs from 5.
            set
            {
                T0 oldValue = this.value;
                T0 queuedValue = pendingValue;
                if (isInitializing)
                {
                    if (!object.Equals(oldValue, value) || !object.Equals(queuedValue, value))
                    {
                        pendingValue = value;
                        this.hasPendingValue = true;
                        return;
                    }
                }
                else if (!object.Equals(oldValue, value))
                {
                    Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                    ValidateValue(value);
                    SetStoredValue(value);
                    NotifyValueChanged(oldValue, value);
                }
            }
        }

        object IPlcValue.Value
        {
            get { return Value; }
            // The cast throws when the object cannot be cast to T0.
            set { Value = (T0)value; }
        }

        internal bool IsReading()
        {
            return isReading;
        }

        internal bool IsWriting()
        {
            return this.isWriting;
        }

        protected bool IsInitializing()
        {
            return isInitializing;
        }

        /// <summary>
        /// A null variable converts to default(T0) instead of throwing.
        /// </summary>
        public static explicit operator T0(PlcValue<T0> variable)
        {
            if (variable == null)
                return default(T0);
            return variable.Value;
        }

        /// <summary>
        /// OnBeginInit runs before the counter rises, so an override sees the state as it was
        /// before this call; nested calls simply deepen the count.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            OnBeginInit();
            Interlocked.Increment(ref initCount);
            isInitializing = true;
        }

        /// <summary>
        /// Only the outermost EndInit applies the queued value, checked and validated as in the
        /// setter. isInitializing is cleared only in the finally block, so NotifyValueChanged still
        /// sees initialization here and stores the events as pending instead of raising them;
        /// OnEndInit also runs in that state. The flags are reset even when validation or OnEndInit
        /// throws.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (Interlocked.Decrement(ref initCount) == 0)
            {
                try
                {
                    if (this.hasPendingValue)
                    {
                        T0 oldValue = this.value;
                        if (!object.Equals(oldValue, pendingValue))
                        {
                            Guard2.EnsureNotNull(pendingValue, StringResources.GetString(-1445218812), false);
                            ValidateValue(pendingValue);
                            SetStoredValue(pendingValue);
                            NotifyValueChanged(oldValue, pendingValue);
                        }
                    }
                    OnEndInit();
                }
                finally
                {
                    this.hasPendingValue = false;
                    isInitializing = false;
                }
            }
        }

        /// <summary>
        /// Opens a fresh connection from the device for each call and reads through ReadCore.
        /// </summary>
        public T0 GetValue(IPlcDevice device)
        {
            Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
            return this.ReadCore(device.CreateConnection(false));
        }

        object IPlcValue.GetValue(IPlcDevice device)
        {
            return GetValue(device);
        }

        public T0 GetValue(PlcDeviceConnection connection)
        {
            return this.ReadCore(connection);
        }

        object IPlcValue.GetValue(PlcDeviceConnection connection)
        {
            return GetValue(connection);
        }

        /// <summary>
        /// A null value counts as valid for class types; otherwise the runtime type must be exactly
        /// the type's FrameworkType or a subclass of it, and implementing an interface is not
        /// enough.
        /// </summary>
        public virtual bool IsValidType(object value)
        {
            if (value == null && Type.IsClass)
                return true;
            return value.GetType() == this.type.FrameworkType || value.GetType().IsSubclassOf(Type.FrameworkType);
        }

        /// <summary>
        /// Rejects null outright, so ValidateValue never accepts null even where IsValidType would.
        /// </summary>
        public virtual bool IsValidValue(object value)
        {
            return value != null && IsValidType(value);
        }

        public IPlcValue Relocate(int numberOffset)
        {
            return Relocate(numberOffset, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int numberOffset)
        {
            return Relocate(numberOffset);
        }

        public IPlcValue Relocate(int numberOffset, int byteOffset)
        {
            return Relocate(numberOffset, byteOffset, 0);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int numberOffset, int byteOffset)
        {
            return Relocate(numberOffset, byteOffset);
        }

        /// <summary>
        /// Only variables whose type has an absolute address can move; the new address is the old
        /// one shifted by the number, byte and bit offsets, and RelocateCore builds the copy.
        /// The shorter overloads pass zero for the offsets they omit.
        /// </summary>
        public IPlcValue Relocate(int numberOffset, int byteOffset, int bitOffset)
        {
            if (!this.type.IsAbsolute)
                throw new InvalidOperationException();
            return RelocateCore(this.type.Address.Offset(numberOffset, byteOffset, bitOffset));
        }

        IPlcRelocatable IPlcRelocatable.Relocate(int numberOffset, int byteOffset, int bitOffset)
        {
            return Relocate(numberOffset, byteOffset, bitOffset);
        }

        /// <summary>
        /// The target must have the same raw type as the current address, so a byte variable cannot
        /// be moved to a word address.
        /// </summary>
        public IPlcValue Relocate(PlcAddress address)
        {
            Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
            if (this.type.Address.RawType != address.RawType)
                throw new ArgumentException(StringResources.GetString(-1445227297));
            return RelocateCore(address);
        }

        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
        {
            return Relocate(address);
        }

        /// <summary>
        /// Writes the current local Value through a new connection from the device.
        /// </summary>
        public void SetValue(IPlcDevice device)
        {
            SetValue(device, Value);
        }

        public void SetValue(IPlcDevice device, T0 value)
        {
            Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
            this.WriteCore(device.CreateConnection(false), value);
        }

        void IPlcValue.SetValue(IPlcDevice device, object value)
        {
            SetValue(device, (T0)value);
        }

        public void SetValue(PlcDeviceConnection connection)
        {
            this.WriteCore(connection, Value);
        }

        public void SetValue(PlcDeviceConnection connection, T0 value)
        {
            this.WriteCore(connection, value);
        }

        void IPlcValue.SetValue(PlcDeviceConnection connection, object value)
        {
            SetValue(connection, (T0)value);
        }

        /// <summary>
        /// A null value prints as a resource placeholder; when the variable's name equals its
        /// type's name the format uses the type's Identity, otherwise the type's ToString.
        /// </summary>
        public override string ToString()
        {
            object text = Value;
            if (text == null)
                text = StringResources.GetString(-1445219930);
            if (this.type.Name == this.name)
                return string.Format(StringResources.GetString(-1445216868), this.type.Identity, this.name, text);
            return string.Format(StringResources.GetString(-1445216854), this.type.ToString(), this.name, text);
        }

        public void ValidateValue(object value)
        {
            if (!IsValidValue(value))
                throw new ArgumentException(StringResources.GetString(-1445219977), StringResources.GetString(-1445227195));
        }

        internal void ClearPendingEvents()
        {
            this.pendingChanging = null;
            this.pendingChanged = null;
        }

        /// <summary>
        /// Both stored arguments are taken and cleared before any handler runs, so events a handler
        /// queues are kept for the next call rather than wiped; the typed Changed always fires before
        /// the untyped one.
        /// </summary>
        internal void RaisePendingEvents()
        {
            ValueChangedEventArgs<T0> changingArgs = this.pendingChanging;
            ValueChangedEventArgs changedArgs = this.pendingChanged;
            this.ClearPendingEvents();
            if (changingArgs != null)
                RaiseChanging(changingArgs);
            if (changedArgs != null)
                RaiseChanged(changedArgs);
        }

        protected virtual void OnBeginInit()
        {
        }

        protected virtual void OnEndInit()
        {
        }

        protected virtual T0 GetStoredValue()
        {
            return this.value;
        }

        /// <summary>
        /// Assigns the reading through the Value setter, so a changed reading is validated and
        /// raises events before it is returned. During initialization the setter only queues it, so
        /// the returned Value is still the stored one.
        /// </summary>
        protected virtual T0 GetValueCore(PlcDeviceConnection connection)
        {
            Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
            Value = (T0)connection.ReadValue(this.type);
            return Value;
        }

        protected virtual void RaiseChanging(ValueChangedEventArgs<T0> e)
        {
            this.changing?.Invoke(this, e);
        }

        protected virtual void RaiseChanged(ValueChangedEventArgs e)
        {
            this.changed?.Invoke(this, e);
        }

        /// <summary>
        /// During initialization the argument pair is stored rather than raised, replacing any
        /// earlier pending pair, so only the latest change is kept until RaisePendingEvents.
        /// </summary>
        protected virtual void NotifyValueChanged(T0 oldValue, T0 newValue)
        {
            if (isInitializing)
            {
                this.pendingChanging = new ValueChangedEventArgs<T0>(oldValue, newValue);
                this.pendingChanged = new ValueChangedEventArgs(oldValue, newValue);
                return;
            }
            RaiseChanging(new ValueChangedEventArgs<T0>(oldValue, newValue));
            RaiseChanged(new ValueChangedEventArgs(oldValue, newValue));
        }

        protected virtual void SetStoredValue(T0 value)
        {
            this.value = value;
        }

        /// <summary>
        /// The value is validated before the write, and the local Value is updated only after
        /// WriteValue returns, so a write that throws leaves the local value and events untouched.
        /// </summary>
        protected virtual void SetValueCore(PlcDeviceConnection connection, T0 value)
        {
            Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
            ValidateValue(value);
            connection.WriteValue(this.type, value);
            Value = value;
        }

        /// <summary>
        /// The finally block resets the flag even when the read throws.
        /// </summary>
        private T0 ReadCore(PlcDeviceConnection connection)
        {
            try
            {
                isReading = true;
                return GetValueCore(connection);
            }
            finally
            {
                isReading = false;
            }
        }

        /// <summary>
        /// As in ReadCore, the flag is reset even when the write throws.
        /// </summary>
        private void WriteCore(PlcDeviceConnection connection, T0 value)
        {
            try
            {
                this.isWriting = true;
                SetValueCore(connection, value);
            }
            finally
            {
                this.isWriting = false;
            }
        }
    }
}
