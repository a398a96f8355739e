/*
 * Declares the COM contracts for the remaining PLC value kinds: REAL, ARRAY OF REAL, S5TIME,
 * STRING, TIME and TIME_OF_DAY. It also declares the untyped IPlcValue, the type description
 * IPlcType, the operation status, and a collection of values. Each typed value holds a Value in
 * memory, reads from a device with GetValueUsingConnection or GetValueUsingDevice, and writes with
 * the matching SetValueUsing methods. The outcome of each operation is recorded in a PlcStatus,
 * whose Changed event reaches dispatch sinks through IPlcStatusEvents. Relocate on every value
 * returns the general IPlcValue, while IPlcType carries the address, the size and the VBA VarType.
 * IPlcValueCollection groups values so they can be read and written together, and IPlcValueEvents
 * reports value changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Dual COM interface for a single REAL. Its typed members use float, which VBA sees as Single.
    /// Relocate, however, returns the general IPlcValue, so the relocated copy is handed back
    /// through an interface whose Value is typed object.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC value for a Single value (in the PLC a REAL).")]
    [Guid("2E4CB250-B3E2-4920-9614-163867C9072E")]
    public interface IPlcReal
    {
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Status reflects only the latest operation. For example, a failed GetValueUsingDevice
            // followed by a successful SetValueUsingDevice leaves no trace of the failure here.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // None of the read or write methods declared here take Tag; it is free storage for the
            // caller.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // Because Tag is typed object, it crosses COM as a Variant, so numbers, strings and
            // object references all fit.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type is read-only. Moving the value elsewhere means calling Relocate, which returns
            // a copy and leaves this value's Type as it is.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value as a Single.
        /// </summary>
        float Value
        {
            // A float keeps about seven significant decimal digits, so a VBA Double such as 0.1
            // comes back as roughly 0.100000001 after a round trip through Value.
            [Description("Gets or sets the value as a Single.")]
            get;
            // A VBA Double beyond about ±3.4E38 cannot become a Single, so it fails in conversion
            // before this setter runs. IsValidValue takes an object and can test such a candidate
            // without that error.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        float GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        float GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, float value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, float value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface for an ARRAY OF REAL. It mirrors IPlcInt32Array with float in place of
    /// int. Whole-array reads return float[], whole-array writes take the array by ref, so the
    /// caller must pass a variable holding it, and GetValue, SetValue and GetElement reach one
    /// element by index.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC array of Single values (in the PLC an ARRAY OF REAL).")]
    [Guid("710218B8-2646-40EB-BACE-C62278AA3312")]
    public interface IPlcRealArray
    {
        /// <summary>
        /// Gets the number of elements of the array.
        /// </summary>
        int Length
        {
            // Length counts elements. For 8 REAL elements it is 8, and at 4 bytes per REAL the
            // array spans 32 bytes.
            [Description("Gets the number of elements of the array.")]
            get;
        }
        /// <summary>
        /// Gets the status of the most recent read or write operation of the array.
        /// </summary>
        PlcStatus Status
        {
            // There is one Status for the array as a whole, so after a failed array read it does
            // not say which elements were affected.
            [Description("Gets the status of the most recent read or write operation of the array.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the array.
        /// </summary>
        object Tag
        {
            // Tag belongs to the caller; nothing declared in this interface reads it.
            [Description("Gets or sets additional user data about the array.")]
            get;
            // Since Tag is typed object, the setter accepts any Variant, including an object
            // reference.
            set;
        }
        /// <summary>
        /// Gets the type information of the array, including its address.
        /// </summary>
        PlcType Type
        {
            // Type describes the whole array. GetElement returns a PlcReal for a single element
            // instead.
            [Description("Gets the type information of the array, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the elements of the array as Single values.
        /// </summary>
        [PropertyMarker]
        object Value
        {
            // Value is typed object, so the array travels as a Variant; each element inside it is
            // a VBA Single.
            [Description("Gets or sets the elements of the array as Single values.")]
            get;
            // Because the setter takes any Variant, an array with another element type can be
            // offered. IsValidType, IsValidValue or ValidateValue can check a candidate before it
            // is assigned.
            set;
        }
        /// <summary>
        /// Gets the element at the specified index as a PLC value.
        /// </summary>
        [Description("Gets the element at the specified index as a PLC value.")]
        PlcReal GetElement(int index);
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        [Description("Gets the element at the specified index.")]
        float GetValue(int index);
        /// <summary>
        /// Reads the current elements of the array from the device of the specified connection.
        /// </summary>
        [Description("Reads the current elements of the array from the device of the specified connection.")]
        float[] GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current elements of the array from the specified device.
        /// </summary>
        [Description("Reads the current elements of the array from the specified device.")]
        float[] GetValueUsingDevice(PlcDevice device);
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
        /// Creates a copy of the array whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Sets the element at the specified index.
        /// </summary>
        [Description("Sets the element at the specified index.")]
        void SetValue(int index, float value);
        /// <summary>
        /// Writes the specified values to the data area of the array using the specified connection.
        /// </summary>
        [Description("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref float[] value);
        /// <summary>
        /// Writes the specified values to the data area of the array of the specified device.
        /// </summary>
        [Description("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref float[] value);
        /// <summary>
        /// Returns a string that represents the array, including its address.
        /// </summary>
        [Description("Returns a string that represents the array, including its address.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this array.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this array.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface for an S5TIME, which reaches VBA as a Date through DateTime. Beyond the
    /// members shared with the other typed values it adds Origin. Reads, writes, validation and
    /// Relocate follow the same pattern as IPlcReal, with DateTime in place of float.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC value for a Date value (in the PLC a S5TIME).")]
    [Guid("7F4CC76A-6ED8-41F4-BB05-5D05A6C1138D")]
    public interface IPlcS5Time
    {
        /// <summary>
        /// Gets the time base the S5TIME value uses, which defines its lower and upper bounds.
        /// </summary>
        PlcS5TimeOrigin Origin
        {
            // Origin has only a getter, so the time base cannot be changed through this interface.
            // A value to assign has to fall within the bounds the current Origin sets, which
            // IsValidValue can test before Value is set.
            [Description("Gets the time base the S5TIME value uses, which defines its lower and upper bounds.")]
            get;
        }
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Every read and write of this value replaces Status, so read it before the next call
            // if that outcome matters.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // Tag is left to the caller; none of the S5TIME members use it.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // Any Variant can be stored here, since Tag is typed object.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type locates the S5TIME in PLC memory. Relocate returns a copy with a moved address
            // and leaves this Type untouched.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value as a Date.
        /// </summary>
        DateTime Value
        {
            // DateTime appears in VBA as Date. The same .NET type also serves TIME and
            // TIME_OF_DAY, so it is the interface, not the property type, that tells which PLC
            // type is meant.
            [Description("Gets or sets the value as a Date.")]
            get;
            // A Date outside the bounds set by Origin is the kind of value IsValidValue is meant
            // to catch. ValidateValue checks in the same way but returns nothing, so it reports a
            // failure by raising an error.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        DateTime GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        DateTime GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, DateTime value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface for the outcome of one operation. Code and SocketCode together identify
    /// what happened, Text describes it, and TimeStamp marks when the status was last updated. The
    /// dispatch interface IPlcStatusEvents declares the matching Changed event for event sinks.
    /// ToString here carries no DispId, unlike on the value interfaces, so it is not the default
    /// member.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of the status of an operation: its code and a description.")]
    [Guid("B4EFB518-7844-40DF-A69F-C8156E87E71B")]
    public interface IPlcStatus
    {
        /// <summary>
        /// Gets the code of the status represented.
        /// </summary>
        PlcStatusCode Code
        {
            // Code is an enum value. IPlcStatusHelper.GetText turns a code into text without
            // needing a status object.
            [Description("Gets the code of the status represented.")]
            get;
        }
        /// <summary>
        /// Gets the code of the most recent socket operation whose status is represented.
        /// </summary>
        int SocketCode
        {
            // SocketCode is kept separate from Code. GetText takes both, so passing this value
            // along keeps the socket detail in the description.
            [Description("Gets the code of the most recent socket operation whose status is represented.")]
            get;
        }
        /// <summary>
        /// Gets a text that describes the status.
        /// </summary>
        string Text
        {
            // Text is a description meant for people, so test Code rather than Text when deciding
            // what to do after an operation.
            [Description("Gets a text that describes the status.")]
            get;
        }
        /// <summary>
        /// Gets the date and time of the most recent update of the status.
        /// </summary>
        DateTime TimeStamp
        {
            // TimeStamp reaches VBA as a Date. A TimeStamp later than one saved earlier shows that
            // the status has been updated since then.
            [Description("Gets the date and time of the most recent update of the status.")]
            get;
        }
        /// <summary>
        /// Returns a string that represents the status.
        /// </summary>
        [Description("Returns a string that represents the status.")]
        string ToString();
    }
    /// <summary>
    /// Defines the events of a PlcStatus (dispatch interface for event sinks).
    /// </summary>
    [Description("Defines the events of a PlcStatus (dispatch interface for event sinks).")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("337067D1-6C2E-4281-A15D-1DA274D03BA8")]
    public interface IPlcStatusEvents
    {
        /// <summary>
        /// Occurs when the status has changed.
        /// </summary>
        [Description("Occurs when the status has changed.")]
        [DispId(1)]
        void Changed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
    }
    /// <summary>
    /// Dual COM interface with one method that turns a status code into text, for callers that hold
    /// a code but no PlcStatus object.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the method to get the description of a status code.")]
    [Guid("8C001138-1824-4C43-85B1-67C9F07F21A6")]
    public interface IPlcStatusHelper
    {
        /// <summary>
        /// socketCode is optional and defaults to 0, so GetText(code) is a valid call. Passing both
        /// Code and SocketCode from an IPlcStatus describes the same pair that status holds.
        /// </summary>
        [Description("Returns a text that describes the specified status code.")]
        string GetText(PlcStatusCode code, int socketCode = 0);
    }
    /// <summary>
    /// Provides the members of a PLC value for a String value (in the PLC a STRING).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC value for a String value (in the PLC a STRING).")]
    [Guid("23223335-6F4E-4DC9-AF9A-88FE56256787")]
    public interface IPlcString
    {
        /// <summary>
        /// Gets the maximum number of characters that can be stored.
        /// </summary>
        int Length
        {
            // Length is the capacity, not the current text length. With a Length of 10, the
            // 11-character text "ABCDEFGHIJK" does not fit.
            [Description("Gets the maximum number of characters that can be stored.")]
            get;
        }
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Each string value has its own Status, which reflects only the latest read or write
            // of this string.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // Tag stores whatever the caller needs alongside the string; no member here looks at
            // it.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // As an object-typed property, Tag accepts numbers, text or object references alike.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type, like Length, has only a getter, so the capacity of this string cannot be
            // changed through this interface.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value as a String.
        /// </summary>
        string Value
        {
            // A .NET string maps to a VBA String, so the text passes through COM as a BSTR.
            [Description("Gets or sets the value as a String.")]
            get;
            // Text longer than Length is more than this value can store. IsValidValue can test a
            // candidate first, and ValidateValue raises an error for one it rejects.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        string GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        string GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, string value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, string value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface for a TIME value. It follows the same pattern as IPlcReal with DateTime
    /// in place of float, and adds ValueInMilliseconds, which gives the same value as a whole
    /// number of milliseconds.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC value for a Date value (in the PLC a TIME).")]
    [Guid("14FDB3B7-D148-40DB-B9CB-0B418984C032")]
    public interface IPlcTime
    {
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Each TIME value has its own Status, which every read or write of that value
            // replaces.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // Tag is for the caller; none of the TIME members read it.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // Any Variant fits here, because Tag is typed object.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type holds the address of this TIME. Relocate gives a moved copy and leaves this
            // address as it is.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value as a Date.
        /// </summary>
        DateTime Value
        {
            // DateTime appears in VBA as Date. The same duration can also be read as a plain
            // number through ValueInMilliseconds.
            [Description("Gets or sets the value as a Date.")]
            get;
            // Value and ValueInMilliseconds both describe this one value. When the range matters,
            // check a candidate with IsValidValue before assigning it.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        DateTime GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        DateTime GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, DateTime value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
        /// <summary>
        /// Gets or sets the value as a number of milliseconds.
        /// </summary>
        int ValueInMilliseconds
        {
            // As an int, ValueInMilliseconds holds at most 2,147,483,647 ms, about 24.86 days
            // (2,147,483,647 / 86,400,000). Negative numbers also fit the type.
            [Description("Gets or sets the value as a number of milliseconds.")]
            get;
            // The setter takes whole milliseconds, so 1500 stands for one and a half seconds.
            set;
        }
    }
    /// <summary>
    /// Dual COM interface for a TIME_OF_DAY value. It has the same members as IPlcTime except
    /// ValueInMilliseconds, and the time of day crosses COM as a DateTime, which VBA sees as Date.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC value for a Date value (in the PLC a TIME_OF_DAY).")]
    [Guid("CB4A2A86-5643-4E62-8101-847C198C7C27")]
    public interface IPlcTimeOfDay
    {
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Status here reflects only the latest read or write of this TIME_OF_DAY.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // Tag is not touched by the TIME_OF_DAY members; it is kept for the caller.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // Tag is typed object, so the setter takes any Variant.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type gives the start address. Relocate returns a moved copy and leaves this one in
            // place.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value as a Date.
        /// </summary>
        DateTime Value
        {
            // No millisecond property is offered here, unlike on IPlcTime, so this DateTime is the
            // only property through which the time of day is read or set.
            [Description("Gets or sets the value as a Date.")]
            get;
            // A DateTime can also carry a date, so when the range matters, check a candidate with
            // IsValidValue before assigning it.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        DateTime GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        DateTime GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, DateTime value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface that describes a PLC type: its type code, its size in bytes and in bits,
    /// its element count, whether it is an array, its VBA VarType, and the start and end addresses
    /// it occupies. Relocate places a copy at an absolute address given as a string, while
    /// RelocateRelative moves a copy by offsets. Both return new IPlcType objects and leave this
    /// one unchanged. ToString, with DispId 0, is the default member.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of the type information of a PLC value: its PLC data type, size and address.")]
    [Guid("D5448816-8107-420D-BA64-F350815E0FDE")]
    public interface IPlcType
    {
        /// <summary>
        /// Gets the start address of the type in the PLC.
        /// </summary>
        PlcAddress Address
        {
            // Address is where the type starts; together with EndAddress it bounds the memory that
            // a value of this type occupies.
            [Description("Gets the start address of the type in the PLC.")]
            get;
        }
        /// <summary>
        /// Gets the end address of the type in the PLC.
        /// </summary>
        PlcAddress EndAddress
        {
            // EndAddress, like every property here, has only a getter. Within this interface, a
            // different range can only be obtained from Relocate or RelocateRelative.
            [Description("Gets the end address of the type in the PLC.")]
            get;
        }
        /// <summary>
        /// Gets the VBA data type used for values of the type, as a VarType constant.
        /// </summary>
        int FrameworkType
        {
            // FrameworkType is a VarType constant, so it can be compared with what VBA's VarType
            // returns for a Variant. For example, vbLong is 3, vbSingle is 4, vbDate is 7 and
            // vbString is 8.
            [Description("Gets the VBA data type used for values of the type, as a VarType constant.")]
            get;
        }
        /// <summary>
        /// Gets a value indicating whether the type encompasses another type, which is the case for an array type.
        /// </summary>
        bool HasElementType
        {
            // HasElementType is true for array types, for which GetElementType returns the type of
            // the elements.
            [Description("Gets a value indicating whether the type encompasses another type, which is the case for an array type.")]
            get;
        }
        /// <summary>
        /// Gets a value indicating whether the type is an array type.
        /// </summary>
        bool IsArray
        {
            // IsArray tells arrays apart from scalar types. An array type is also one of the types
            // for which IsClass is true.
            [Description("Gets a value indicating whether the type is an array type.")]
            get;
        }
        /// <summary>
        /// Gets a value indicating whether values of the type are objects rather than simple values, as for strings and arrays.
        /// </summary>
        bool IsClass
        {
            // IsClass is true for strings and arrays, whose values are objects, and false for
            // simple values such as a REAL or a DINT.
            [Description("Gets a value indicating whether values of the type are objects rather than simple values, as for strings and arrays.")]
            get;
        }
        /// <summary>
        /// Gets the number of elements that can be stored in a value of the type.
        /// </summary>
        int Length
        {
            // Length counts elements, not bytes. For an array of 10 DINT it is 10, while Size is
            // 40.
            [Description("Gets the number of elements that can be stored in a value of the type.")]
            get;
        }
        /// <summary>
        /// Gets the number of bytes required to store a value of the type in the memory of the PLC.
        /// </summary>
        int Size
        {
            // Size is in bytes, so a REAL gives 4 and an array of 8 REAL gives 32. SizeInBits
            // gives the same extent in bits.
            [Description("Gets the number of bytes required to store a value of the type in the memory of the PLC.")]
            get;
        }
        /// <summary>
        /// Gets the number of bits required to store a value of the type in the memory of the PLC.
        /// </summary>
        int SizeInBits
        {
            // SizeInBits is the finer measure, for example 32 for a REAL or a DINT. It is the one
            // to use for a value that occupies less than a whole byte.
            [Description("Gets the number of bits required to store a value of the type in the memory of the PLC.")]
            get;
        }
        /// <summary>
        /// Gets the type code of the PLC type represented.
        /// </summary>
        PlcTypeCode TypeCode
        {
            // TypeCode identifies the PLC type as an enum value; the other properties describe
            // that type's shape and its place in memory.
            [Description("Gets the type code of the PLC type represented.")]
            get;
        }
        /// <summary>
        /// Gets the type of the elements of an array type.
        /// </summary>
        [Description("Gets the type of the elements of an array type.")]
        IPlcType GetElementType(int index);
        /// <summary>
        /// Creates a copy of the type at the specified address.
        /// </summary>
        [Description("Creates a copy of the type at the specified address.")]
        IPlcType Relocate(string address);
        /// <summary>
        /// Creates a copy of the type whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the type whose address is moved by the specified offsets.")]
        IPlcType RelocateRelative(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Returns a string that represents the type, including its address.
        /// </summary>
        [Description("Returns a string that represents the type, including its address.")]
        [DispId(0)]
        string ToString();
    }
    /// <summary>
    /// Dual COM interface shared by every PLC value, whatever its data type. Value and the read
    /// results are typed object, so they cross COM as Variants. The typed interfaces repeat these
    /// members with concrete types, and their Relocate returns this interface. Here the value
    /// argument of SetValueUsingConnection and SetValueUsingDevice is optional and defaults to
    /// null, whereas the typed interfaces require one.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a value stored in a programmable logic controller (PLC), described by its address and type.")]
    [Guid("78F4B468-132C-408E-B9ED-8958F12A1514")]
    public interface IPlcValue
    {
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status
        {
            // Status reflects only the latest read or write; check it before the next operation
            // replaces it.
            [Description("Gets the status of the most recent read or write operation of the value.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag
        {
            // Tag is data owned by the caller; no member here reads it.
            [Description("Gets or sets additional user data about the value.")]
            get;
            // Because Tag is object, the setter accepts any Variant.
            set;
        }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type
        {
            // Type describes the PLC data type and address, and its FrameworkType says which VBA
            // type to expect in Value.
            [Description("Gets the type information of the value, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the value assigned to the PLC value.
        /// </summary>
        [PropertyMarker]
        object Value
        {
            // Value is a Variant whose content depends on Type, for example a Single for a REAL or
            // a String for a STRING. When the kind is not known in advance, compare VarType with
            // Type.FrameworkType.
            [Description("Gets or sets the value assigned to the PLC value.")]
            get;
            // Any Variant can be assigned, so IsValidType and IsValidValue let a caller test a
            // value first. ValidateValue returns nothing, so it reports a rejected value by
            // raising an error.
            set;
        }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [Description("Reads the current value of the PLC value from the device of the specified connection.")]
        object GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [Description("Reads the current value of the PLC value from the specified device.")]
        object GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes a value to the data area of the PLC value using the specified connection.
        /// </summary>
        [Description("Writes a value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, object value = null);
        /// <summary>
        /// Writes a value to the data area of the PLC value of the specified device.
        /// </summary>
        [Description("Writes a value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, object value = null);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [Description("Returns a string that represents the PLC value, including its address and value.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Provides the members of a collection of PLC values, which can be read and written within one operation.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a collection of PLC values, which can be read and written within one operation.")]
    [Guid("EDD6931F-1F96-4E66-ACEF-F62BD180EB35")]
    public interface IPlcValueCollection
    {
        /// <summary>
        /// Gets the number of PLC values in the collection.
        /// </summary>
        int Count
        {
            // Count bounds the zero-based indexes taken by GetItem, SetItem and RemoveAt. With a
            // Count of 3 the valid indexes are 0, 1 and 2, unlike in a 1-based VBA Collection.
            // ToArray, with DispId 0, is the collection's default member.
            [Description("Gets the number of PLC values in the collection.")]
            get;
        }
        /// <summary>
        /// Adds a PLC value to the end of the collection.
        /// </summary>
        [Description("Adds a PLC value to the end of the collection.")]
        void Add(PlcValue item);
        /// <summary>
        /// Removes all PLC values from the collection.
        /// </summary>
        [Description("Removes all PLC values from the collection.")]
        void Clear();
        /// <summary>
        /// Determines whether the collection contains the specified PLC value.
        /// </summary>
        [Description("Determines whether the collection contains the specified PLC value.")]
        bool Contains(PlcValue item);
        /// <summary>
        /// Gets the PLC value at the specified index.
        /// </summary>
        [Description("Gets the PLC value at the specified index.")]
        PlcValue GetItem(int index);
        /// <summary>
        /// Returns the zero-based index of the specified PLC value.
        /// </summary>
        [Description("Returns the zero-based index of the specified PLC value.")]
        int IndexOf(PlcValue item);
        /// <summary>
        /// Inserts a PLC value at the specified index.
        /// </summary>
        [Description("Inserts a PLC value at the specified index.")]
        void Insert(int index, PlcValue item);
        /// <summary>
        /// Removes the first occurrence of the specified PLC value from the collection.
        /// </summary>
        [Description("Removes the first occurrence of the specified PLC value from the collection.")]
        bool Remove(PlcValue item);
        /// <summary>
        /// Removes the PLC value at the specified index.
        /// </summary>
        [Description("Removes the PLC value at the specified index.")]
        void RemoveAt(int index);
        /// <summary>
        /// Replaces the PLC value at the specified index.
        /// </summary>
        [Description("Replaces the PLC value at the specified index.")]
        void SetItem(int index, PlcValue item);
        /// <summary>
        /// Copies the PLC values of the collection to a new array.
        /// </summary>
        [Description("Copies the PLC values of the collection to a new array.")]
        [DispId(0)]
        PlcValue[] ToArray();
    }
    /// <summary>
    /// Defines the events of a PLC value (dispatch interface for event sinks).
    /// </summary>
    [Description("Defines the events of a PLC value (dispatch interface for event sinks).")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("7D860178-4825-46DB-B0A6-E7C57D7FA8ED")]
    public interface IPlcValueEvents
    {
        /// <summary>
        /// Occurs when the value of a PLC value has changed.
        /// </summary>
        [Description("Occurs when the value of a PLC value has changed.")]
        [DispId(1)]
        void Changed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ValueChangedEventArgs e);
    }
}
