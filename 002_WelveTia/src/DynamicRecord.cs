/*
 * Wraps controller record tags in an object whose members come from two places: attributed fields
 * and properties of subclasses, found by reflection, and the child nodes of a record type. Callers
 * read and write those members by member object, by name, by a path of names or through the
 * dynamic keyword. Reflected member sequences are cached per runtime type and shared by all
 * instances, while each instance keeps its own collection keyed by member location. Dynamic access
 * is turned into calls of the by-name indexer, so unknown names throw the same ArgumentException.
 * Alongside sit a data-block address type, shared descriptors for real and long date-time values,
 * a 64-bit integer variable that goes through a device connection, and the keyed member
 * collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using Welrator.Advanced;

internal sealed partial class DynamicRecord : INamed, ITyped, IPlcIndexable2<DynamicRecord>, IPlcIndexable, INotifyPropertyChanged, IDynamicMetaObjectProvider
{
    /// <summary>
    /// Turns dynamic get and set operations on a record into calls of its by-name indexer, and
    /// reports member names through GetDynamicMemberNames.
    /// </summary>
    private sealed class MemberBinder : DynamicMetaObject
    {
        public MemberBinder(Expression expression, DynamicRecord record)
            : base(expression, BindingRestrictions.Empty, record)
        {
        }

        public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
        {
            // The receiver expression is typed as object, so it is converted to the runtime type
            // before the indexer can be applied to it.
            var instance = Expression.Convert(Expression, LimitType);
            // Resolves the instance indexer that takes one String and returns object, which in
            // this class is the by-name indexer.
            var indexer = typeof(DynamicRecord).GetProperty(StringTable.aqh(1156724257), typeof(object), new[] { typeof(String) });
            var access = Expression.Property(instance, indexer, new Expression[] { Expression.Constant(binder.Name) });
            // The type restriction lets the DLR reuse this rule only while the receiver has the
            // same runtime type; an instance of another subclass is bound again.
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
            return new DynamicMetaObject(access, restrictions);
        }

        public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
        {
            var instance = Expression.Convert(Expression, LimitType);
            var indexer = typeof(DynamicRecord).GetProperty(StringTable.aqh(1156724257), typeof(object), new[] { typeof(String) });
            // The incoming value is converted to object because Expression.Assign needs matching
            // types, so an int assigned through dynamic code can still build; the indexer setter
            // then performs the write and throws ArgumentException for an unknown name.
            var assign = Expression.Assign(Expression.Property(instance, indexer, new Expression[] { Expression.Constant(binder.Name) }), Expression.Convert(value.Expression, typeof(Object)));
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
            return new DynamicMetaObject(assign, restrictions);
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // With no bound value there is no record to inspect, so the sequence is empty.
            if (!this.HasValue)
            {
                yield break;
            }

            var record = this.Value as DynamicRecord;
            if (record == null)
            {
                yield break;
            }

            // Names are taken from each member's location, the same value the member collection is
            // keyed by.
            foreach (var member in record.members)
            {
                yield return member.GetLocation().GetValue();
            }
        }
    }

    /// <summary>
    /// The data type of an attributed member: its field or property type placed at the address its
    /// PlcAddressAttribute names.
    /// </summary>
    internal static PlcTag GetMemberType(MemberInfo member)
    {
        var attribute = member.GetAttributeOfInherit<PlcAddressAttribute>(false);
        var property = member as PropertyInfo;
        Type memberType = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        return PlcTag.Create(memberType, (PlcValue2)attribute.GetAddress());
    }

    /// <summary>
    /// Builds accessors for every instance field or property of a subclass, public or not, that
    /// carries PlcAddressAttribute. Members declared on DynamicRecord itself are skipped, so the
    /// base class's own properties never become record members. The sequence is lazy, so reflection
    /// runs when it is enumerated.
    /// </summary>
    private static IEnumerable<DataItemBase> EnumerateReflectedMembers(Type type)
    {
        if (type == typeof(DynamicRecord))
        {
            yield break;
        }

        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField | BindingFlags.GetProperty | BindingFlags.SetProperty;
        // Instance members of any visibility are requested, so methods and events come back too
        // and fall through both type checks below without producing an accessor.
        var members = type.GetMembers(flags);
        for (var index = 0; index < members.Length; index++)
        {
            var member = members[index];
            if (member.DeclaringType == typeof(DynamicRecord) || !AttributeExtensions.HasAttribute<PlcAddressAttribute>(member))
            {
                continue;
            }

            var memberType = DynamicRecord.GetMemberType(member);
            var property = member as PropertyInfo;
            if (property != null)
            {
                yield return new PropertyAccessor((TrimmedName)member.Name, memberType, property);
                continue;
            }

            var field = member as FieldInfo;
            if (field != null)
            {
                yield return new FieldAccessor((TrimmedName)member.Name, memberType, field);
            }
        }
    }

    /// <summary>
    /// The Description and Tag setters do not raise this; it fires only through
    /// RaisePropertyChanged or OnPropertyChanged.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Shared by all instances and threads, keyed by the runtime subclass type, and holds the
    /// member sequence produced for each type.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ConcurrentDictionary<Type, IEnumerable<DataItemBase>> membersCache = new ConcurrentDictionary<Type, IEnumerable<DataItemBase>>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string description;

    /// <summary>
    /// Holds both reflected members and members added from the record type's children; keyed by
    /// location, so each location appears once.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemberCollection members;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TrimmedName name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object tag;

    /// <summary>
    /// The record type that supplies Name, the source used by ToString and the children reached by
    /// GetChild.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObjectArray type;

    /// <summary>
    /// Combined delegate of all change listeners, changed only through the compare-exchange loops
    /// in AddChangeHandler and RemoveChangeHandler.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataChangedHandler changeHandler;

    /// <summary>
    /// Members must exist before the record type is built, because the type is created from these
    /// same members cast to IPlcNode. A subclass with two attributed fields yields two accessors
    /// and a type with those two nodes, the default layout and no address.
    /// </summary>
    public DynamicRecord()
    {
        this.members = new MemberCollection(EnumerateTypeMembers(GetType()));
        this.type = ObjectArray.Create17(ArrayLayout.Default, Enumerable.Cast<IPlcNode>(this.members));
        this.name = this.type.Name;
    }

    /// <summary>
    /// Same as the parameterless constructor, except that the record type is created at the given
    /// address; a null address throws before any work is done.
    /// </summary>
    public DynamicRecord(PlcValue2 address)
    {
        ArgumentGuard.ValidateNotNull(address, StringTable.aqh(1156722583), false);
        this.members = new MemberCollection(EnumerateTypeMembers(GetType()));
        this.type = ObjectArray.Create15(address, ArrayLayout.Default, Enumerable.Cast<IPlcNode>(this.members));
        this.name = this.type.Name;
    }

    /// <summary>
    /// Starts from the reflected members and then adds one TagAccessor per child of the given type
    /// whose location is not yet taken. An attributed field or property of a subclass therefore
    /// wins over a child node with the same location and keeps its own storage.
    /// </summary>
    public DynamicRecord(ObjectArray type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(1156722021), false);
        this.members = new MemberCollection(EnumerateTypeMembers(GetType()));
        this.type = type;
        this.name = this.type.Name;
        foreach (IPlcNode node in this.type.GetChildren())
        {
            var accessor = new TagAccessor(node);
            if (!this.members.Contains(accessor.GetLocation()))
            {
                this.members.Add(accessor);
                var reference = node as TagReference;
                var recordNode = node as IPlcRecordNode;
                // The initial value depends on the node kind. A reference gets its data type's
                // type info, a nested record node gets its current value, and anything else gets a
                // fresh default from its data type, which for a RealValue data type is 0d.
                if (reference != null)
                {
                    accessor.Write(this, node.GetDataType().GetTypeInfo());
                }
                else if (recordNode != null)
                {
                    accessor.Write(this, recordNode.GetValue());
                }
                else
                {
                    accessor.Write(this, node.GetDataType().CreateInstance());
                }
            }
        }
    }

    /// <summary>
    /// The chained constructor has already set the name from the type; this replaces it, which
    /// makes ToString use its renamed form.
    /// </summary>
    public DynamicRecord(PlcValue2 address, TrimmedName name)
        : this(address)
    {
        ArgumentGuard.ValidateNotNull(name, StringTable.aqh(1156718983), false);
        this.name = name;
    }

    public DynamicRecord(ObjectArray type, TrimmedName name)
        : this(type)
    {
        ArgumentGuard.ValidateNotNull(name, StringTable.aqh(1156718983), false);
        this.name = name;
    }

    /// <summary>
    /// Lock-free add: the current delegate is combined with the handler and published only if no
    /// other thread changed the field in the meantime. When CompareExchange returns a different
    /// value, the loop retries with that newer value, so no concurrent add or remove is lost.
    /// Adding the same handler twice registers it twice.
    /// </summary>
    public void AddChangeHandler(DataChangedHandler handler)
    {
        var current = this.changeHandler;
        DataChangedHandler previous;
        do
        {
            previous = current;
            var combined = (DataChangedHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref this.changeHandler, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// The same retry loop with Delegate.Remove, which drops the last matching registration;
    /// removing a handler that was never added leaves the list unchanged.
    /// </summary>
    public void RemoveChangeHandler(DataChangedHandler handler)
    {
        var current = this.changeHandler;
        DataChangedHandler previous;
        do
        {
            previous = current;
            var remaining = (DataChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref this.changeHandler, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    public String Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    public MemberCollection Members
    {
        get { return this.members; }
    }

    public TrimmedName Name
    {
        get { return this.name; }
    }

    public Object Tag
    {
        get { return this.tag; }
        set { this.tag = value; }
    }

    public PlcTag Type
    {
        get { return this.type; }
    }

    /// <summary>
    /// Accepts only an item contained in this record's own collection, checked by item equality
    /// rather than by key. Anything else throws an ArgumentException with no message, on both read
    /// and write.
    /// </summary>
    public Object this[DataItemBase member]
    {
        get
        {
            if (this.members.Contains(member))
            {
                return member.Read(this);
            }

            throw new ArgumentException();
        }
        set
        {
            if (this.members.Contains(member))
            {
                member.Write(this, value);
                return;
            }

            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Serves both explicit access by name and dynamic member access. The name is converted to
    /// TrimmedName for the check and for the lookup, and an unknown name throws ArgumentException.
    /// </summary>
    public Object this[String memberName]
    {
        get
        {
            if (this.members.Contains((TrimmedName)memberName))
            {
                return this.members[(TrimmedName)memberName].Read(this);
            }

            throw new ArgumentException();
        }
        set
        {
            if (this.members.Contains((TrimmedName)memberName))
            {
                this.members[(TrimmedName)memberName].Write(this, value);
                return;
            }

            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Walks nested records: each name after the first is looked up in the record read from the
    /// previous member. For the path ("Motor", "Speed"), Motor is found here and read, its value
    /// must be a DynamicRecord, and Speed is then found there and read. A missing name or a
    /// non-record value along the way throws ArgumentException. An empty path leaves member null,
    /// so the final Read throws NullReferenceException.
    /// </summary>
    public Object this[params String[] path]
    {
        get
        {
            var record = this;
            DataItemBase member = null;
            foreach (var memberName in path)
            {
                if (member != null)
                {
                    record = member.Read(record) as DynamicRecord;
                }

                if (record == null)
                {
                    throw new ArgumentException();
                }

                if (record.members.Contains((TrimmedName)memberName))
                {
                    member = record.members[(TrimmedName)memberName];
                }
                else
                {
                    throw new ArgumentException();
                }
            }

            return member.Read(record);
        }
        // Only the last member is written. The intermediate records are read but never reassigned,
        // so the write lands in the nested record object that the parent member returned.
        set
        {
            var record = this;
            DataItemBase member = null;
            foreach (var memberName in path)
            {
                if (member != null)
                {
                    record = member.Read(record) as DynamicRecord;
                }

                if (record == null)
                {
                    throw new ArgumentException();
                }

                if (record.members.Contains((TrimmedName)memberName))
                {
                    member = record.members[(TrimmedName)memberName];
                }
                else
                {
                    throw new ArgumentException();
                }
            }

            member.Write(record, value);
        }
    }

    /// <summary>
    /// Each call hands the DLR a binder bound to this record; its rules then route member access
    /// through the string indexer.
    /// </summary>
    DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
    {
        return new MemberBinder(parameter, this);
    }

    /// <summary>
    /// Missing indices default to zero: GetChild(3) becomes GetChild(3, 0) and then GetChild(3, 0,
    /// 0) on the record type. Every call returns a new wrapper around the child.
    /// </summary>
    public DynamicRecord GetChild(int index)
    {
        return GetChild(index, 0);
    }

    /// <summary>
    /// The interface forms only forward to the public overloads, so both routes give the same
    /// record.
    /// </summary>
    IPlcIndexable IPlcIndexable.GetChild(int index)
    {
        return GetChild(index);
    }

    public DynamicRecord GetChild(int index, int index2)
    {
        return GetChild(index, index2, 0);
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int index2)
    {
        return GetChild(index, index2);
    }

    public DynamicRecord GetChild(int index, int index2, int index3)
    {
        return WrapType(this.type.GetChild(index, index2, index3));
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int index2, int index3)
    {
        return GetChild(index, index2, index3);
    }

    public DynamicRecord GetChild(PlcAddress2 address)
    {
        ArgumentGuard.ValidateNotNull(address, StringTable.aqh(1156720086), false);
        return WrapType(this.type.GetChild(address));
    }

    IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 address)
    {
        return GetChild(address);
    }

    /// <summary>
    /// ToString has three forms. It returns just the name when the record keeps its type's name and
    /// the type's source equals that name as a PlcValue2. Otherwise it formats the source with the
    /// name, or, for a renamed record, the whole type with the name.
    /// </summary>
    public override string ToString()
    {
        if (this.type.Name == this.name)
        {
            if (this.type.GetSource() == (PlcValue2)this.name)
            {
                return this.name.GetValue();
            }

            return String.Format(StringTable.aqh(1156720671), this.type.GetSource(), this.name);
        }

        return String.Format(StringTable.aqh(1156720655), this.type.ToString(), this.name);
    }

    /// <summary>
    /// Returns nothing for DynamicRecord itself or for types not derived from it. For a subclass,
    /// the cached sequence is created on the first request for that type; the GetOrAdd factory may
    /// run more than once under contention, but only one result is kept.
    /// </summary>
    internal static IEnumerable<DataItemBase> EnumerateTypeMembers(Type type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(1156722021), false);
        if (!type.IsSubclassOf(typeof(DynamicRecord)) || !(type != typeof(DynamicRecord)))
        {
            yield break;
        }

        foreach (var member in membersCache.GetOrAdd(type, t => EnumerateReflectedMembers(t)))
        {
            yield return member;
        }
    }

    internal void RaiseMemberChanged(DataItemBase member, object oldValue, object newValue)
    {
        OnValueChanged(new ItemChangedEventArgs(member, oldValue, newValue));
    }

    internal void RaisePropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Copying the delegate to a local first means a handler removed on another thread between the
    /// check and the call cannot cause a null invocation.
    /// </summary>
    protected void OnValueChanged(ItemChangedEventArgs e)
    {
        var handler = this.changeHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        var handler = this.PropertyChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException when the child is not an ObjectArray; otherwise the
    /// ObjectArray constructor builds the wrapper's members from the child's nodes.
    /// </summary>
    protected DynamicRecord WrapType(PlcTag tag)
    {
        return new DynamicRecord((ObjectArray)tag);
    }
}

/// <summary>
/// Block address fixed to the data-block kind. Ordering, equality and hashing all delegate to
/// BlockAddress, so they agree with each other.
/// </summary>
[Serializable]
internal sealed class Ipv4Address : BlockAddress, IEquatable<Ipv4Address>, IComparable<Ipv4Address>
{
    [DebuggerStepThrough]
    internal Ipv4Address()
        : base(BlockKind.DataBlock)
    {
    }

    [DebuggerStepThrough]
    protected Ipv4Address(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// The left operand must not be null; a null left throws from the guard instead of being
    /// compared.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator <(Ipv4Address left, Ipv4Address right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.aqh(1156721094), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(Ipv4Address left, Ipv4Address right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.aqh(1156721094), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(Ipv4Address left, Ipv4Address right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Two nulls are equal, and a null left against a non-null right is unequal; otherwise equality
    /// means CompareTo returns zero.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator ==(Ipv4Address left, Ipv4Address right)
    {
        if ((object)left == null)
        {
            return (object)right == null;
        }

        return left.Equals(right);
    }

    /// <summary>
    /// Implemented by swapping the operands, so the guard applies to the right side: a &gt; null
    /// throws, while a &lt; null reaches CompareTo.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator >(Ipv4Address left, Ipv4Address right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(Ipv4Address left, Ipv4Address right)
    {
        return right <= left;
    }

    /// <summary>
    /// Passes the text to BlockAddress.Parse and rejects any result whose kind is not DataBlock with
    /// a FormatException, so only data-block text converts.
    /// </summary>
    [DebuggerStepThrough]
    public static implicit operator Ipv4Address(string value)
    {
        var address = BlockAddress.Parse(value);
        if (address.GetKind() != BlockKind.DataBlock)
        {
            throw new FormatException(StringTable.aqh(1156724687));
        }

        return (Ipv4Address)address;
    }

    /// <summary>
    /// Any object that is not an Ipv4Address is passed on as null, so its result depends on how
    /// BlockAddress.CompareTo treats null.
    /// </summary>
    public override int CompareTo(object other)
    {
        return CompareTo(other as Ipv4Address);
    }

    public int CompareTo(Ipv4Address other)
    {
        return base.CompareTo((BlockAddress)other);
    }

    public override bool Equals(object other)
    {
        return Equals(other as Ipv4Address);
    }

    public bool Equals(Ipv4Address other)
    {
        return CompareTo(other) == 0;
    }

    /// <summary>
    /// Uses the base hash, matching equality, which also comes from the base comparison.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }

    /// <summary>
    /// Each call creates a new tag object bound to this block and the given int; nothing is cached.
    /// </summary>
    public PlcByte2 GetByte(int address)
    {
        return new PlcByte2(this, address);
    }

    public WordTag GetWord(int address)
    {
        return new WordTag(this, address);
    }

    public DWordValue GetDWord(int address)
    {
        return new DWordValue(this, address);
    }

    public LWordTag GetLWord(int address)
    {
        return new LWordTag(this, address);
    }
}

/// <summary>
/// Descriptor for the controller's double type mapped to .NET Double, with one shared default
/// instance.
/// </summary>
internal sealed class RealValue : PlcValueType
{
    private static RealValue instance;

    internal RealValue(TagDescriptor descriptor)
        : base(descriptor)
    {
    }

    private static object syncRoot = new object();

    /// <summary>
    /// The lock makes concurrent first calls create a single shared instance; the instance is read
    /// outside the lock because it never changes once set.
    /// </summary>
    public static RealValue GetInstance()
    {
        lock (syncRoot)
        {
            if (instance == null)
            {
                instance = (RealValue)PlcTag.Create(PlcDataType.Double, typeof(Double));
            }
        }

        return instance;
    }

    [SpecialName]
    public override Object CreateInstance()
    {
        return 0d;
    }

    /// <summary>
    /// The cast throws InvalidCastException if PlcTag.Create returns a type other than RealValue
    /// for these arguments.
    /// </summary>
    public static RealValue Create47(PlcValue2 address)
    {
        return (RealValue)PlcTag.Create(PlcDataType.Double, typeof(Double), address);
    }

    public static RealValue Create46(PlcValue2 address, TrimmedName name)
    {
        return (RealValue)PlcTag.Create(PlcDataType.Double, typeof(Double), address, name);
    }

    /// <summary>
    /// Returns a new LRealTag around this descriptor on every call.
    /// </summary>
    public override ITyped GetTypeInfo()
    {
        return new LRealTag(this);
    }
}

/// <summary>
/// A 64-bit integer variable whose value defaults to 0. The address overloads convert through
/// Int64DataType.Create43, and every constructor ends in one of the two base constructors.
/// </summary>
internal sealed class Int64Value : TypedVariable2<long>
{
    public Int64Value(PlcValue2 address)
        : this(address, 0L)
    {
    }

    public Int64Value(Int64DataType variable)
        : this(variable, 0L)
    {
    }

    public Int64Value(PlcValue2 address, Int64 value)
        : this(Int64DataType.Create43(address), value)
    {
    }

    public Int64Value(Int64DataType variable, Int64 value)
        : base(variable, value)
    {
    }

    public Int64Value(PlcValue2 address, TrimmedName name)
        : this(address, name, 0L)
    {
    }

    public Int64Value(Int64DataType variable, TrimmedName name)
        : this(variable, name, 0L)
    {
    }

    public Int64Value(PlcValue2 address, TrimmedName name, Int64 value)
        : this(Int64DataType.Create43(address), name, value)
    {
    }

    public Int64Value(Int64DataType variable, TrimmedName name, Int64 value)
        : base(variable, name, value)
    {
    }

    /// <summary>
    /// Casting through object makes the conversion of Type a run-time check, which throws
    /// InvalidCastException if Type is not a Int64DataType. The value read is handed to
    /// StoreValue, and the result is whatever GetInitialValue then returns.
    /// </summary>
    protected override long ReadFromDevice(PlcDeviceConnection connection)
    {
        StoreValue(connection.ReadInt64((Int64DataType)(object)Type));
        return GetInitialValue();
    }

    /// <summary>
    /// The view keeps this variable's name and current value but sits at the new address.
    /// </summary>
    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        return new Int64Value((PlcValue2)address, Name, GetInitialValue());
    }

    /// <summary>
    /// The device write comes first, so if WriteInt64 throws, StoreValue is never called with
    /// the new value.
    /// </summary>
    protected override void WriteToDevice(PlcDeviceConnection connection, long value)
    {
        connection.WriteInt64((Int64DataType)(object)Type, value);
        StoreValue(value);
    }
}

/// <summary>
/// Descriptor for the long date-time type mapped to DateTime, whose new values start at unixEpoch.
/// </summary>
internal sealed class DateTimeLongValue : PlcValueType
{
    /// <summary>
    /// Declared volatile, so once assigned the instance is seen by every thread that reads it.
    /// </summary>
    private static volatile DateTimeLongValue instance;

    internal DateTimeLongValue(TagDescriptor descriptor)
        : base(descriptor)
    {
    }

    public static readonly DateTime maxDateTime = new DateTime(2262, 4, 11, 23, 47, 16).AddTicks(8547758);

    public static readonly DateTime unixEpoch = new DateTime(1970, 1, 1);

    private static readonly object syncRoot = new object();

    public static DateTimeLongValue GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = (DateTimeLongValue)PlcTag.Create(PlcDataType.DateTimeLong, typeof(DateTime));
                }
            }
        }

        return instance;
    }

    [SpecialName]
    public override Object CreateInstance()
    {
        return unixEpoch;
    }

    public static DateTimeLongValue Create49(PlcValue2 address)
    {
        return (DateTimeLongValue)PlcTag.Create(PlcDataType.DateTimeLong, typeof(DateTime), address);
    }

    public static DateTimeLongValue Create48(PlcValue2 address, TrimmedName name)
    {
        return (DateTimeLongValue)PlcTag.Create(PlcDataType.DateTimeLong, typeof(DateTime), address, name);
    }

    public override ITyped GetTypeInfo()
    {
        return new DateTimeVariable(this);
    }
}

/// <summary>
/// Members keyed by each item's location. Adding a second item with the same location throws
/// ArgumentException from KeyedCollection, and a null item throws from the key guard.
/// </summary>
internal sealed class MemberCollection : KeyedCollection<TrimmedName, DataItemBase>
{
    /// <summary>
    /// Wraps the variable in an ArrayElementView under the given name, adds it, and returns the
    /// view so the caller can keep using it.
    /// </summary>
    public ArrayElementView AddItem(string name, IPlcVariable variable)
    {
        var view = new ArrayElementView((TrimmedName)name, variable);
        this.Add(view);
        return view;
    }

    protected override TrimmedName GetKeyForItem(DataItemBase item)
    {
        ArgumentGuard.ValidateNotNull(item, StringTable.aqh(1156722680), false);
        return item.GetLocation();
    }

    public MemberCollection()
    {
    }

    /// <summary>
    /// Items are added in order; a duplicate location stops construction with ArgumentException, so
    /// each member set passed in must have unique locations.
    /// </summary>
    public MemberCollection(IEnumerable<DataItemBase> items)
    {
        ArgumentGuard.ValidateNotNull(items, StringTable.aqh(1156724427), false);
        foreach (var item in items)
        {
            this.Add(item);
        }
    }
}
