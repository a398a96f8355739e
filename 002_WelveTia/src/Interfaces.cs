/*
 * Declares the internal contracts of the controller object model. A variable combines naming,
 * typing, a status and indexed child access, and reads or writes values on a device or on a
 * connection. IPlcObservable and IPlcArrayList narrow these members to a typed value or typed
 * elements by using new members that hide the object-typed ones. IPlcIndexable2 re-declares
 * GetChild with a self-referencing type parameter so that children come back as the implementer's
 * own kind. Devices create connections and expose collections of values, types and objects, while
 * cursors and stream helpers cover enumeration and asynchronous I/O.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;

internal interface IPlcNode : IPlcIndexable2<IPlcNode>, IPlcIndexable
{
	TrimmedName GetLocation();

	PlcTag GetDataType();

	string GetDisplayText();

	IPlcNode WithLocation(PlcValue2 location);
}

/// <summary>
/// Adds element access to IPlcVariable: a count, an object indexer and GetItem, plus IEnumerable so
/// that callers can use foreach.
/// </summary>
internal interface IPlcElementList : IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize, IEnumerable
{
	int GetCount();

	object this[int index] { get; }

	IPlcVariable GetItem(int index);
}

/// <summary>
/// The typed members mirror object-typed members of IPlcVariable. The new keyword hides
/// GetInitialValue and GetValue, so callers that hold this interface get T without a cast, while
/// the object versions stay reachable through IPlcVariable.
/// </summary>
internal interface IPlcObservable<T> : IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize
{
	void AddChangedHandler(ValueChangedHandler<T> handler);

	void RemoveChangedHandler(ValueChangedHandler<T> handler);

	new T GetInitialValue();

	/// <summary>
	/// Stores the value locally; IPlcVariable has the object-typed form.
	/// </summary>
	void StoreValue(T value);

	new T GetValue(IPlcDevice2 device);

	new T GetValue(Welrator.Advanced.PlcDeviceConnection connection);

	void SetValueOn(IPlcDevice2 device, T value);

	void SetValueOnConnection(Welrator.Advanced.PlcDeviceConnection connection, T value);
}

/// <summary>
/// Reading and writing come in three forms: without a target, with an IPlcDevice2, or with a
/// PlcDeviceConnection. The three validation members sit beside them.
/// </summary>
internal interface IPlcVariable : INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize
{
	void AddChangedHandler(ErrorEventHandler handler);

	void RemoveChangedHandler(ErrorEventHandler handler);

	object GetValue();

	void SetValue(object value);

	object GetInitialValue();

	void StoreValue(object value);

	object GetValue(IPlcDevice2 device);

	object GetValue(Welrator.Advanced.PlcDeviceConnection connection);

	bool IsValidValue(object value);

	bool IsValidType(object value);

	void SetValueOn(IPlcDevice2 device);

	void SetValueOn(IPlcDevice2 device, object value);

	void SetValueOnConnection(Welrator.Advanced.PlcDeviceConnection connection);

	void SetValueOnConnection(Welrator.Advanced.PlcDeviceConnection connection, object value);

	void ValidateValue(object value);
}

internal interface IPlcIndexedNode : IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
	int GetIndex();
}

internal interface IPlcIndexable
{
	IPlcIndexable GetChild(int index);

	IPlcIndexable GetChild(int index, int subIndex);

	IPlcIndexable GetChild(int index, int subIndex, int bitIndex);

	IPlcIndexable GetChild(PlcAddress2 address);
}

/// <summary>
/// The constraint T : IPlcIndexable2&lt;T&gt; ties T to the implementing kind. For IPlcNode, every
/// GetChild overload therefore returns IPlcNode, while the hidden IPlcIndexable versions return the
/// untyped base.
/// </summary>
internal interface IPlcIndexable2<T> : IPlcIndexable where T : IPlcIndexable2<T>
{
	new T GetChild(int index);

	new T GetChild(int index, int subIndex);

	new T GetChild(int index, int subIndex, int bitIndex);

	new T GetChild(PlcAddress2 address);
}

internal interface IEventSource : IDisposable
{
	void AddStateChanged(EventHandler handler);

	void RemoveStateChanged(EventHandler handler);
}

[Preserve]
internal interface IStringFilter
{
	void RemoveMatching(Func<string, bool> predicate);

	IEnumerable<string> GetMatching(Func<string, bool> predicate);

	void ReplaceMatching(Func<string, bool> predicate, string oldValue, string newValue);
}

internal interface ITyped
{
	PlcTag Type { get; }
}

internal interface IHasStatus
{
	OperationStatus Status { get; }
}

internal interface INamed : ITyped
{
	string Description { get; set; }

	TrimmedName Name { get; }
}

/// <summary>
/// SetChildren and the two getters each come in a TagAccessor2 form and a FilterItem form.
/// ISupportInitialize adds BeginInit and EndInit.
/// </summary>
internal interface IPlcTagContainer : IHasStatus, ISupportInitialize
{
	PlcTag GetDataType();

	object GetValue();

	void SetValue(object value);

	void SetChildren(IEnumerable<TagAccessor2> items);

	void SetChildren(IEnumerable<FilterItem> children);

	IEnumerable<TagAccessor2> GetItems();

	IEnumerable<FilterItem> GetChildren();
}

internal interface IPlcRecordNode : IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
	object GetValue();
}

internal interface IPlcInfo
{
	string GetName();

	IPlcDevice2 GetDevice();

	bool IsReadOnly();

	bool IsForced();

	bool IsOnline();

	bool HasUnit();

	bool IsArray();

	bool IsStatic();

	bool IsWritable();

	bool IsVisible();

	bool IsEnabled();

	string GetComment();

	string GetFormat();

	string GetUnit();

	string GetDescription();

	string GetTypeName();

	string GetSymbol();

	string GetTooltip();

	DateTime? GetTimestamp();
}

/// <summary>
/// T is the element type and TItem the observable for a single element. The indexer yields a plain
/// T value, while GetItem yields the TItem wrapper, and both hide the object-typed members of
/// IPlcElementList.
/// </summary>
internal interface IPlcArrayList<T, TItem> : IPlcObservable<T[]>, IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize, IPlcElementList, IEnumerable, IEnumerable<T> where TItem : IPlcObservable<T>
{
	new T this[int index] { get; }

	new TItem GetItem(int index);
}

/// <summary>
/// EndPoint and Name are settable, while the three collections are get-only. CreateConnection is
/// offered both with and without an open flag.
/// </summary>
internal interface IPlcDevice2
{
	NetworkChannelBase EndPoint { get; set; }

	string Name { get; set; }

	NamedItemCollection Objects { get; }

	NodeCollection Types { get; }

	NamedItemCollection2 Values { get; }

	Welrator.Advanced.PlcDeviceConnection CreateConnection();

	Welrator.Advanced.PlcDeviceConnection CreateConnection(bool open);

	BlockBase GetBlock(BlockAddress address);

	IPlcInfo GetInfo();
}

internal interface IEnumerableSource
{
	IPlcCursor GetCursor();
}

/// <summary>
/// Follows the MoveNext, Current and Reset pattern of IEnumerator, with GetCurrent returning
/// object; IPlcTypedCursor adds a typed GetCurrent and, through ICloseable, Close.
/// </summary>
internal interface IPlcCursor
{
	bool MoveNext();

	object GetCurrent();

	void Reset();
}

internal interface IPlcEnumerable<T> : IEnumerableSource
{
	IPlcTypedCursor<T> GetEnumerator();
}

internal interface ICloseable
{
	void Close();
}

internal interface IPlcTypedCursor<T> : IPlcCursor, ICloseable
{
	new T GetCurrent();
}
