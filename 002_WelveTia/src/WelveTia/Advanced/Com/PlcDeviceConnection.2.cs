using System;
using System.Runtime.InteropServices;
using Welrator.Advanced;

namespace WelveTia.Advanced.Com;

/// <summary>Describes the connection to a device.</summary>
[ProgId("IPS7Adv.PlcDeviceConnection")]
[Guid("D07155B8-C33F-4ccE-AE88-E89A796C4FA4")]
[ComSourceInterfaces(typeof(IPlcDeviceConnectionEvents))]
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public abstract class PlcDeviceConnection : IPlcDeviceConnection
{
	/// <summary>
	/// The class is exposed only through IPlcDeviceConnection and its event source, because
	/// ClassInterfaceType.None means no class interface is generated.
	/// </summary>
	private IPlcDevice device;

	private Welrator.Advanced.PlcDeviceConnection inner;

	private PlcStatus status;

	/// <summary>
	/// This timeout and the ones below are forwarded directly to the inner connection with no
	/// checks in this wrapper, so range rules and units are set by the inner connection.
	/// </summary>
	public int BreakDetectionTimeout
	{
		get
		{
			return inner.BreakDetectionTimeout;
		}
		set
		{
			inner.BreakDetectionTimeout = value;
		}
	}

	public int ConnectTimeout
	{
		get
		{
			return inner.ConnectTimeout;
		}
		set
		{
			inner.ConnectTimeout = value;
		}
	}

	/// <summary>Represents the device to which the connection was established.</summary>
	public IPlcDevice Device => device;

	/// <summary>Indicates whether the Device is connected or not.</summary>
	public bool IsConnected => inner.IsConnected;

	public int ReceiveTimeout
	{
		get
		{
			return inner.ReceiveTimeout;
		}
		set
		{
			inner.ReceiveTimeout = value;
		}
	}

	/// <summary>Indicates the current state of the connection.</summary>
	public PlcDeviceConnectionState State => (PlcDeviceConnectionState)inner.State;

	/// <summary>Represents the current status of the Device.</summary>
	public PlcStatus Status => status;

	public int TransmitTimeout
	{
		get
		{
			return inner.TransmitTimeout;
		}
		set
		{
			inner.TransmitTimeout = value;
		}
	}

	public bool UseBreakDetection
	{
		get
		{
			return inner.UseBreakDetection;
		}
		set
		{
			inner.UseBreakDetection = value;
		}
	}

	/// <summary>
	/// Both arguments are required. This wrapper forwards every property and operation to the
	/// implementation and re-raises all nine of its events.
	/// </summary>
	internal PlcDeviceConnection(Welrator.Advanced.PlcDeviceConnection implementation, IPlcDevice device)
	{
		Guard.NotNull(implementation, "implementation", false);
		Guard.NotNull(device, "device", false);
		inner = implementation;
		this.device = device;
		// The status wrapper is created once here around the inner Status, and the Status property
		// always returns this same instance.
		status = new PlcStatus(inner.Status);
		// These subscriptions are the only path by which inner events reach COM sinks. An inner
		// event with no handler attached here never reaches COM.
		inner.Closed += OnClosed;
		inner.Closing += OnClosing;
		inner.Connected += OnConnected;
		inner.Connecting += OnConnecting;
		inner.Disconnected += OnDisconnected;
		inner.Faulted += OnFaulted;
		inner.Opened += OnOpened;
		inner.Opening += OnOpening;
		inner.StateChanged += OnStateChanged;
	}

	/// <summary>
	/// The finalizer passes disposing false, which does not touch the inner connection. The inner
	/// connection is released only through an explicit Dispose.
	/// </summary>
	~PlcDeviceConnection()
	{
		Dispose(disposing: false);
	}

	/// <summary>
	/// Occurs after the connection has been closed. <seealso cref="PlcDeviceConnection.Closing" />.
	/// </summary>
	public event ComEventHandler Closed;

	/// <summary>
	/// Occurs when the connection is being closed. <seealso cref="PlcDeviceConnection.Close()" />.
	/// </summary>
	public event ComEventHandler Closing;

	/// <summary>
	/// Occurs after a connection to a device has been successfully established. <seealso cref="PlcDeviceConnection.Connecting" />.
	/// </summary>
	public event ComEventHandler Connected;

	/// <summary>
	/// Occurs when a connection to the device is being established.  <seealso cref="PlcDeviceConnection.Connect()" />.
	/// </summary>
	public event ComEventHandler Connecting;

	/// <summary>
	/// Occurs after the connection has been disconnected.
	/// </summary>
	public event ComEventHandler Disconnected;

	/// <summary>
	/// Occurs  when the connection to the device has been disconnected unexpectedly.
	/// </summary>
	public event ComEventHandler Faulted;

	/// <summary>
	/// Occurs after the connection has been successfully opened. <seealso cref="PlcDeviceConnection.Opening" />.
	/// </summary>
	public event ComEventHandler Opened;

	/// <summary>
	///    Occurs when a connection is being opened.  <seealso cref="PlcDeviceConnection.Open()" />
	/// </summary>
	public event ComEventHandler Opening;

	/// <summary>
	/// Occurs when the state of the connection has been changed by one of the
	///    basic operations (Open(), Close(), etc.).
	/// </summary>
	public event PlcDeviceConnectionStateChangedEventHandler StateChanged;

	/// <summary>
	/// This gives other wrapper types in this assembly access to the underlying connection.
	/// Disposing the wrapper also disposes this object.
	/// </summary>
	internal Welrator.Advanced.PlcDeviceConnection GetInnerConnection()
	{
		return inner;
	}

	/// <summary>Closes the connection.</summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void Close()
	{
		inner.Close();
	}

	/// <summary>Establishes a connection to the Device.</summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void Connect()
	{
		// Every Open, Connect, read and write call checks the licence before reaching the inner
		// connection. Close and Dispose do not, so a connection can still be shut down without
		// passing the check.
		CheckLicense();
		inner.Connect();
	}

	/// <summary>Release all resources.</summary>
	public void Dispose()
	{
		// Finalization is suppressed after the inner connection has been released, since the
		// finalizer has nothing left to do.
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>Opens the connection.</summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void Open()
	{
		CheckLicense();
		inner.Open();
	}

	private void CheckLicense()
	{
		// No custom exception factories are supplied, so LicenseGuard's default failure handling
		// applies.
		LicenseGuard.RequireLicense(this, Array.Empty<LicenseExceptionFactory>());
	}

	/// <summary>
	/// Releases the unmanaged resources allocated by the PlcDeviceConnection object and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
	protected virtual void Dispose(bool disposing)
	{
		// The inner connection is disposed only on an explicit call, because during finalization
		// it may already have been collected.
		if (disposing)
		{
			inner.Dispose();
		}
	}

	private void OnClosed(object sender, EventArgs e)
	{
		// The inner connection's sender is replaced with this wrapper, so COM sinks always see the
		// object they subscribed to. The value is passed by ref because the ComEventHandler
		// signature requires it. If no sink is attached, nothing is raised.
		sender = this;
		this.Closed?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnClosing(object sender, EventArgs e)
	{
		sender = this;
		this.Closing?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnConnected(object sender, EventArgs e)
	{
		sender = this;
		this.Connected?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnConnecting(object sender, EventArgs e)
	{
		sender = this;
		this.Connecting?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnDisconnected(object sender, EventArgs e)
	{
		sender = this;
		this.Disconnected?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnFaulted(object sender, EventArgs e)
	{
		sender = this;
		this.Faulted?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnOpened(object sender, EventArgs e)
	{
		sender = this;
		this.Opened?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnOpening(object sender, EventArgs e)
	{
		sender = this;
		this.Opening?.Invoke(ref sender, ComEventArgs.Empty);
	}

	private void OnStateChanged(object sender, ConnectionStateChangedArgs e)
	{
		sender = this;
		// The inner arguments are wrapped in a new PlcDeviceConnectionStateChangedEventArgs so COM
		// receives the wrapper type. Otherwise this behaves like the other handlers.
		this.StateChanged?.Invoke(ref sender, new PlcDeviceConnectionStateChangedEventArgs(e));
	}

	/// <summary>Reads data from a single variable of type BOOL.</summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public bool ReadBoolean(string address)
	{
		CheckLicense();
		return inner.ReadBoolean(address);
	}

	/// <summary>
	/// Reads multible values of type BOOL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public bool[] ReadBooleanArray(string address, int count)
	{
		CheckLicense();
		return inner.ReadBoolean(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type BYTE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public byte ReadByte(string address)
	{
		CheckLicense();
		return inner.ReadByte(address);
	}

	/// <summary>
	/// Reads multible values of type BYTE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public byte[] ReadByteArray(string address, int count)
	{
		CheckLicense();
		return inner.ReadByte(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type CHAR.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public string ReadChar(string address)
	{
		CheckLicense();
		// COM clients get a one-character string here, because the returned char is wrapped in a
		// string.
		return new string(inner.ReadChar(address), 1);
	}

	/// <summary>
	/// Reads multible values of type CHAR.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public string[] ReadCharArray(string address, int count)
	{
		CheckLicense();
		return PlcCharArray.ToStringArray(inner.ReadChar(address, count));
	}

	/// <summary>
	/// Reads data from a single variable of type DATE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public DateTime ReadDate(string address)
	{
		CheckLicense();
		return inner.ReadDate(address);
	}

	/// <summary>
	/// Reads data from a single variable of type DATE_AND_TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public DateTime ReadDateTime(string address)
	{
		CheckLicense();
		return inner.ReadDateTime(address);
	}

	/// <summary>
	/// Reads data from a single variable of type LREAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public double ReadDouble(string address)
	{
		CheckLicense();
		return inner.ReadDouble(address);
	}

	/// <summary>
	/// Reads multible values of type LREAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public double[] ReadDoubleArray(string address, int count)
	{
		CheckLicense();
		return inner.ReadDouble(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type INT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public short ReadInt16(string address)
	{
		CheckLicense();
		return inner.ReadInt16(address);
	}

	/// <summary>
	/// Reads multible values of type INT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public short[] ReadInt16Array(string address, int count)
	{
		CheckLicense();
		return inner.ReadInt16(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type DINT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public int ReadInt32(string address)
	{
		CheckLicense();
		return inner.ReadInt32(address);
	}

	/// <summary>
	/// Reads multible values of type DINT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public int[] ReadInt32Array(string address, int count)
	{
		CheckLicense();
		return inner.ReadInt32(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type REAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public float ReadReal(string address)
	{
		CheckLicense();
		return inner.ReadReal(address);
	}

	/// <summary>
	/// Reads multible values of type REAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public float[] ReadRealArray(string address, int count)
	{
		CheckLicense();
		return inner.ReadReal(address, count);
	}

	/// <summary>
	/// Reads data from a single variable of type S5 TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public DateTime ReadS5Time(string address)
	{
		CheckLicense();
		TimeSpan timeSpan = inner.ReadS5Time(address);
		// Only the Hours, Minutes, Seconds and Milliseconds of the span are copied onto
		// 0001-01-01, because COM has no TimeSpan and receives a DateTime instead. A span of
		// 01:30:15.250 comes back as 0001-01-01 01:30:15.250. Keeping the date at year 1 leaves
		// the value under one day of ticks, which OLE automation date conversion treats as a time
		// with no date.
		return new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
	}

	/// <summary>
	/// Reads data from a single variable of type STRING.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public string ReadString(string address, int length = 254)
	{
		// If the caller omits length, 254 is passed on to the inner read.
		CheckLicense();
		return inner.ReadString(address, length);
	}

	/// <summary>
	/// Reads data from a single variable of type TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public DateTime ReadTime(string address)
	{
		CheckLicense();
		TimeSpan timeSpan = inner.ReadTime(address);
		// TIME is returned the same way as S5 TIME: the span's hour-to-millisecond parts are
		// placed on 0001-01-01 so the COM client gets a date-typed value.
		return new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
	}

	/// <summary>
	/// Reads data from a single variable of type TIME_OF_DAY.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public DateTime ReadTimeOfDay(string address)
	{
		CheckLicense();
		TimeSpan timeSpan = inner.ReadTimeOfDay(address);
		// TIME_OF_DAY uses the same mapping, so all three time readers give COM clients the same
		// kind of value.
		return new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
	}

	/// <summary>
	/// Reads data from the external application with help of a PLC value. Returns the read value.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public object ReadValue(PlcValue value)
	{
		// A null argument is rejected before the licence check, so the argument error wins over a
		// licence failure.
		Guard.NotNull(value, "value", false);
		CheckLicense();
		// A single value is sent as a one-element batch, and element 0 of the result is converted
		// for COM.
		return ConvertResult(inner.ReadValues(new NativeValueBase[1] { value.GetInner() })[0]);
	}

	/// <summary>
	/// Reads data from the external application with help of an array of a PLC values. Returns the read values.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public object[] ReadValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values)
	{
		// The array is taken by ref as a SAFEARRAY so COM clients can pass their arrays directly.
		// Results come back in the same order as values, so element i of the result belongs to
		// values[i].
		Guard.NotNull(values, "values", true);
		CheckLicense();
		NativeValueBase[] array = new NativeValueBase[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			PlcValue plcValue = values[i];
			array[i] = plcValue.GetInner();
		}
		return ConvertResults(inner.ReadValues(array));
	}

	/// <summary>
	/// Reads data from the external application with help of a PLC value collection. Returns the read values.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public object[] ReadValuesUsingCollection(PlcValueCollection values)
	{
		// There is no licence check here, because ReadValues performs it. The collection is copied
		// to an array because ReadValues takes its argument by ref.
		Guard.NotNull(values, "values", true);
		PlcValue[] values2 = values.ToArray();
		return ReadValues(ref values2);
	}

	/// <summary>
	/// Reads data from the external application with help of an array of a PLC types. Returns the read values.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public object[] ReadValuesUsingTypes([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcType[] types)
	{
		// Types are converted to inner addresses in order, so element i of the result belongs to
		// types[i].
		Guard.NotNull(types, "types", true);
		CheckLicense();
		// Each type contributes one address to the batch, so one read call covers all the types.
		Address2[] array = new Address2[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			PlcType plcType = types[i];
			array[i] = plcType.GetInnerType();
		}
		return ConvertResults(inner.ReadValues(array));
	}

	/// <summary>
	/// Converts the result value for the use in a COM environment.
	/// </summary>
	private static object ConvertResult(object value)
	{
		// ReadValue and ReadValues give COM clients the same shapes as the typed readers. A
		// TimeSpan becomes a DateTime on 0001-01-01, a char becomes a one-character string, and a
		// char[] becomes a string[] of one-character strings. Every other type passes through
		// unchanged.
		if (value is TimeSpan)
		{
			TimeSpan timeSpan = (TimeSpan)value;
			value = new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
		}
		else if (value is char)
		{
			value = ((char)value).ToString();
		}
		else if (value is char[])
		{
			char[] array = (char[])value;
			string[] array2 = new string[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				// Each element keeps its position, so the char[] { 'a', 'b' } becomes the string[]
				// { "a", "b" }.
				array2[i] = new string(array[i], 1);
			}
			value = array2;
		}
		return value;
	}

	/// <summary>
	/// Converts the result values for the use in a COM environment.
	/// </summary>
	private static object[] ConvertResults(object[] values)
	{
		// The array returned by the inner connection is converted in place and handed back, not
		// copied. An empty array comes back empty.
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = ConvertResult(values[i]);
		}
		return values;
	}

	/// <summary>
	/// Writes data to a single variable of type BOOL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteBoolean(string address, bool value)
	{
		CheckLicense();
		inner.WriteBoolean(address, value);
	}

	/// <summary>
	/// Writes multible values of type BOOL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteBooleanArray(string address, ref bool[] values)
	{
		CheckLicense();
		inner.WriteBoolean(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type BYTE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteByte(string address, byte value)
	{
		CheckLicense();
		inner.WriteByte(address, value);
	}

	/// <summary>
	/// Writes multible values of type BYTE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteByteArray(string address, ref byte[] values)
	{
		CheckLicense();
		inner.WriteByte(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type CHAR.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteChar(string address, string value)
	{
		CheckLicense();
		// An empty string writes nothing and raises no error. Only the first character is sent, so
		// "ab" writes 'a'.
		if (value.Length >= 1)
		{
			inner.WriteChar(address, value[0]);
		}
	}

	/// <summary>
	/// Writes multible values of type CHAR.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteCharArray(string address, ref string[] values)
	{
		CheckLicense();
		char[] value = PlcCharArray.ToCharArray(values);
		inner.WriteChar(address, value);
	}

	/// <summary>
	/// Writes data to a single variable of type DATE.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteDate(string address, DateTime value)
	{
		CheckLicense();
		inner.WriteDate(address, value);
	}

	/// <summary>
	/// Writes data to a single variable of type DATE_AND_TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteDateTime(string address, DateTime value)
	{
		CheckLicense();
		inner.WriteDateTime(address, value);
	}

	/// <summary>
	/// Writes data to a single variable of type LREAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteDouble(string address, double value)
	{
		CheckLicense();
		inner.WriteDouble(address, value);
	}

	/// <summary>
	/// Writes multible values of type LREAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteDoubleArray(string address, ref double[] values)
	{
		CheckLicense();
		inner.WriteDouble(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type INT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteInt16(string address, short value)
	{
		CheckLicense();
		inner.WriteInt16(address, value);
	}

	/// <summary>
	/// Writes multible values of type INT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteInt16Array(string address, ref short[] values)
	{
		CheckLicense();
		inner.WriteInt16(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type DINT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteInt32(string address, int value)
	{
		CheckLicense();
		inner.WriteInt32(address, value);
	}

	/// <summary>
	/// Writes multible values of type DINT.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteInt32Array(string address, ref int[] values)
	{
		CheckLicense();
		inner.WriteInt32(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type REAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteReal(string address, float value)
	{
		CheckLicense();
		inner.WriteReal(address, value);
	}

	/// <summary>
	/// Writes multible values of type REAL.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteRealArray(string address, ref float[] values)
	{
		CheckLicense();
		inner.WriteReal(address, values);
	}

	/// <summary>
	/// Writes data to a single variable of type S5 TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteS5Time(string address, DateTime value)
	{
		CheckLicense();
		// The date part of the argument is ignored and only TimeOfDay is written. This matches the
		// readers, which return times on 0001-01-01, so a value read and written back keeps its
		// time.
		inner.WriteS5Time(address, value.TimeOfDay);
	}

	/// <summary>
	/// Writes data to a single variable of type STRING.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteString(string address, string value)
	{
		CheckLicense();
		inner.WriteString(address, value);
	}

	/// <summary>
	/// Writes data to a single variable of type TIME.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteTime(string address, DateTime value)
	{
		CheckLicense();
		// Only TimeOfDay is written, mirroring ReadTime's mapping of a span onto 0001-01-01.
		inner.WriteTime(address, value.TimeOfDay);
	}

	/// <summary>
	/// Writes data to a single variable of type TIME_OF_DAY.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_NOT_BOUND.
	/// </exception>
	public void WriteTimeOfDay(string address, DateTime value)
	{
		CheckLicense();
		// Only TimeOfDay is written, mirroring ReadTimeOfDay.
		inner.WriteTimeOfDay(address, value.TimeOfDay);
	}

	/// <summary>
	/// Writes data to the external application with help of a PLC value.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public void WriteValue(PlcValue value)
	{
		Guard.NotNull(value, "value", false);
		CheckLicense();
		// A single value is written as a one-element batch through the same path as WriteValues.
		NativeValueBase[] values = new NativeValueBase[1] { value.GetInner() };
		inner.WriteValues(values);
	}

	/// <summary>
	/// Writes data to the external application with help of an array of a PLC values.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public void WriteValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values)
	{
		// Values are unwrapped in the caller's order before a single batch write.
		Guard.NotNull(values, "values", true);
		CheckLicense();
		NativeValueBase[] array = new NativeValueBase[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			PlcValue plcValue = values[i];
			array[i] = plcValue.GetInner();
		}
		inner.WriteValues(array);
	}

	/// <summary>
	/// Writes data to the external application with help of a PLC value collection.
	/// </summary>
	/// <exception cref="T:Welrator.Advanced.PlcException">
	/// The result of the operation is ERR_DEVICE
	///    - or -
	/// ERR_ARGUMENT.
	/// </exception>
	public void WriteValuesUsingCollection(PlcValueCollection values)
	{
		// There is no licence check here, because WriteValues performs it on the copied array.
		Guard.NotNull(values, "values", true);
		PlcValue[] values2 = values.ToArray();
		WriteValues(ref values2);
	}
}
