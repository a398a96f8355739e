/*
 * Exposes a PLC structure as a node whose members can be read and written by name, by
 * DeviceVariable, by a path of names, or through C# dynamic member access. Members come from the
 * [Variable] fields and properties of a DynamicNode subclass, reflected once per type and cached.
 * A node built from an existing ObjectBinding also takes that binding's children. Every read or
 * write goes to the member's ReadValue or WriteValue with this node as the target, and indexed
 * children wrap the binding's child in a new DynamicNode.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Dynamic;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

#region Using Directives
#endregion

#region Code

internal sealed partial class DynamicNode : NodeBase, IDescriptor, IBindable<DynamicNode>, IIndexable, INotifyPropertyChanged, IDynamicMetaObjectProvider
{
	#region Construction

	/// <summary>
	/// The binding is built from the reflected members, so a plain DynamicNode starts with none;
	/// the node's name is taken from the binding.
	/// </summary>
	public DynamicNode()
	{
		members = new MemberCollection(EnumerateMembers(GetType()));
		binding = ObjectBinding.Create(AlignmentRule.Default, members.Cast<BoundNode>());
		name = binding.Name;
	}

	public DynamicNode(Address plc)
	{
		Guard.NotNull(plc, ResourceStrings2.GetString(-1955383936), false);
		members = new MemberCollection(EnumerateMembers(GetType()));
		binding = ObjectBinding.Create(plc, AlignmentRule.Default, members.Cast<BoundNode>());
		name = binding.Name;
	}

	/// <summary>
	/// Reflected members are added first. Then each binding child whose key is not yet present gets
	/// a BoundMember with a starting value: a structure child gets its context's codec, an array
	/// child gets CreateValue(), and any other child gets its context's default value. A child
	/// whose key matches a reflected member is skipped, so the reflected member keeps that name.
	/// </summary>
	public DynamicNode(ObjectBinding metaStructure)
	{
		Guard.NotNull(metaStructure, ResourceStrings2.GetString(-1955384530), false);
		members = new MemberCollection(EnumerateMembers(GetType()));
		binding = metaStructure;
		name = binding.Name;

		foreach (BoundNode child in binding.Children())
		{
			BoundMember rawMember = new BoundMember(child);
			// The check is needed because MemberCollection throws on a duplicate key.
			if (!members.Contains(rawMember.Key()))
			{
				members.Add(rawMember);

				StructureNode? structure = child as StructureNode;
				ArrayNode? array = child as ArrayNode;
				if (structure != null)
				{
					rawMember.WriteValue(this, child.Context().CreateCodec());
				}
				else if (array != null)
				{
					rawMember.WriteValue(this, array.CreateValue());
				}
				else
				{
					rawMember.WriteValue(this, child.Context().DefaultValue());
				}
			}
		}
	}

	/// <summary>
	/// The name is assigned after the chained constructor has set it from the binding, so the given
	/// name replaces it.
	/// </summary>
	public DynamicNode(Address plc, CacheKey name)
		: this(plc)
	{
		Guard.NotNull(name, ResourceStrings2.GetString(-1955382039), false);
		this.name = name;
	}

	public DynamicNode(ObjectBinding metaStructure, CacheKey name)
		: this(metaStructure)
	{
		Guard.NotNull(name, ResourceStrings2.GetString(-1955382039), false);
		this.name = name;
	}

	#endregion

	#region Fields

	private string? description;
	private MemberCollection members;
	private CacheKey name;
	private object? tag;
	private ObjectBinding binding;
	/// <summary>
	/// Both handler fields are changed only through the compare-and-swap loops below.
	/// </summary>
	private ValueChangedHandler? valueChanged;
	private PropertyChangedEventHandler? propertyChanged;

	#endregion

	#region Members

	public String? Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public MemberCollection Members
	{
		get
		{
			return members;
		}
	}

	public CacheKey Name
	{
		get
		{
			return name;
		}
	}

	public Object? Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	/// <summary>
	/// Only members contained in this collection are accepted; any other throws ArgumentException
	/// in both getter and setter.
	/// </summary>
	public object this[DeviceVariable member]
	{
		get
		{
			if (members.Contains(member))
			{
				return member.ReadValue(this);
			}
			throw new ArgumentException();
		}
		set
		{
			if (members.Contains(member))
			{
				member.WriteValue(this, value);
			}
			else
			{
				throw new ArgumentException();
			}
		}
	}

	/// <summary>
	/// The string is converted to a CacheKey for the lookup, and an unknown name throws
	/// ArgumentException; dynamic member access is routed to this indexer.
	/// </summary>
	public object this[string member]
	{
		get
		{
			if (members.Contains((CacheKey)member))
			{
				return members[(CacheKey)member].ReadValue(this);
			}
			throw new ArgumentException();
		}
		set
		{
			if (members.Contains((CacheKey)member))
			{
				members[(CacheKey)member].WriteValue(this, value);
				return;
			}
			throw new ArgumentException();
		}
	}

	/// <summary>
	/// Walks nested nodes: for path ("a", "b") it finds a here, reads a's value, requires it to be
	/// a DynamicNode, then finds b there. The last member is read, or in the setter written, on the
	/// node that holds it. A non-node intermediate value or an unknown name throws
	/// ArgumentException.
	/// </summary>
	public object this[params string[] path]
	{
		get
		{
			DynamicNode source = this;
			DeviceVariable member = null;
			foreach (String at in path)
			{
				if (member != null)
				{
					source = member.ReadValue(source) as DynamicNode;
				}
				if (source == null)
				{
					throw new ArgumentException();
				}
				if (source.members.Contains((CacheKey)at))
				{
					member = source.members[(CacheKey)at];
				}
				else
				{
					throw new ArgumentException();
				}
			}
			return member.ReadValue(source);
		}
		set
		{
			DynamicNode source = this;
			DeviceVariable member = null;
			foreach (String at in path)
			{
				if (member != null)
				{
					source = member.ReadValue(source) as DynamicNode;
				}
				if (source == null)
				{
					throw new ArgumentException();
				}
				if (source.members.Contains((CacheKey)at))
				{
					member = source.members[(CacheKey)at];
				}
				else
				{
					throw new ArgumentException();
				}
			}
			member.WriteValue(source, value);
		}
	}

	public Address2 Type
	{
		get
		{
			return binding;
		}
	}

	/// <summary>
	/// Combines the handler with the delegate just read and publishes the result only if the field
	/// still holds that delegate. If another thread changed the field meanwhile, the loop retries
	/// with the newer value, so no subscription is lost.
	/// </summary>
	public void AddValueChanged(ValueChangedHandler value)
	{
		ValueChangedHandler? handler = this.valueChanged;
		ValueChangedHandler? handlerOld;
		do
		{
			handlerOld = handler;
			System.Delegate handlerNew = System.Delegate.Combine(handlerOld, value);
			handler = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, (ValueChangedHandler?)handlerNew, handlerOld);
		}
		while (handler != handlerOld);
	}

	public void RemoveValueChanged(ValueChangedHandler value)
	{
		ValueChangedHandler? handler = this.valueChanged;
		ValueChangedHandler? handlerOld;
		do
		{
			handlerOld = handler;
			System.Delegate handlerNew = System.Delegate.Remove(handlerOld, value);
			handler = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, (ValueChangedHandler?)handlerNew, handlerOld);
		}
		while (handler != handlerOld);
	}

	public event PropertyChangedEventHandler? PropertyChanged
	{
		add
		{
			PropertyChangedEventHandler? handler = this.propertyChanged;
			PropertyChangedEventHandler? handlerOld;
			do
			{
				handlerOld = handler;
				System.Delegate handlerNew = System.Delegate.Combine(handlerOld, value);
				handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, (PropertyChangedEventHandler?)handlerNew, handlerOld);
			}
			while (handler != handlerOld);
		}
		remove
		{
			PropertyChangedEventHandler? handler = this.propertyChanged;
			PropertyChangedEventHandler? handlerOld;
			do
			{
				handlerOld = handler;
				System.Delegate handlerNew = System.Delegate.Remove(handlerOld, value);
				handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, (PropertyChangedEventHandler?)handlerNew, handlerOld);
			}
			while (handler != handlerOld);
		}
	}
	DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
	{
		return new DynamicMetaWrapper(parameter, this);
	}

	/// <summary>
	/// Missing indices are padded with 0, and every overload ends in the three-index form:
	/// GetChild(5) becomes GetChild(5, 0, 0), which wraps binding.GetChild(5, 0, 0) in a new node.
	/// </summary>
	public DynamicNode GetChild(int length)
	{
		return GetChild(length, 0);
	}
	IIndexable IIndexable.GetChild(int length)
	{
		return GetChild(length);
	}

	public DynamicNode GetChild(int length, int dimension1)
	{
		return GetChild(length, dimension1, 0);
	}
	IIndexable IIndexable.GetChild(int length, int dimension1)
	{
		return GetChild(length, dimension1);
	}

	public DynamicNode GetChild(int length, int dimension1, int dimension2)
	{
		return Wrap(binding.GetChild(length, dimension1, dimension2));
	}
	IIndexable IIndexable.GetChild(int length, int dimension1, int dimension2)
	{
		return GetChild(length, dimension1, dimension2);
	}

	public DynamicNode GetChild(AccessContext access)
	{
		Guard.NotNull(access, ResourceStrings2.GetString(-1955383588), false);
		return Wrap(binding.GetChild(access));
	}
	IIndexable IIndexable.GetChild(AccessContext access)
	{
		return GetChild(access);
	}

	/// <summary>
	/// Gives the bare display name when the name matches both the binding's name and its type name.
	/// If it matches only the binding's name, the type name is formatted with the name; otherwise
	/// the binding's text is.
	/// </summary>
	public override string ToString()
	{
		if (binding.Name == name)
		{
			if (binding.GetTypeName() == (Address)name)
			{
				return name.ToDisplayString();
			}
			return string.Format(ResourceStrings2.GetString(-1955384200), binding.GetTypeName(), name);
		}
		return string.Format(ResourceStrings2.GetString(-1955384216), binding.ToString(), name);
	}

	#endregion

	#region Factory

	/// <summary>
	/// The cache is a plain Dictionary; every lookup and Add takes a lock on it.
	/// </summary>
	private static Dictionary<System.Type, IEnumerable<DeviceVariable>> memberCache = new Dictionary<System.Type, IEnumerable<DeviceVariable>>();

	/// <summary>
	/// Only strict subclasses of DynamicNode yield members. The dictionary is read and filled under
	/// its lock, and iteration happens after the lock is released. Since this is an iterator,
	/// nothing runs, the null check included, until the sequence is enumerated.
	/// </summary>
	internal static IEnumerable<DeviceVariable> EnumerateMembers(System.Type type)
	{
		Guard.NotNull(type, ResourceStrings2.GetString(-1955384530), false);

		if (type.IsSubclassOf(typeof(DynamicNode)) &&
			(type != typeof(DynamicNode)))
		{
			IEnumerable<DeviceVariable> variables = null;
			lock (memberCache)
			{
				if (memberCache.ContainsKey(type))
				{
					variables = memberCache[type];
				}
				else
				{
					// The cached value is ReflectMembers' deferred sequence rather than a list, so
					// each enumeration repeats the reflection and produces new member objects.
					variables = ReflectMembers(type);
					memberCache.Add(type, variables);
				}
			}
		   
			foreach (DeviceVariable variable in variables)
			{
				yield return variable;
			}
		}
	}

	/// <summary>
	/// Collects public and non-public instance members that carry VariableAttribute and are not
	/// declared on DynamicNode. Properties become PropertyMember and fields FieldMember, each keyed
	/// by its name; other attributed member kinds are ignored. GetMembers does not return private
	/// members declared on a base class.
	/// </summary>
	private static IEnumerable<DeviceVariable> ReflectMembers(System.Type type)
	{
		if (type != typeof(DynamicNode))
		{
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Public |
														  BindingFlags.Instance |
														  BindingFlags.NonPublic |
														  BindingFlags.GetField |
														  BindingFlags.SetField |
														  BindingFlags.GetProperty |
														  BindingFlags.SetProperty))
			{
				if ((member.DeclaringType != typeof(DynamicNode)) &&
					(AttributeHelper.IsDefined<VariableAttribute>(member)))
				{
					Address2 datatype = DynamicNode.ResolveMemberType(member);
					if (member is PropertyInfo)
					{
						yield return new PropertyMember((CacheKey)member.Name, datatype, (PropertyInfo)member);
					}
					else if (member is FieldInfo)
					{
						yield return new FieldMember((CacheKey)member.Name, datatype, (FieldInfo)member);
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Handlers run synchronously on the caller's thread and receive a TaggedEntry holding the
	/// member and its old and new values.
	/// </summary>
	internal void RaiseItemChanged(DeviceVariable member, object? oldValue, object? newValue)
	{
		OnValueChanged(new TaggedEntry(member, oldValue, newValue));
	}
	internal void RaisePropertyChanged(String name)
	{
		OnPropertyChanged(new PropertyChangedEventArgs(name));
	}

	#endregion

	/// <summary>
	/// ?.Invoke reads the field once, so a concurrent removal cannot make it null between the check
	/// and the call.
	/// </summary>
	protected void OnValueChanged(TaggedEntry e)
	{
		valueChanged?.Invoke(this, e);
	}
	protected void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		propertyChanged?.Invoke(this, e);
	}

	protected DynamicNode Wrap(Address2 type)
	{
		return new DynamicNode((ObjectBinding)type);
	}

	private sealed class DynamicMetaWrapper : DynamicMetaObject
	{
		public DynamicMetaWrapper(Expression parameter, DynamicNode value)
			: base(parameter, BindingRestrictions.Empty, value)
		{
		}

		/// <summary>
		/// Builds the expression this[name] on the string-indexed indexer, with the member name as
		/// a constant. The type restriction lets the binding be reused for any receiver of the same
		/// runtime type.
		/// </summary>
		public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
		{
			UnaryExpression self = Expression.Convert(Expression, LimitType);
			PropertyInfo property = typeof(DynamicNode).GetProperty(ResourceStrings2.GetString(-1955386863), typeof(Object), new System.Type[] { typeof(String) });
			IndexExpression parameter = Expression.Property(self, property, new Expression[] { Expression.Constant(binder.Name) });
			BindingRestrictions restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
			return new DynamicMetaObject(parameter, restrictions);
		}
		public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
		{
			UnaryExpression self = Expression.Convert(Expression, LimitType);
			PropertyInfo property = typeof(DynamicNode).GetProperty(ResourceStrings2.GetString(-1955386863), typeof(Object), new System.Type[] { typeof(String) });
			// The assigned value is converted to Object, boxing value types, to match the
			// indexer's type.
			Expression parameter = Expression.Assign(Expression.Property(self, property, new Expression[] { Expression.Constant(binder.Name) }), Expression.Convert(value.Expression, typeof(Object)));
			BindingRestrictions restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
			return new DynamicMetaObject(parameter, restrictions);
		}
		/// <summary>
		/// Yields each member key's display form, and nothing unless the meta object holds a
		/// DynamicNode value.
		/// </summary>
		public override IEnumerable<String> GetDynamicMemberNames()
		{
			if (HasValue)
			{
				DynamicNode specific = Value as DynamicNode;
				if (specific != null)
				{
					foreach (DeviceVariable member in specific.members)
					{
						yield return member.Key().ToDisplayString();
					}
				}
			}
		}
	}
}

#endregion
