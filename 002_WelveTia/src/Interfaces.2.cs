/*
 * Declares the internal contracts for named PLC values, arrays, address nodes, devices and tag
 * groups. Addressable items share IIndexable's four Offset overloads, and IBindable<T> re-declares
 * them so that they return the implementing type. Values move either through NotifyHandler
 * callbacks or through overloads that take a plain value, a NativeDevice or a PlcDeviceConnection.
 * The array and typed forms build on NativeValueBase, adding a count, index access or typed
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

internal interface IOwned {
    IDisposableCell GetRoot();
}

/// <summary>
/// Adds typed enumeration to IOwned. GetEnumerator returns an IChained&lt;T&gt;, which is both a
/// value cell and closable.
/// </summary>
internal interface OwnedValue<T> : IOwned {
    IChained<T> GetEnumerator();
}

internal interface IDisposableCell {
    bool IsReady();
    object GetValue();
    void Reset();
}

internal interface ISynchronized {
    void Close();
}

/// <summary>
/// The new GetValue hides IDisposableCell.GetValue, so a caller holding IChained&lt;T&gt; gets a T,
/// while a caller holding IDisposableCell still gets object.
/// </summary>
internal interface IChained<T> : IDisposableCell, ISynchronized {
    new T GetValue();
}

internal interface IEventSubscriber : IDisposable {
    void AddHandler(EventHandler handler);
    void RemoveHandler(EventHandler handler);
}

internal interface IDescriptor {
    Address2 Type { get; }
}

internal interface OperationResult {
    ErrorStatus Status { get; }
}

internal interface INamedDescriptor : IDescriptor {
    string Description { get; set; }
    CacheKey Name { get; }
}

/// <summary>
/// An offset is given in growing precision as operand, byte and bit numbers, or bundled in an
/// AccessContext.
/// </summary>
internal interface IIndexable {
    IIndexable Offset(int operandNumber);
    IIndexable Offset(int operandNumber, int byteNumber);
    IIndexable Offset(int operandNumber, int byteNumber, int bitNumber);
    IIndexable Offset(AccessContext context);
}

/// <summary>
/// The self-referencing constraint lets each implementer return its own type from Offset, and
/// implementers must still answer the base IIndexable overloads.
/// </summary>
internal interface IBindable<T> : IIndexable where T : IBindable<T> {
    new T Offset(int operandNumber);
    new T Offset(int operandNumber, int byteNumber);
    new T Offset(int operandNumber, int byteNumber, int bitNumber);
    new T Offset(AccessContext context);
}

[System.Reflection.Preserve]
internal interface LicenseStore {
    void Apply(Func<string, bool> predicate);
    IEnumerable<string> Where(Func<string, bool> predicate);
    void Apply(Func<string, bool> predicate, string first, string second);
}

/// <summary>
/// Read and Write each appear in both directions. The parameterless forms return object, the forms
/// with a value parameter take one, and the device and connection overloads follow the same split.
/// </summary>
internal interface NativeValueBase : INamedDescriptor, IDescriptor, OperationResult, IBindable<NativeValueBase>, IIndexable, ISupportInitialize {
    void Read(NotifyHandler handler);
    void Write(NotifyHandler handler);
    object Read();
    void Read(object value);
    object Write();
    void Write(object value);
    object Read(NativeDevice device);
    object Read(Welrator.Advanced.PlcDeviceConnection connection);
    bool CanRead(object value);
    bool CanWrite(object value);
    void Write(NativeDevice device);
    void Read(NativeDevice device, object value);
    void Write(Welrator.Advanced.PlcDeviceConnection connection);
    void Read(Welrator.Advanced.PlcDeviceConnection connection, object value);
    void Validate(object value);
}

/// <summary>
/// GetAt yields an element as its own NativeValueBase, while the indexer yields the element's raw
/// value.
/// </summary>
internal interface PlcArrayData : NativeValueBase, INamedDescriptor, IDescriptor, OperationResult, IBindable<NativeValueBase>, IIndexable, ISupportInitialize, IEnumerable {
    int Count();
    object this[int index] { get; }
    NativeValueBase GetAt(int index);
}

internal interface BoundNode : IBindable<BoundNode>, IIndexable {
    CacheKey Resolve();
    Address2 GetKind();
    BoundNode Resolve(Address address);
}

/// <summary>
/// Re-declares Write() and the device and connection reads with T instead of object, hiding the
/// NativeValueBase members of the same signature.
/// </summary>
internal interface ITypedPlcItem<T> : NativeValueBase, INamedDescriptor, IDescriptor, OperationResult, IBindable<NativeValueBase>, IIndexable, ISupportInitialize {
    void AddListener(ValueChangedHandler<T> handler);
    void RemoveListener(ValueChangedHandler<T> handler);
    new T Write();
    void Write(T value);
    new T Read(NativeDevice device);
    new T Read(Welrator.Advanced.PlcDeviceConnection connection);
    void Read(NativeDevice device, T value);
    void Read(Welrator.Advanced.PlcDeviceConnection connection, T value);
}

internal interface IPlcTargetSet : BoundNode, IBindable<BoundNode>, IIndexable {
    int Count();
}

/// <summary>
/// Binds ITypedPlcItem to T[] so the whole array reads as one value. The new indexer and GetAt
/// return T and TItem per element, and the TItem constraint ties each element's item type to T.
/// </summary>
internal interface IPlcArrayBase<T, TItem> : ITypedPlcItem<T[]>, NativeValueBase, INamedDescriptor, IDescriptor, OperationResult, IBindable<NativeValueBase>, IIndexable, ISupportInitialize, PlcArrayData, IEnumerable, IEnumerable<T> where TItem : ITypedPlcItem<T> {
    new T this[int index] { get; }
    new TItem GetAt(int index);
}

internal interface NativeDevice {
    NativeDeviceEndPoint EndPoint { get; set; }
    string Name { get; set; }
    SymbolCollection Objects { get; }
    NamedItemCollection Types { get; }
    ItemCollection Values { get; }
    Welrator.Advanced.PlcDeviceConnection CreateConnection();
    Welrator.Advanced.PlcDeviceConnection CreateConnection(bool value);
    DeviceAddressBinding GetBlock(OperandName operand);
    NativeDeviceInfo GetInfo();
}

/// <summary>
/// LastUpdated returns a nullable DateTime, so callers must handle a null timestamp.
/// </summary>
internal interface NativeDeviceInfo {
    string Address();
    NativeDevice Device();
    bool IsOnline();
    bool IsLocked();
    bool IsReadOnly();
    bool IsProtected();
    bool IsEnabled();
    bool IsDefault();
    bool IsVisible();
    bool IsValid();
    bool IsBusy();
    string Model();
    string Firmware();
    string SerialNumber();
    string Vendor();
    string Manufacturer();
    string Revision();
    string Comment();
    DateTime? LastUpdated();
}

internal interface IPlcDeviceTarget : BoundNode, IBindable<BoundNode>, IIndexable {
    object Owner();
}

/// <summary>
/// Configure() returns an Address2, while its object, Provider and ObjectValueBase overloads take
/// input. GetNodes and GetPorts return sequences of those latter two types.
/// </summary>
internal interface TagGroup : OperationResult, ISupportInitialize {
    Address2 Configure();
    object GetData();
    void Configure(object data);
    void Configure(IEnumerable<Provider> providers);
    void Configure(IEnumerable<ObjectValueBase> values);
    IEnumerable<Provider> GetNodes();
    IEnumerable<ObjectValueBase> GetPorts();
}
