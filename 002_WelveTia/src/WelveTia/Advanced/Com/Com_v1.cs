/*
 * Declares the COM-facing contract of the SDK (its address-family enumeration now stands in
 * AddressFamily.cs): two event delegates,
 * and dual interfaces for licensing, a cyclic timer, device endpoints, PLC addresses and PLC
 * arrays, together with the factories that create them. A client gets an endpoint from
 * IIPDeviceEndPointFactory and addresses or arrays from IPlcAddressHelper, IPlcAddressFactory or
 * IPlcArrayFactory. It then moves data with an array's UsingConnection or UsingDevice methods, and
 * each of those calls updates the array's Status. The timer reports only through Elapsed on the
 * IDispatch-only IComTimerEvents sink, which is the hook for repeating reads. Dual interfaces let
 * late-bound scripts call through IDispatch while early-bound clients use the vtable, and
 * DispId(0) on ToString makes it the default member of endpoints, addresses and arrays.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

/// <summary>
/// Represents the method that handles an event raised to COM clients.
/// </summary>
[ComVisible(false)]
public delegate void ComEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

/// <summary>
/// Represents the method that handles the <see cref="IComTimerEvents.Elapsed"/> event.
/// </summary>
[ComVisible(false)]
public delegate void ComTimerElapsedEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

/// <summary>
/// Provides the members to license the SDK and to query the license.
/// </summary>
[ComVisible(true)]
[Guid("33815A17-9751-44C0-89F7-40B3684B6756")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the members to license the SDK and to query the license.")]
public interface IComLicenser
{
	/// <summary>
	/// Gets or sets the license key used to license the SDK.
	/// </summary>
	string LicenseKey
	{
		// The Description attribute sits on the get accessor only, so the setter on the next line
		// carries no description of its own; every read-write property in these interfaces follows
		// the same pattern.
		[Description("Gets or sets the license key used to license the SDK.")]
		get;
		// Assigning a key is one of two licensing paths; LoadLicenseKey reads a key from a file
		// instead. Either way, the client reads the outcome back through IsEvaluation, IsExpired,
		// IsSupportExpired and the two expiry dates.
		set;
	}

	/// <summary>
	/// Gets the date on which the license expires.
	/// </summary>
	DateTime ExpiryDate
	{
		// ILicenseInfo declares its dates as nullable, but this is a plain DateTime, so a COM
		// client always receives a date value here and never an empty one.
		[Description("Gets the date on which the license expires.")]
		get;
	}

	/// <summary>
	/// Gets a value indicating whether the SDK runs as an evaluation.
	/// </summary>
	bool IsEvaluation
	{
		// No setter is exposed, so COM clients can only read this flag; it does not switch
		// evaluation mode on or off.
		[Description("Gets a value indicating whether the SDK runs as an evaluation.")]
		get;
	}

	/// <summary>
	/// Gets a value indicating whether the license has expired.
	/// </summary>
	bool IsExpired
	{
		// Licence expiry and support expiry are separate flags. Each one pairs with its own date:
		// ExpiryDate here, and SupportExpiryDate for IsSupportExpired.
		[Description("Gets a value indicating whether the license has expired.")]
		get;
	}

	/// <summary>
	/// Gets a value indicating whether the support period of the license has expired.
	/// </summary>
	bool IsSupportExpired
	{
		// Read-only like the other licence flags. A client that needs the date behind it reads
		// SupportExpiryDate.
		[Description("Gets a value indicating whether the support period of the license has expired.")]
		get;
	}

	/// <summary>
	/// Gets the date on which the support period of the license expires.
	/// </summary>
	DateTime SupportExpiryDate
	{
		// Like ExpiryDate, this is exposed as a non-nullable DateTime for COM, whereas
		// ILicenseInfo.SupportExpiryDate may be null.
		[Description("Gets the date on which the support period of the license expires.")]
		get;
	}

	/// <summary>
	/// Loads the license key from a file.
	/// </summary>
	[Description("Loads the license key from a file.")]
	void LoadLicenseKey(string filePath);
}

/// <summary>
/// Provides the members of a timer that raises an event in a fixed interval, for example to read values cyclically.
/// </summary>
[ComVisible(true)]
[Guid("BB935D33-5E64-42E4-8139-6CD0CCEECF8B")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the members of a timer that raises an event in a fixed interval, for example to read values cyclically.")]
public interface IComTimer
{
	/// <summary>
	/// Gets or sets the time between two <see cref="IComTimerEvents.Elapsed"/> events.
	/// </summary>
	int Interval
	{
		// Sets the spacing between Elapsed callbacks. The timer delivers those callbacks through
		// the IComTimerEvents sink, not through any member of this interface.
		[Description("Gets or sets the time between two Elapsed events.")]
		get;
		set;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the timer raises the <see cref="IComTimerEvents.Elapsed"/> event.
	/// </summary>
	bool IsEnabled
	{
		// Elapsed is the timer's only output in this contract, so a client that enables the timer
		// must also sink IComTimerEvents to observe anything.
		[Description("Gets or sets a value indicating whether the timer raises the Elapsed event.")]
		get;
		set;
	}

	/// <summary>
	/// Starts the timer.
	/// </summary>
	[Description("Starts the timer.")]
	void Start();

	/// <summary>
	/// Stops the timer.
	/// </summary>
	[Description("Stops the timer.")]
	void Stop();
}

/// <summary>
/// Defines the events of a <see cref="IComTimer"/> (dispatch interface for event sinks).
/// </summary>
[ComVisible(true)]
[Guid("3C60BBE5-617C-4A24-9361-9FD67FAE3CFB")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[Description("Defines the events of a ComTimer (dispatch interface for event sinks).")]
public interface IComTimerEvents
{
	/// <summary>
	/// Occurs when the <see cref="IComTimer.Interval"/> of the timer has elapsed.
	/// </summary>
	[DispId(1)]
	[Description("Occurs when the interval of the timer has elapsed.")]
	void Elapsed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
}

/// <summary>
/// Provides the members of an endpoint that addresses a device by its IP address, rack and slot.
/// </summary>
[ComVisible(true)]
[Guid("9E443A11-B430-4ACD-9812-759F5494798C")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the members of an endpoint that addresses a device by its IP address, rack and slot.")]
public interface IIPDeviceEndPoint
{
	/// <summary>
	/// Gets or sets the IP address of the endpoint.
	/// </summary>
	string Address
	{
		// The address is a string rather than an IPAddress, so scripting clients pass plain text.
		// AddressFamily reports the resulting scheme: the SDK uses InterNetwork (IPv4), and
		// InterNetworkV6 is documented as unsupported.
		[Description("Gets or sets the IP address of the endpoint.")]
		get;
		set;
	}

	/// <summary>
	/// Gets the address family of the endpoint.
	/// </summary>
	AddressFamily AddressFamily
	{
		// Read-only; no member of this interface sets the family directly. In the AddressFamily
		// enumeration, Ipx and NS share the value 6 and Osi and Iso share 7, so a client that
		// compares numbers cannot tell those aliases apart.
		[Description("Gets the address family of the endpoint.")]
		get;
	}

	/// <summary>
	/// Gets a value indicating whether a rack number other than the default has been specified for the endpoint.
	/// </summary>
	bool IsCustomRack
	{
		// IIPDeviceEndPointFactory.Create declares its optional rack parameter with a default of
		// 0.
		[Description("Gets a value indicating whether a rack number other than the default has been specified for the endpoint.")]
		get;
	}

	/// <summary>
	/// Gets a value indicating whether a slot number other than the default has been specified for the endpoint.
	/// </summary>
	bool IsCustomSlot
	{
		// IIPDeviceEndPointFactory.Create declares its optional slot parameter with a default of
		// 2.
		[Description("Gets a value indicating whether a slot number other than the default has been specified for the endpoint.")]
		get;
	}

	/// <summary>
	/// Gets or sets the rack number of the endpoint.
	/// </summary>
	int Rack
	{
		// Rack can be set after creation, so an endpoint built with the factory defaults can later
		// point at another rack without creating a new endpoint.
		[Description("Gets or sets the rack number of the endpoint.")]
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the slot number of the endpoint.
	/// </summary>
	int Slot
	{
		// Example: calling the factory's Create with only an address leaves rack 0 and slot 2 in
		// effect, which gives the same parameters as Create(address, 0, 2).
		[Description("Gets or sets the slot number of the endpoint.")]
		get;
		set;
	}

	/// <summary>
	/// Returns a hash code for the endpoint.
	/// </summary>
	[Description("Returns a hash code for the endpoint.")]
	int GetHashCode();

	/// <summary>
	/// Returns a string that represents the endpoint.
	/// </summary>
	[DispId(0)]
	[Description("Returns a string that represents the endpoint.")]
	string ToString();
}

/// <summary>
/// Provides the method to create an <see cref="IPDeviceEndPoint"/>.
/// </summary>
[ComVisible(true)]
[Guid("74D17B19-4913-49E5-8B9F-2B7F01A3895B")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the method to create an IPDeviceEndPoint.")]
public interface IIPDeviceEndPointFactory
{
	/// <summary>
	/// Creates an endpoint for the specified IP address, rack and slot.
	/// </summary>
	[Description("Creates an endpoint for the specified IP address, rack and slot.")]
	IPDeviceEndPoint Create(string address, int rack = 0, int slot = 2);
}

/// <summary>
/// Provides the members of an address that identifies a data area of a programmable logic controller (PLC), for example "DB1.DBW 0".
/// </summary>
[ComVisible(true)]
[Guid("6A039B47-4AB5-4802-ABFF-3BC456015D05")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the members of an address that identifies a data area of a programmable logic controller (PLC), for example \"DB1.DBW 0\".")]
public interface IPlcAddress
{
	/// <summary>
	/// Gets the bit number part of the address, which defines to which bit the address refers.
	/// </summary>
	int BitNumber
	{
		// IPlcAddressFactory.Create declares its bitNumber parameter with a default of -1, so
		// callers may omit the bit part when they create an address.
		[Description("Gets the bit number part of the address, which defines to which bit the address refers.")]
		get;
	}

	/// <summary>
	/// Gets the byte number part of the address, which defines to which byte the address refers.
	/// </summary>
	int ByteNumber
	{
		// Offset takes a byteNumber adjustment for this part, with a default of 0, and returns a
		// new address; this instance keeps its own byte number.
		[Description("Gets the byte number part of the address, which defines to which byte the address refers.")]
		get;
	}

	/// <summary>
	/// Gets the operand part of the address, which defines to which memory area the address refers.
	/// </summary>
	PlcOperand Operand
	{
		// Operand, OperandType and OperandNumber each describe the memory area from a different
		// angle: the area itself, its kind, and which instance of it, such as which data block.
		[Description("Gets the operand part of the address, which defines to which memory area the address refers.")]
		get;
	}

	/// <summary>
	/// Gets the operand number part of the address, for example the number of a data block.
	/// </summary>
	int OperandNumber
	{
		// In the example address DB1.DBW 0 from the interface description, the 1 after DB is the
		// data block number, and the trailing 0 is the byte number.
		[Description("Gets the operand number part of the address, for example the number of a data block.")]
		get;
	}

	/// <summary>
	/// Gets the type of operand to which the address refers.
	/// </summary>
	PlcOperandType OperandType
	{
		// Every part of IPlcAddress is read-only. Within this interface, a changed address is
		// obtained only from Offset, which returns a copy.
		[Description("Gets the type of operand to which the address refers.")]
		get;
	}

	/// <summary>
	/// Gets the raw type to which the address refers.
	/// </summary>
	PlcRawType RawType
	{
		// IPlcAddressFactory.Create takes the raw type as a required argument, alongside the
		// operand and the byte number.
		[Description("Gets the raw type to which the address refers.")]
		get;
	}

	/// <summary>
	/// Returns a hash code for the address.
	/// </summary>
	[Description("Returns a hash code for the address.")]
	int GetHashCode();

	/// <summary>
	/// Creates an adjusted copy of the address. The original address remains unchanged.
	/// </summary>
	[Description("Creates an adjusted copy of the address. The original address remains unchanged.")]
	PlcAddress Offset(int operandNumber, int byteNumber = 0, int bitNumber = 0);

	/// <summary>
	/// Converts the address to its string representation using the specified standard and format.
	/// </summary>
	[DispId(0)]
	[Description("Converts the address to its string representation using the specified standard and format.")]
	string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens, PlcAddressFormat format = PlcAddressFormat.FullQualified);
}

/// <summary>
/// Provides the method to create a <see cref="PlcAddress"/> from its parts.
/// </summary>
[ComVisible(true)]
[Guid("E9562417-0C99-48F5-BE8D-818B301DC2DB")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the method to create a PlcAddress from its parts.")]
public interface IPlcAddressFactory
{
	/// <summary>
	/// Creates an address from its parts.
	/// </summary>
	[Description("Creates an address from its parts.")]
	PlcAddress Create(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber = -1);
}

/// <summary>
/// Provides methods to parse and compare addresses.
/// </summary>
[ComVisible(true)]
[Guid("A0AE4E09-2851-4B3A-8366-8AF5D08D5E3B")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides methods to parse and compare addresses.")]
public interface IPlcAddressHelper
{
	/// <summary>
	/// Returns the specified addresses without duplicates.
	/// </summary>
	[Description("Returns the specified addresses without duplicates.")]
	PlcAddress[] Distinct(ref PlcAddress[] addresses);

	/// <summary>
	/// Returns the highest of the specified addresses.
	/// </summary>
	[Description("Returns the highest of the specified addresses.")]
	PlcAddress Max(ref PlcAddress[] addresses);

	/// <summary>
	/// Returns the lowest of the specified addresses.
	/// </summary>
	[Description("Returns the lowest of the specified addresses.")]
	PlcAddress Min(ref PlcAddress[] addresses);

	/// <summary>
	/// Converts an address string to a <see cref="PlcAddress"/>.
	/// </summary>
	[Description("Converts an address string to a PlcAddress.")]
	PlcAddress Parse(string value);

	/// <summary>
	/// Determines whether a string is a valid address and converts it.
	/// </summary>
	[Description("Determines whether a string is a valid address and converts it.")]
	bool TryParse(string value, out PlcAddress address);
}

/// <summary>
/// Provides the members of an array of values stored in a programmable logic controller (PLC).
/// </summary>
[ComVisible(true)]
[Guid("95CE9805-D594-444A-9176-6CA59E2F6B61")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the members of an array of values stored in a programmable logic controller (PLC).")]
public interface IPlcArray
{
	/// <summary>
	/// Gets the number of elements of the array.
	/// </summary>
	int Length
	{
		// No setter exists, so this interface cannot change the element count chosen when
		// IPlcArrayFactory created the array.
		[Description("Gets the number of elements of the array.")]
		get;
	}

	/// <summary>
	/// Gets the status of the most recent read or write operation of the array.
	/// </summary>
	PlcStatus Status
	{
		// Each GetValueUsing or SetValueUsing call replaces this value, so it describes only the
		// latest transfer; the result of an earlier failed transfer is not kept.
		[Description("Gets the status of the most recent read or write operation of the array.")]
		get;
	}

	/// <summary>
	/// Gets or sets additional user data about the array.
	/// </summary>
	object Tag
	{
		// Holds arbitrary client data. No other member of this interface takes or returns it.
		[Description("Gets or sets additional user data about the array.")]
		get;
		set;
	}

	/// <summary>
	/// Gets the type information of the array, including its address.
	/// </summary>
	PlcType Type
	{
		// The type includes the address. Relocate therefore returns a copy whose type points at
		// the moved address, while this array's Type stays as it was.
		[Description("Gets the type information of the array, including its address.")]
		get;
	}

	/// <summary>
	/// Gets or sets the elements of the array.
	/// </summary>
	[PropertyMarker]
	object Value
	{
		// Typed as object so that COM clients receive the element array as a variant. The elements
		// are bool, byte, string, double, short, int or float, depending on which IPlcArrayFactory
		// method created the array.
		[Description("Gets or sets the elements of the array.")]
		get;
		// IsValidType, IsValidValue and ValidateValue let a client check a candidate value before
		// assigning it here. IsValidValue also checks the value against the range of the PLC type.
		set;
	}

	/// <summary>
	/// Gets the element at the specified index as a <see cref="PlcValue"/>.
	/// </summary>
	[Description("Gets the element at the specified index as a PLC value.")]
	PlcValue GetElement(int index);

	/// <summary>
	/// Gets the element at the specified index.
	/// </summary>
	[Description("Gets the element at the specified index.")]
	object GetValue(int index);

	/// <summary>
	/// Reads the current elements of the array from the device of the specified connection.
	/// </summary>
	[Description("Reads the current elements of the array from the device of the specified connection.")]
	object[] GetValueUsingConnection(PlcDeviceConnection connection);

	/// <summary>
	/// Reads the current elements of the array from the specified device.
	/// </summary>
	[Description("Reads the current elements of the array from the specified device.")]
	object[] GetValueUsingDevice(PlcDevice device);

	/// <summary>
	/// Determines whether the specified value has a type that is acceptable for this array.
	/// </summary>
	[Description("Determines whether the specified value has a type that is acceptable for this array.")]
	bool IsValidType(object value);

	/// <summary>
	/// Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.
	/// </summary>
	[Description("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
	bool IsValidValue(object value);

	/// <summary>
	/// Creates a copy of the array whose address is moved by the specified offsets. The original array remains unchanged.
	/// </summary>
	[Description("Creates a copy of the array whose address is moved by the specified offsets.")]
	IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);

	/// <summary>
	/// Sets the element at the specified index.
	/// </summary>
	[Description("Sets the element at the specified index.")]
	void SetValue(int index, object value);

	/// <summary>
	/// Writes the elements of the array to its data area using the specified connection.
	/// </summary>
	[Description("Writes the elements of the array to its data area using the specified connection.")]
	void SetValueUsingConnection(PlcDeviceConnection connection, object value = null);

	/// <summary>
	/// Writes the elements of the array to its data area of the specified device.
	/// </summary>
	[Description("Writes the elements of the array to its data area of the specified device.")]
	void SetValueUsingDevice(PlcDevice device, object value = null);

	/// <summary>
	/// Returns a string that represents the array, including its address.
	/// </summary>
	[DispId(0)]
	[Description("Returns a string that represents the array, including its address.")]
	string ToString();

	/// <summary>
	/// Validates whether the specified value can be assigned to this array.
	/// </summary>
	[Description("Validates whether the specified value can be assigned to this array.")]
	void ValidateValue(object value);
}

/// <summary>
/// Provides the methods to create PLC arrays.
/// </summary>
[ComVisible(true)]
[Guid("9ECEA528-C6A8-408A-96A2-316D19BD09A2")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Description("Provides the methods to create PLC arrays.")]
public interface IPlcArrayFactory
{
	/// <summary>
	/// Creates a <see cref="PlcBooleanArray"/> for Boolean values (in the PLC an ARRAY OF BOOL) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcBooleanArray for Boolean values (in the PLC an ARRAY OF BOOL) with the specified number of elements.")]
	PlcBooleanArray CreateBooleanArray(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcBooleanArray"/> for Boolean values (in the PLC an ARRAY OF BOOL) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcBooleanArray for Boolean values (in the PLC an ARRAY OF BOOL) with the specified initial values.")]
	PlcBooleanArray CreateBooleanArrayUsingValues(string address, ref bool[] values);

	/// <summary>
	/// Creates a <see cref="PlcByteArray"/> for Byte values (in the PLC an ARRAY OF BYTE) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcByteArray for Byte values (in the PLC an ARRAY OF BYTE) with the specified number of elements.")]
	PlcByteArray CreateByteArray(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcByteArray"/> for Byte values (in the PLC an ARRAY OF BYTE) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcByteArray for Byte values (in the PLC an ARRAY OF BYTE) with the specified initial values.")]
	PlcByteArray CreateByteArrayUsingValues(string address, ref byte[] values);

	/// <summary>
	/// Creates a <see cref="PlcCharArray"/> for String values (in the PLC an ARRAY OF CHAR) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcCharArray for String values (in the PLC an ARRAY OF CHAR) with the specified number of elements.")]
	PlcCharArray CreateCharArray(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcCharArray"/> for String values (in the PLC an ARRAY OF CHAR) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcCharArray for String values (in the PLC an ARRAY OF CHAR) with the specified initial values.")]
	PlcCharArray CreateCharArrayUsingValues(string address, ref string[] values);

	/// <summary>
	/// Creates a <see cref="PlcDoubleArray"/> for Double values with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcDoubleArray for Double values with the specified number of elements.")]
	PlcDoubleArray CreateDoubleArray(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcDoubleArray"/> for Double values with the specified initial values.
	/// </summary>
	[Description("Creates a PlcDoubleArray for Double values with the specified initial values.")]
	PlcDoubleArray CreateDoubleArrayUsingValues(string address, ref double[] values);

	/// <summary>
	/// Creates a <see cref="PlcInt16Array"/> for Integer values (in the PLC an ARRAY OF INT) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcInt16Array for Integer values (in the PLC an ARRAY OF INT) with the specified number of elements.")]
	PlcInt16Array CreateInt16Array(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcInt16Array"/> for Integer values (in the PLC an ARRAY OF INT) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcInt16Array for Integer values (in the PLC an ARRAY OF INT) with the specified initial values.")]
	PlcInt16Array CreateInt16ArrayUsingValues(string address, ref short[] values);

	/// <summary>
	/// Creates a <see cref="PlcInt32Array"/> for Long values (in the PLC an ARRAY OF DINT) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcInt32Array for Long values (in the PLC an ARRAY OF DINT) with the specified number of elements.")]
	PlcInt32Array CreateInt32Array(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcInt32Array"/> for Long values (in the PLC an ARRAY OF DINT) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcInt32Array for Long values (in the PLC an ARRAY OF DINT) with the specified initial values.")]
	PlcInt32Array CreateInt32ArrayUsingValues(string address, ref int[] values);

	/// <summary>
	/// Creates a <see cref="PlcRealArray"/> for Single values (in the PLC an ARRAY OF REAL) with the specified number of elements.
	/// </summary>
	[Description("Creates a PlcRealArray for Single values (in the PLC an ARRAY OF REAL) with the specified number of elements.")]
	PlcRealArray CreateRealArray(string address, int length);

	/// <summary>
	/// Creates a <see cref="PlcRealArray"/> for Single values (in the PLC an ARRAY OF REAL) with the specified initial values.
	/// </summary>
	[Description("Creates a PlcRealArray for Single values (in the PLC an ARRAY OF REAL) with the specified initial values.")]
	PlcRealArray CreateRealArrayUsingValues(string address, ref float[] values);
}
