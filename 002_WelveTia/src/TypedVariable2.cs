/*
 * Base for process variables. Each keeps a local copy of a typed controller value, reads and
 * writes it through a device connection, and notifies a typed and an untyped set of listeners of
 * changes. Reads and writes go through ReadCore and WriteCore, which flag the operation and call
 * the overridable ReadFromDevice or WriteToDevice. Both then store the result through
 * StoreValue(T), the single path that validates, stores and raises a change. Between
 * BeginInit and EndInit, incoming values and change notifications are held as pending. The
 * outermost EndInit applies them. Child views for indexes or sub-addresses come from the
 * subclass's CreateView.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Welrator.Advanced;

internal abstract class TypedVariable2<T> : IPlcObservable<T>, IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize
{
    /// <summary>
    /// Untyped listeners receive the old and new values boxed in an ObjectPair.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ErrorEventHandler untypedChanged;

    /// <summary>
    /// Pending notifications recorded during initialization instead of being raised; only the
    /// latest change is kept, FlushPending delivers it and ClearPending drops it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObjectPair pendingUntypedChange;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ValueChangedHandler<T> valueChanged;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ValueChangedArgs<T> pendingChange;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string description;

    /// <summary>
    /// Separates "a pending value was stored" from the field's default, since default(T) can itself
    /// be a pending value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasPendingValue;

    /// <summary>
    /// Nesting depth of BeginInit calls; only the EndInit that brings it back to 0 applies the
    /// pending value.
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
    private TrimmedName name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T pendingValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OperationStatus status;

    /// <summary>
    /// Not the process value: GetValue() and SetValue(object) read and write only this field.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcTag type;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T value;

    protected abstract IPlcVariable CreateView(PlcAddress2 address);

    protected TypedVariable2(PlcTag type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.Get(1156722021), false);
        this.type = type;
        this.name = type.Name;
        // The type's default instance becomes the starting value only when it is a T; otherwise
        // default(T) is used. CreateInstance is called once for the check and again for the value.
        if (type.CreateInstance() is T)
        {
            this.value = (T)type.CreateInstance();
        }
        else
        {
            this.value = default(T);
        }
        this.status = new OperationStatus();
    }

    /// <summary>
    /// Replaces the starting value taken from the type with the given one.
    /// </summary>
    protected TypedVariable2(PlcTag type, T value) : this(type)
    {
        this.value = value;
    }

    /// <summary>
    /// Passes default(T) on, so the type's default instance is replaced by default(T); for an int
    /// variable the start value is then 0 whatever the type creates.
    /// </summary>
    protected TypedVariable2(PlcTag type, TrimmedName name) : this(type, name, default(T))
    {
    }

    protected TypedVariable2(PlcTag type, TrimmedName name, T value) : this(type, value)
    {
        ArgumentGuard.ValidateNotNull(name, StringTable.Get(1156718983), false);
        // The type's name, set by the base constructor, is replaced by this required explicit
        // name.
        this.name = name;
    }

    public void AddChangedHandler(ValueChangedHandler<T> handler)
    {
        this.valueChanged += handler;
    }

    public void RemoveChangedHandler(ValueChangedHandler<T> handler)
    {
        this.valueChanged -= handler;
    }

    void IPlcVariable.AddChangedHandler(ErrorEventHandler handler)
    {
        this.untypedChanged += handler;
    }

    void IPlcVariable.RemoveChangedHandler(ErrorEventHandler handler)
    {
        this.untypedChanged -= handler;
    }

    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            this.description = value;
        }
    }

    public TrimmedName Name
    {
        get
        {
            return this.name;
        }
    }

    public OperationStatus Status
    {
        get
        {
            return this.status;
        }
    }

    public virtual object GetValue()
    {
        return this.tag;
    }

    public virtual void SetValue(object value)
    {
        this.tag = value;
    }

    public PlcTag Type
    {
        get
        {
            return this.type;
        }
    }

    public virtual T GetInitialValue()
    {
        return this.GetCurrentValue();
    }

    /// <summary>
    /// While initializing, the value is only stored as pending, with no checks; it is skipped only
    /// when both the current and the pending value already equal it. Otherwise an equal value is
    /// ignored, and a different one must be non-null and of the variable's CLR type before it is
    /// stored and a change is raised with the old value.
    /// </summary>
    public virtual void StoreValue(T newValue)
    {
        T current = this.value;
        T pending = this.pendingValue;
        if (this.isInitializing)
        {
            if (!object.Equals(current, newValue) || !object.Equals(pending, newValue))
            {
                this.pendingValue = newValue;
                this.hasPendingValue = true;
                return;
            }
        }
        else if (!object.Equals(current, newValue))
        {
            ArgumentGuard.ValidateNotNull(newValue, StringTable.Get(1156718909), false);
            this.ValidateValue(newValue);
            this.SetCurrentValue(newValue);
            this.RaiseChange(current, newValue);
        }
    }

    object IPlcVariable.GetInitialValue()
    {
        return this.GetInitialValue();
    }

    void IPlcVariable.StoreValue(object value)
    {
        // A value that isn't a T fails at this cast, before any validation runs.
        this.StoreValue((T)value);
    }

    internal bool IsReading()
    {
        return this.isReading;
    }

    internal bool IsWriting()
    {
        return this.isWriting;
    }

    protected bool IsInitializing()
    {
        return this.isInitializing;
    }

    /// <summary>
    /// A null variable converts to default(T) instead of throwing.
    /// </summary>
    public static explicit operator T(TypedVariable2<T> variable)
    {
        if (variable == null)
        {
            return default(T);
        }
        return variable.GetInitialValue();
    }

    void ISupportInitialize.BeginInit()
    {
        // OnBeginInit runs before the depth is raised, so an override sees the state from before
        // this call.
        this.OnBeginInit();
        Interlocked.Increment(ref this.initCount);
        this.isInitializing = true;
    }

    void ISupportInitialize.EndInit()
    {
        // Nested BeginInit/EndInit pairs are allowed; an inner EndInit only lowers the count.
        if (Interlocked.Decrement(ref this.initCount) == 0)
        {
            try
            {
                if (this.hasPendingValue)
                {
                    // The pending value passes the same null and type checks as a direct set.
                    // isInitializing stays true until the finally block, so RaiseChange here
                    // records the change as pending instead of raising it.
                    T current = this.value;
                    if (!object.Equals(current, this.pendingValue))
                    {
                        ArgumentGuard.ValidateNotNull(this.pendingValue, StringTable.Get(1156718909), false);
                        this.ValidateValue(this.pendingValue);
                        this.SetCurrentValue(this.pendingValue);
                        this.RaiseChange(current, this.pendingValue);
                    }
                }
                this.OnEndInit();
            }
            finally
            {
                // Cleared even when validation throws, so a rejected pending value is dropped and
                // the variable still leaves initialization.
                this.hasPendingValue = false;
                this.isInitializing = false;
            }
        }
    }

    public T GetValue(IPlcDevice2 device)
    {
        ArgumentGuard.ValidateNotNull(device, StringTable.Get(1156720309), false);
        // Reads through the connection returned by the device's CreateConnection(false).
        return this.ReadCore(device.CreateConnection(false));
    }

    object IPlcVariable.GetValue(IPlcDevice2 device)
    {
        return this.GetValue(device);
    }

    public T GetValue(PlcDeviceConnection connection)
    {
        return this.ReadCore(connection);
    }

    object IPlcVariable.GetValue(PlcDeviceConnection connection)
    {
        return this.GetValue(connection);
    }

    public virtual bool IsValidValue(object value)
    {
        // Null is valid only for class-typed variables. Otherwise the runtime type must equal the
        // tag's CLR type or derive from it; an interface CLR type never matches, because
        // IsSubclassOf ignores interfaces.
        if (value == null)
        {
            return this.Type.IsClassType();
        }
        return value.GetType() == this.type.GetClrType() || value.GetType().IsSubclassOf(this.Type.GetClrType());
    }

    public virtual bool IsValidType(object value)
    {
        // Stricter than IsValidValue: null is always rejected, even for class types, and
        // ValidateValue uses this check.
        return value != null && this.IsValidValue(value);
    }

    public IPlcVariable GetChild(int index)
    {
        return this.GetChild(index, 0);
    }

    IPlcIndexable IPlcIndexable.GetChild(int index)
    {
        return this.GetChild(index);
    }

    public IPlcVariable GetChild(int index, int index2)
    {
        return this.GetChild(index, index2, 0);
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int index2)
    {
        return this.GetChild(index, index2);
    }

    public IPlcVariable GetChild(int index, int index2, int index3)
    {
        // The one- and two-index overloads end here with the missing indexes set to 0; for
        // example, GetChild(3) becomes Offset(3, 0, 0). Only directly addressable types can be
        // indexed.
        if (!this.type.IsDirectlyAddressable())
        {
            throw new InvalidOperationException(ResourceStrings.GetLocalizedText3());
        }
        return this.CreateView(this.type.Create().Offset(index, index2, index3));
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int index2, int index3)
    {
        return this.GetChild(index, index2, index3);
    }

    public IPlcVariable GetChild(PlcAddress2 address)
    {
        ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156720086), false);
        // The given address must carry the same data type as this variable's own address; it is
        // then handed to CreateView as it is.
        if (this.type.Create().GetDataType() != address.GetDataType())
        {
            throw new ArgumentException(StringTable.Get(1156710969));
        }
        return this.CreateView(address);
    }

    IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 address)
    {
        return this.GetChild(address);
    }

    public void SetValueOn(IPlcDevice2 device)
    {
        // Pushes the value from GetInitialValue, which by default is the local copy, to the
        // device.
        this.SetValueOn(device, this.GetInitialValue());
    }

    public void SetValueOn(IPlcDevice2 device, T value)
    {
        ArgumentGuard.ValidateNotNull(device, StringTable.Get(1156720309), false);
        this.WriteCore(device.CreateConnection(false), value);
    }

    void IPlcVariable.SetValueOn(IPlcDevice2 device, object value)
    {
        this.SetValueOn(device, (T)value);
    }

    public void SetValueOnConnection(PlcDeviceConnection connection)
    {
        this.WriteCore(connection, this.GetInitialValue());
    }

    public void SetValueOnConnection(PlcDeviceConnection connection, T value)
    {
        this.WriteCore(connection, value);
    }

    void IPlcVariable.SetValueOnConnection(PlcDeviceConnection connection, object value)
    {
        this.SetValueOnConnection(connection, (T)value);
    }

    public override string ToString()
    {
        // A null value is shown as placeholder text. When the variable keeps the type's own name,
        // the text uses the type's source; otherwise it uses the type's full text.
        object current = this.GetInitialValue();
        if (current == null)
        {
            current = StringTable.Get(1156722512);
        }
        if (this.type.Name == this.name)
        {
            return string.Format(StringTable.Get(1156722501), this.type.GetSource(), this.name, current);
        }
        return string.Format(StringTable.Get(1156722559), this.type.ToString(), this.name, current);
    }

    public void ValidateValue(object value)
    {
        if (!this.IsValidType(value))
        {
            throw new ArgumentException(StringTable.Get(1156710787), StringTable.Get(1156710821));
        }
    }

    internal void ClearPending()
    {
        this.pendingChange = null;
        this.pendingUntypedChange = null;
    }

    internal void FlushPending()
    {
        // Snapshots and clears the pending changes before raising them, so a change recorded by a
        // handler isn't wiped afterwards; typed listeners run before untyped ones.
        ValueChangedArgs<T> change = this.pendingChange;
        ObjectPair untypedChange = this.pendingUntypedChange;
        this.ClearPending();
        if (change != null)
        {
            this.OnValueChanged(change);
        }
        if (untypedChange != null)
        {
            this.OnChanged(untypedChange);
        }
    }

    protected virtual void OnBeginInit()
    {
    }

    protected virtual void OnEndInit()
    {
    }

    protected virtual T GetCurrentValue()
    {
        return this.value;
    }

    protected virtual T ReadFromDevice(PlcDeviceConnection connection)
    {
        ArgumentGuard.ValidateNotNull(connection, StringTable.Get(1156722088), false);
        // The value read goes through StoreValue(T), so it is validated and raises a change
        // when it differs from the local copy; the result is then taken from GetInitialValue.
        this.StoreValue(connection.ReadValue<T>((PlcValue2)this.type.Create()));
        return this.GetInitialValue();
    }

    protected virtual void OnValueChanged(ValueChangedArgs<T> e)
    {
        if (this.valueChanged != null)
        {
            this.valueChanged(this, e);
        }
    }

    protected virtual void OnChanged(ObjectPair e)
    {
        if (this.untypedChanged != null)
        {
            this.untypedChanged(this, e);
        }
    }

    protected virtual void RaiseChange(T oldValue, T newValue)
    {
        // While initializing, only the latest change is kept and nothing is raised; otherwise
        // typed listeners are notified before untyped ones.
        if (this.isInitializing)
        {
            this.pendingChange = new ValueChangedArgs<T>(oldValue, newValue);
            this.pendingUntypedChange = new ObjectPair(oldValue, newValue);
            return;
        }
        this.OnValueChanged(new ValueChangedArgs<T>(oldValue, newValue));
        this.OnChanged(new ObjectPair(oldValue, newValue));
    }

    protected virtual void SetCurrentValue(T value)
    {
        this.value = value;
    }

    protected virtual void WriteToDevice(PlcDeviceConnection connection, T value)
    {
        ArgumentGuard.ValidateNotNull(connection, StringTable.Get(1156722088), false);
        // The value is validated before the write and stored locally only after WriteValue
        // returns, so a failed write leaves the local copy and the listeners untouched.
        this.ValidateValue(value);
        connection.WriteValue<T>((PlcValue2)this.type.Create(), value);
        this.StoreValue(value);
    }

    private T ReadCore(PlcDeviceConnection connection)
    {
        try
        {
            // The flag is true only for the duration of the read and is reset even when the read
            // throws; IsReading exposes it.
            this.isReading = true;
            return this.ReadFromDevice(connection);
        }
        finally
        {
            this.isReading = false;
        }
    }

    private void WriteCore(PlcDeviceConnection connection, T value)
    {
        try
        {
            // Same pattern as ReadCore: isWriting is reset in the finally block even when the
            // write throws.
            this.isWriting = true;
            this.WriteToDevice(connection, value);
        }
        finally
        {
            this.isWriting = false;
        }
    }
}
