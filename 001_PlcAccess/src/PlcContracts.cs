/*
 * Declares the contracts for reading and writing PLC data. A variable combines a tag name, a type
 * descriptor, a status tracker, relocation and ISupportInitialize. It reads or writes its value
 * through either an IPlcDevice or a PlcDeviceConnection and raises Changed. Typed variants hide
 * the object-based members with typed ones, and array variables add per-element access. Devices
 * create connections and expose info, operands carry names and types, and value accessors also
 * take and give values as sequences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

internal interface IDataItem : ITypedItem
{
    string Description { get; set; }
    TagName Name { get; }
}

internal interface ITypedItem
{
    TagDescriptor Type { get; }
}

internal interface IStatusHolder
{
    StatusTracker Status { get; }
}

/// <summary>
/// Codes 0 to 19 run without gaps and Object stands apart at 100; Empty is 0, the enum's default
/// value.
/// </summary>
internal enum PlcValueType
{
    Empty = 0,
    Bool = 1,
    Byte = 2,
    Char = 3,
    Int = 4,
    Word = 5,
    DInt = 6,
    DWord = 7,
    Real = 8,
    Double = 9,
    Date = 10,
    Time = 11,
    TimeOfDay = 12,
    S5Time = 13,
    DateTime = 14,
    String = 15,
    LInt = 16,
    LWord = 17,
    LReal = 18,
    DateTimeLong = 19,
    Object = 100
}

internal interface IEventSource : IDisposable
{
    void Subscribe(EventHandler handler);
    void Unsubscribe(EventHandler handler);
}

/// <summary>
/// Relocation goes through ISelfRelocatable, so relocating a variable still yields an IPlcVariable.
/// </summary>
internal interface IPlcVariable : IDataItem, IStatusHolder, ISelfRelocatable<IPlcVariable>, ISupportInitialize
{
    event ValueChangedHandler Changed;

    object Tag { get; set; }
    object Value { get; set; }

    object GetValue(IPlcDevice device);
    object GetValue(WelveTia.Advanced.PlcDeviceConnection connection);
    bool IsValidType(object value);
    bool IsValidValue(object value);
    void SetValue(IPlcDevice device);
    void SetValue(IPlcDevice device, object value);
    void SetValue(WelveTia.Advanced.PlcDeviceConnection connection);
    void SetValue(WelveTia.Advanced.PlcDeviceConnection connection, object value);
    void ValidateValue(object value);
}

/// <summary>
/// Count is a method, not a property, and the indexer returns object; GetVariable returns the
/// element as a variable instead of its value.
/// </summary>
internal interface IPlcVariableCollection : IPlcVariable, IEnumerable
{
    int Count();
    object this[int index] { get; }
    IPlcVariable GetVariable(int index);
}

internal interface IPlcOperand : ISelfRelocatable<IPlcOperand>
{
    TagName GetName();
    TagDescriptor GetDataType();
    IPlcOperand WithName(Address address);
}

internal interface ISizedOperand : IPlcOperand
{
    int GetLength();
}

/// <summary>
/// Typed handlers are added and removed by method rather than through an event; the typed Value and
/// GetValue hide the object versions.
/// </summary>
internal interface ITypedPlcVariable<T> : IPlcVariable
{
    void AddChangedHandler(TypedChangedHandler<T> handler);
    void RemoveChangedHandler(TypedChangedHandler<T> handler);

    new T Value { get; set; }

    new T GetValue(IPlcDevice device);
    new T GetValue(WelveTia.Advanced.PlcDeviceConnection connection);
    void SetValue(IPlcDevice device, T value);
    void SetValue(WelveTia.Advanced.PlcDeviceConnection connection, T value);
}

/// <summary>
/// The array's Value is a T[]; the indexer and GetVariable hide the collection's object and
/// IPlcVariable members with T and TVariable.
/// </summary>
internal interface IPlcVariableArray<T, TVariable> : ITypedPlcVariable<T[]>, IPlcVariableCollection, IEnumerable<T>
    where TVariable : ITypedPlcVariable<T>
{
    new T this[int index] { get; }
    new TVariable GetVariable(int index);
}

[System.Reflection.Preserve]
internal interface INameFilter
{
    void RemoveMatching(Func<string, bool> predicate);
    IEnumerable<string> FindMatching(Func<string, bool> predicate);
    void RemoveMatching(Func<string, bool> predicate, string first, string second);
}

internal interface IPlcDevice
{
    IConnectionEndPoint EndPoint { get; set; }
    string Name { get; set; }
    ObjectCollection2 Objects { get; }
    TypeCollection Types { get; }
    ValueCollection Values { get; }

    WelveTia.Advanced.PlcDeviceConnection CreateConnection();
    WelveTia.Advanced.PlcDeviceConnection CreateConnection(bool flag);
    PlcBlock GetBlock(BlockReference reference);
    IDeviceInfo GetInfo();
}

internal interface IDeviceInfo
{
    string GetDeviceName();
    IPlcDevice GetDevice();
    bool IsOnline();
    bool IsReadOnly();
    bool IsEmulated();
    bool HasFirmware();
    bool IsProtected();
    bool IsSimulated();
    bool IsLicensed();
    bool IsSupported();
    bool IsBusy();
    string GetFirmwareVersion();
    string GetSerialNumber();
    string GetOrderNumber();
    string GetManufacturer();
    string GetModel();
    string GetDescriptionText();
    string GetLocation();
    DateTime? GetLastUpdated();
}

internal interface IPlcValueSource : IPlcOperand
{
    object GetPayload();
}

/// <summary>
/// Values move as ValueItem or TagReader sequences, with a matching set and get for each kind.
/// </summary>
internal interface IValueAccessor : IStatusHolder, ISupportInitialize
{
    TagDescriptor GetDataType();
    object GetValue();
    void SetValue(object value);
    void SetValues(IEnumerable<ValueItem> items);
    void SetValues(IEnumerable<TagReader> items);
    IEnumerable<ValueItem> GetItemsOf();
    IEnumerable<TagReader> GetItemsBf();
}

[System.Reflection.Preserve]
internal delegate Exception ExceptionFactory(RuleTarget target, RuleResult result);

internal delegate void ChangeEventHandler(object sender, ChangeEventArgs e);

internal delegate void ValueChangedHandler(object sender, ValueChangedEventArgs2 e);

internal delegate void TypedChangedHandler<T>(object sender, ValueChangedEventArgs<T> e);

/// <summary>
/// The codes are not contiguous: S7300 and S7400 take 23 and 24, apart from the combined S7300_400
/// at 2.
/// </summary>
internal enum CpuFamily
{
    Logo = 0,
    S7200 = 1,
    S7300_400 = 2,
    S71200 = 3,
    S71500 = 4,
    S7300 = 23,
    S7400 = 24
}
