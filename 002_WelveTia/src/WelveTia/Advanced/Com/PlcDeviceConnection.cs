/*
 * Wraps an inner Welrator.Advanced.PlcDeviceConnection so COM clients can drive it. Every property
 * forwards to the inner connection, and every public operation checks the license, validates the
 * address where it takes one, then delegates. The constructor subscribes private handlers to the
 * inner connection's lifecycle events, and each handler re-raises the matching COM event with this
 * wrapper as sender. Typed reads and writes convert between inner types and COM-friendly ones
 * through ValueConverter, such as char to string and TimeSpan to DateTime. Batch methods turn
 * PlcValue or PlcType items into inner variables, read or write them in one inner call, and map
 * results back by position.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

/// <summary>
/// The class is abstract and its constructor is internal, so instances come only from derived types
/// inside this assembly. With ClassInterfaceType.None, COM clients reach members through
/// IPlcDeviceConnection and events through IPlcDeviceConnectionEvents.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcDeviceConnectionEvents))]
[Description("Represents a connection to a programmable logic controller (PLC). It cannot be created with New; use CreateConnection of a device, for example WelratorDevice.CreateConnection.")]
[Guid("D07155B8-C33F-4CCE-AE88-E89A796C4FA4")]
[ProgId("IPS7Adv.PlcDeviceConnection")]
[ComVisible(true)]
public abstract class PlcDeviceConnection : IPlcDeviceConnection
{
    /// <summary>
    /// Inner connection that every property, read and write forwards to. The constructor sets it
    /// and nothing reassigns it, so the members use it without null checks.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Welrator.Advanced.PlcDeviceConnection? connection;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcDevice device;

    /// <summary>
    /// Wrapper around the inner connection's Status. It is created once in the constructor, so
    /// Status returns the same PlcStatus object on every call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcStatus? status;

    /// <summary>
    /// COM-facing events, which ComSourceInterfaces exposes as connection points. Each one is
    /// raised only by the matching On* handler below and never directly by the wrapper's own
    /// methods.
    /// </summary>
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Closed;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Closing;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Connected;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Connecting;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Disconnected;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Faulted;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Opened;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComEventHandler? Opening;

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event PlcDeviceConnectionStateChangedEventHandler? StateChanged;

    /// <summary>
    /// The timeout and break-detection properties keep no state of their own. Reads and writes go
    /// straight to the inner connection, so a value set through either object is seen by both.
    /// </summary>
    public int BreakDetectionTimeout
    {
        get
        {
            return connection.BreakDetectionTimeout;
        }
        set
        {
            connection.BreakDetectionTimeout = value;
        }
    }

    public int ConnectTimeout
    {
        get
        {
            return connection.ConnectTimeout;
        }
        set
        {
            connection.ConnectTimeout = value;
        }
    }

    public IPlcDevice Device => device;

    public bool IsConnected => connection.IsConnected;

    public int ReceiveTimeout
    {
        get
        {
            return connection.ReceiveTimeout;
        }
        set
        {
            connection.ReceiveTimeout = value;
        }
    }

    /// <summary>
    /// Casts the inner state to the COM enum by numeric value, so the mapping holds only while both
    /// enums keep the same member values.
    /// </summary>
    public PlcDeviceConnectionState State => (PlcDeviceConnectionState)connection.State;

    public PlcStatus Status => status;

    public int TransmitTimeout
    {
        get
        {
            return connection.TransmitTimeout;
        }
        set
        {
            connection.TransmitTimeout = value;
        }
    }

    public bool UseBreakDetection
    {
        get
        {
            return connection.UseBreakDetection;
        }
        set
        {
            connection.UseBreakDetection = value;
        }
    }

    internal PlcDeviceConnection(Welrator.Advanced.PlcDeviceConnection innerConnection, IPlcDevice plcDevice)
    {
        // Both arguments are checked before any field is set or any event subscribed, so a null
        // argument leaves no partly wired object.
        ArgumentGuard.ValidateNotNull(innerConnection, StringTable.GetString(1156720439), false);
        ArgumentGuard.ValidateNotNull(plcDevice, StringTable.GetString(1156720309), false);
        connection = innerConnection;
        device = plcDevice;
        // Status is wrapped here once and is not refreshed later by this class.
        status = new PlcStatus(connection.Status);
        // Each inner lifecycle event is routed to the private handler of the same name.
        // StateChanged also gets its BoundsEventArgs wrapped for COM.
        connection.Closed += new EventHandler(OnClosed);
        connection.Closing += new EventHandler(OnClosing);
        connection.Connected += new EventHandler(OnConnected);
        connection.Connecting += new EventHandler(OnConnecting);
        connection.Disconnected += new EventHandler(OnDisconnected);
        connection.Faulted += new EventHandler(OnFaulted);
        connection.Opened += new EventHandler(OnOpened);
        connection.Opening += new EventHandler(OnOpening);
        connection.StateChanged += new EventHandler<BoundsEventArgs>(OnStateChanged);
    }

    /// <summary>
    /// The finalizer passes disposing false, which skips the inner connection, because a finalizer
    /// must not touch other managed objects that may already have been finalized.
    /// </summary>
    ~PlcDeviceConnection()
    {
        Dispose(disposing: false);
    }

    /// <summary>
    /// Lets code in the same assembly reach the wrapped connection without exposing it to COM.
    /// </summary>
    internal Welrator.Advanced.PlcDeviceConnection InnerConnection()
    {
        return connection;
    }

    public void Close()
    {
        connection.Close();
    }

    public void Connect()
    {
        CheckLicense();
        connection.Connect();
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        // Suppressing finalization after an explicit dispose keeps the finalizer from calling
        // Dispose(false) later.
        GC.SuppressFinalize(this);
    }

    public void Open()
    {
        CheckLicense();
        connection.Open();
    }

    /// <summary>
    /// Runs at the start of Connect, Open and every read and write, before the inner connection is
    /// used, so a throwing check stops the call before any device traffic. Batch methods run it
    /// once per batch. Close, Dispose and the properties skip it.
    /// </summary>
    private void CheckLicense()
    {
        LicenseManager2.RegisterWithException(this, Array.Empty<PlcRuleBase>());
    }

    /// <summary>
    /// Only the disposing path releases the inner connection. The wrapper keeps no disposed flag,
    /// so each call forwards to the inner Dispose again.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            connection.Dispose();
        }
    }

    /// <summary>
    /// Parses the address only to reject malformed input. The parsed value is discarded and the
    /// original string is returned, so the inner connection parses it again. A string that fails
    /// PlcAddress2.TryParse throws ArgumentException, with the address in its message, before any
    /// inner read or write.
    /// </summary>
    private static string ValidateAddress(string address)
    {
        if (!PlcAddress2.TryParse(address, out var parsedAddress))
        {
            throw new ArgumentException(string.Format(StringTable.GetString(1156720210), address), StringTable.GetString(1156720246));
        }
        return address;
    }

    /// <summary>
    /// Each handler drops the inner sender and passes this instead, so COM clients see the wrapper
    /// they subscribed to. Sender is passed by ref because ComEventHandler takes it that way.
    /// </summary>
    private void OnClosed(object? sender, EventArgs args)
    {
        sender = this;
        this.Closed?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnClosing(object? sender, EventArgs args)
    {
        sender = this;
        this.Closing?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnConnected(object? sender, EventArgs args)
    {
        sender = this;
        this.Connected?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnConnecting(object? sender, EventArgs args)
    {
        sender = this;
        this.Connecting?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnDisconnected(object? sender, EventArgs args)
    {
        sender = this;
        this.Disconnected?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnFaulted(object? sender, EventArgs args)
    {
        sender = this;
        this.Faulted?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnOpened(object? sender, EventArgs args)
    {
        sender = this;
        this.Opened?.Invoke(ref sender, ComEventArgs.Empty);
    }

    private void OnOpening(object? sender, EventArgs args)
    {
        sender = this;
        this.Opening?.Invoke(ref sender, ComEventArgs.Empty);
    }

    /// <summary>
    /// Wraps the inner BoundsEventArgs so COM clients read the old and new state as
    /// PlcDeviceConnectionState values.
    /// </summary>
    private void OnStateChanged(object? sender, BoundsEventArgs args)
    {
        sender = this;
        this.StateChanged?.Invoke(ref sender, new PlcDeviceConnectionStateChangedEventArgs(args));
    }

    public bool ReadBoolean(string address)
    {
        CheckLicense();
        return connection.ReadBoolean(ValidateAddress(address));
    }

    /// <summary>
    /// Array reads use the inner overload that takes a count. The wrapper does not check count
    /// itself.
    /// </summary>
    public bool[] ReadBooleanArray(string address, int count)
    {
        CheckLicense();
        return connection.ReadBoolean(ValidateAddress(address), count);
    }

    public byte ReadByte(string address)
    {
        CheckLicense();
        return connection.ReadByte(ValidateAddress(address));
    }

    public byte[] ReadByteArray(string address, int count)
    {
        CheckLicense();
        return connection.ReadByte(ValidateAddress(address), count);
    }

    /// <summary>
    /// The char that is read goes back to COM as a string through ValueConverter.CharToString.
    /// ReadCharArray does the same for each element.
    /// </summary>
    public string ReadChar(string address)
    {
        CheckLicense();
        return ValueConverter.CharToString(connection.ReadChar(ValidateAddress(address)));
    }

    public string[] ReadCharArray(string address, int count)
    {
        CheckLicense();
        return ValueConverter.CharsToStrings(connection.ReadChar(ValidateAddress(address), count));
    }

    public DateTime ReadDate(string address)
    {
        CheckLicense();
        return connection.ReadDate(ValidateAddress(address));
    }

    public DateTime ReadDateTime(string address)
    {
        CheckLicense();
        return connection.ReadDateTime(ValidateAddress(address));
    }

    public double ReadDouble(string address)
    {
        CheckLicense();
        return connection.ReadDouble(ValidateAddress(address));
    }

    public double[] ReadDoubleArray(string address, int count)
    {
        CheckLicense();
        return connection.ReadDouble(ValidateAddress(address), count);
    }

    public short ReadInt16(string address)
    {
        CheckLicense();
        return connection.ReadInt16(ValidateAddress(address));
    }

    public short[] ReadInt16Array(string address, int count)
    {
        CheckLicense();
        return connection.ReadInt16(ValidateAddress(address), count);
    }

    public int ReadInt32(string address)
    {
        CheckLicense();
        return connection.ReadInt32(ValidateAddress(address));
    }

    public int[] ReadInt32Array(string address, int count)
    {
        CheckLicense();
        return connection.ReadInt32(ValidateAddress(address), count);
    }

    public float ReadReal(string address)
    {
        CheckLicense();
        return connection.ReadReal(ValidateAddress(address));
    }

    public float[] ReadRealArray(string address, int count)
    {
        CheckLicense();
        return connection.ReadReal(ValidateAddress(address), count);
    }

    /// <summary>
    /// S5TIME is read as a TimeSpan and handed to COM as a DateTime by ValueConverter.ToDateTime.
    /// WriteS5Time converts back with ValueConverter.ToTimeSpan.
    /// </summary>
    public DateTime ReadS5Time(string address)
    {
        CheckLicense();
        return ValueConverter.ToDateTime(connection.ReadS5Time(ValidateAddress(address)));
    }

    /// <summary>
    /// When no length is given, 254 is passed to the inner read.
    /// </summary>
    public string ReadString(string address, int length = 254)
    {
        CheckLicense();
        return connection.ReadString(ValidateAddress(address), length);
    }

    public DateTime ReadTime(string address)
    {
        CheckLicense();
        return ValueConverter.ToDateTime(connection.ReadTime(ValidateAddress(address)));
    }

    /// <summary>
    /// Casting TotalMilliseconds to int drops the fraction. A time of 1.5 ms returns 1.
    /// </summary>
    public int ReadTimeInMilliseconds(string address)
    {
        CheckLicense();
        return (int)connection.ReadTime(ValidateAddress(address)).TotalMilliseconds;
    }

    /// <summary>
    /// The time of day becomes a DateTime through ValueConverter.AddEpoch. WriteTimeOfDay reverses
    /// this with ValueConverter.GetTimeOfDay.
    /// </summary>
    public DateTime ReadTimeOfDay(string address)
    {
        CheckLicense();
        return ValueConverter.AddEpoch(connection.ReadTimeOfDay(ValidateAddress(address)));
    }

    /// <summary>
    /// Reads a single value through the batch path. It wraps the raw variable in a one-element
    /// array, takes element 0 of the result, and lets the PlcValue convert that back.
    /// </summary>
    public object? ReadValue(PlcValue value)
    {
        ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);
        CheckLicense();
        object rawValue = connection.ReadValues(new IPlcVariable[1] { value.GetRawValue() })[0];
        return value.FromRawValue(rawValue);
    }

    /// <summary>
    /// Results are matched to inputs by position: result i is converted by values[i]. This requires
    /// the inner ReadValues to return one result per variable, in input order. A null element in
    /// values throws NullReferenceException at GetRawValue before anything is read.
    /// </summary>
    public object?[] ReadValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values)
    {
        ArgumentGuard.ValidateNotNull(values, StringTable.GetString(1156720227), true);
        CheckLicense();
        int resultIndex;
        int valueIndex = default(int);
        IPlcVariable[] variables = new IPlcVariable[values.Length];
        for (valueIndex = 0; valueIndex < values.Length; valueIndex++)
        {
            PlcValue plcValue = values[valueIndex];
            variables[valueIndex] = plcValue.GetRawValue();
        }
        object?[] array = connection.ReadValues(variables);
        for (resultIndex = 0; resultIndex < array.Length; resultIndex++)
        {
            array[resultIndex] = values[resultIndex].FromRawValue(array[resultIndex]);
        }
        return array;
    }

    /// <summary>
    /// Copies the collection to an array so it can be passed by ref. The license check happens
    /// inside ReadValues.
    /// </summary>
    public object?[] ReadValuesUsingCollection(PlcValueCollection values)
    {
        ArgumentGuard.ValidateNotNull(values, StringTable.GetString(1156720227), true);
        PlcValue[] valueArray = values.ToArray();
        return ReadValues(ref valueArray);
    }

    /// <summary>
    /// Builds one PlcTag per PlcType and reads them all in one inner call. Each raw result is then
    /// passed through ValueConverter.ToCompatibleValue so COM can carry it.
    /// </summary>
    public object?[] ReadValuesUsingTypes([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcType[] types)
    {
        ArgumentGuard.ValidateNotNull(types, StringTable.GetString(1156720238), true);
        CheckLicense();
        int typeIndex;
        int resultIndex = default(int);
        PlcTag[] tags = new PlcTag[types.Length];
        for (typeIndex = 0; typeIndex < types.Length; typeIndex++)
        {
            PlcType plcType = types[typeIndex];
            tags[typeIndex] = plcType.GetTypeInfo();
        }
        object?[] array = connection.ReadValues(tags);
        for (resultIndex = 0; resultIndex < array.Length; resultIndex++)
        {
            array[resultIndex] = ValueConverter.ToCompatibleValue(array[resultIndex]);
        }
        return array;
    }

    public void WriteBoolean(string address, bool value)
    {
        CheckLicense();
        connection.WriteBoolean(ValidateAddress(address), value);
    }

    /// <summary>
    /// Array parameters are ref to match the COM SafeArray signature. The method never reassigns
    /// them.
    /// </summary>
    public void WriteBooleanArray(string address, ref bool[] values)
    {
        CheckLicense();
        connection.WriteBoolean(ValidateAddress(address), values);
    }

    public void WriteByte(string address, byte value)
    {
        CheckLicense();
        connection.WriteByte(ValidateAddress(address), value);
    }

    public void WriteByteArray(string address, ref byte[] values)
    {
        CheckLicense();
        connection.WriteByte(ValidateAddress(address), values);
    }

    /// <summary>
    /// Only the character that ValueConverter.FirstChar takes from value is written.
    /// </summary>
    public void WriteChar(string address, string value)
    {
        CheckLicense();
        connection.WriteChar(ValidateAddress(address), ValueConverter.FirstChar(value));
    }

    public void WriteCharArray(string address, ref string[] values)
    {
        CheckLicense();
        connection.WriteChar(ValidateAddress(address), ValueConverter.StringsToChars(values));
    }

    public void WriteDate(string address, DateTime value)
    {
        CheckLicense();
        connection.WriteDate(ValidateAddress(address), value);
    }

    public void WriteDateTime(string address, DateTime value)
    {
        CheckLicense();
        connection.WriteDateTime(ValidateAddress(address), value);
    }

    public void WriteDouble(string address, double value)
    {
        CheckLicense();
        connection.WriteDouble(ValidateAddress(address), value);
    }

    public void WriteDoubleArray(string address, ref double[] values)
    {
        CheckLicense();
        connection.WriteDouble(ValidateAddress(address), values);
    }

    public void WriteInt16(string address, short value)
    {
        CheckLicense();
        connection.WriteInt16(ValidateAddress(address), value);
    }

    public void WriteInt16Array(string address, ref short[] values)
    {
        CheckLicense();
        connection.WriteInt16(ValidateAddress(address), values);
    }

    public void WriteInt32(string address, int value)
    {
        CheckLicense();
        connection.WriteInt32(ValidateAddress(address), value);
    }

    public void WriteInt32Array(string address, ref int[] values)
    {
        CheckLicense();
        connection.WriteInt32(ValidateAddress(address), values);
    }

    public void WriteReal(string address, float value)
    {
        CheckLicense();
        connection.WriteReal(ValidateAddress(address), value);
    }

    public void WriteRealArray(string address, ref float[] values)
    {
        CheckLicense();
        connection.WriteReal(ValidateAddress(address), values);
    }

    public void WriteS5Time(string address, DateTime value)
    {
        CheckLicense();
        connection.WriteS5Time(ValidateAddress(address), ValueConverter.ToTimeSpan(value));
    }

    public void WriteString(string address, string value)
    {
        CheckLicense();
        connection.WriteString(ValidateAddress(address), value);
    }

    public void WriteTime(string address, DateTime value)
    {
        CheckLicense();
        connection.WriteTime(ValidateAddress(address), ValueConverter.ToTimeSpan(value));
    }

    /// <summary>
    /// The int is taken as milliseconds, so 1500 becomes a TimeSpan of 1.5 seconds before the
    /// write.
    /// </summary>
    public void WriteTimeInMilliseconds(string address, int value)
    {
        CheckLicense();
        connection.WriteTime(ValidateAddress(address), TimeSpan.FromMilliseconds(value));
    }

    public void WriteTimeOfDay(string address, DateTime value)
    {
        CheckLicense();
        connection.WriteTimeOfDay(ValidateAddress(address), ValueConverter.GetTimeOfDay(value));
    }

    /// <summary>
    /// Writes one value as a one-element batch through the inner WriteValues.
    /// </summary>
    public void WriteValue(PlcValue value)
    {
        ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);
        CheckLicense();
        connection.WriteValues(new IPlcVariable[1] { value.GetRawValue() });
    }

    /// <summary>
    /// All values are converted before the single inner write, so a null element throws before
    /// anything reaches the device.
    /// </summary>
    public void WriteValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values)
    {
        ArgumentGuard.ValidateNotNull(values, StringTable.GetString(1156720227), true);
        CheckLicense();
        IPlcVariable[] array = new IPlcVariable[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            PlcValue plcValue = values[i];
            array[i] = plcValue.GetRawValue();
        }
        connection.WriteValues(array);
    }

    /// <summary>
    /// Copies the collection to an array so it can be passed by ref. The license check happens
    /// inside WriteValues.
    /// </summary>
    public void WriteValuesUsingCollection(PlcValueCollection values)
    {
        ArgumentGuard.ValidateNotNull(values, StringTable.GetString(1156720227), true);
        PlcValue[] valueArray = values.ToArray();
        WriteValues(ref valueArray);
    }
}
