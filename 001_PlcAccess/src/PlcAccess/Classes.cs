/*
 * Maps controller data onto .NET objects. Subclasses of DynamicPlcObject mark fields and
 * properties with PlcAddressAttribute. Reflection turns those members into variable descriptors,
 * cached once per type, and they feed both the object's member collection and its PlcObjectType.
 * Reads and writes, whether by member, by name, by path or through C# `dynamic`, go through the
 * member descriptors with the object as owner. Relocation builds a new object from a relocated
 * type. Also included are an immutable pair, a relocatable boolean-array variable, and a
 * thread-local Windows hook that calls its handler once and then unhooks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using WelveTia.Advanced;
namespace PlcAccess
{
	/// <summary>
	/// Each instance owns its member collection and object type, so two instances of one subclass
	/// share only the cached reflection results.
	/// </summary>
	internal class DynamicPlcObject : IChangeNotifier, IHasPlcType, IKeyedValue<DynamicPlcObject>, IRelocatable, INotifyPropertyChanged, IDynamicMetaObjectProvider
	{
		/// <summary>
		/// Routes `dynamic` member access (obj.Foo) to the string-keyed indexer, so dynamic code
		/// and code that uses names directly reach members the same way.
		/// </summary>
		private sealed class BindingMetaObject : DynamicMetaObject
		{
			public BindingMetaObject(Expression expression, DynamicPlcObject value)
				: base(expression, BindingRestrictions.Empty, value)
			{
			}

			public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
			{
				// The incoming expression is typed as object, so it is cast to the runtime type
				// before the indexer can be called on it.
				UnaryExpression child = System.Linq.Expressions.Expression.Convert(base.Expression, base.LimitType);
				// The property is looked up by the signature object(string), which among the shown
				// indexers matches only this[string memberName].
				PropertyInfo property = typeof(DynamicPlcObject).GetProperty(StringResources.GetString(-1445222579), typeof(object), new Type[1]
				{
					typeof(string)
				});
				IndexExpression left = System.Linq.Expressions.Expression.Property(child, property, System.Linq.Expressions.Expression.Constant(binder.Name));
				// A type restriction lets the call site reuse this binding only while the receiver
				// keeps the same runtime type; any other type binds again.
				BindingRestrictions arg = BindingRestrictions.GetTypeRestriction(base.Expression, base.LimitType);
				return new DynamicMetaObject(left, arg);
			}

			public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
			{
				UnaryExpression child = System.Linq.Expressions.Expression.Convert(base.Expression, base.LimitType);
				PropertyInfo property = typeof(DynamicPlcObject).GetProperty(StringResources.GetString(-1445222579), typeof(object), new Type[1]
				{
					typeof(string)
				});
				// The assigned value is boxed to object because the indexer setter takes object;
				// the assignment expression also yields that value as the result of the dynamic
				// set.
				BinaryExpression left = System.Linq.Expressions.Expression.Assign(System.Linq.Expressions.Expression.Property(child, property, System.Linq.Expressions.Expression.Constant(binder.Name)), System.Linq.Expressions.Expression.Convert(value.Expression, typeof(object)));
				BindingRestrictions arg = BindingRestrictions.GetTypeRestriction(base.Expression, base.LimitType);
				return new DynamicMetaObject(left, arg);
			}

			public override IEnumerable<string> GetDynamicMemberNames()
			{
				// With no value bound there are no names to report, so the enumeration is empty
				// rather than failing.
				DynamicPlcObject target = base.HasValue ? base.Value as DynamicPlcObject : null;
				if (target == null)
				{
					yield break;
				}
				foreach (PlcVariableBase member in target.members)
				{
					yield return member.GetTagName().GetText();
				}
			}
		}

		/// <summary>
		/// Reflection results per subclass type, shared by all threads and instances; each entry is
		/// a materialized array, so member discovery runs once per type.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly ConcurrentDictionary<Type, IEnumerable<PlcVariableBase>> MemberCache = new ConcurrentDictionary<Type, IEnumerable<PlcVariableBase>>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string description;

		/// <summary>
		/// Holds the reflected members first, plus any ObjectMemberVariable entries added by the
		/// PlcObjectType constructor.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TagCollection members;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcIdentifier name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object tag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcObjectType objectType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObjectChangedHandler changedHandlers;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler propertyChanged;

		/// <summary>
		/// Lock-free add: if another thread swapped the field between the read and CompareExchange,
		/// the loop retries with the newer delegate, so no concurrent add or remove is lost.
		/// </summary>
		public void AddChangedHandler(ObjectChangedHandler handler)
		{
			ObjectChangedHandler currentHandler = changedHandlers;
			ObjectChangedHandler originalHandler;
			do
			{
				originalHandler = currentHandler;
				ObjectChangedHandler combinedHandler = (ObjectChangedHandler)Delegate.Combine(originalHandler, handler);
				currentHandler = Interlocked.CompareExchange(ref changedHandlers, combinedHandler, originalHandler);
			}
			while ((object)currentHandler != originalHandler);
		}

		/// <summary>
		/// Same retry loop as the add; removing a handler that is not subscribed leaves the
		/// combined delegate unchanged.
		/// </summary>
		public void RemoveChangedHandler(ObjectChangedHandler handler)
		{
			ObjectChangedHandler currentHandler = changedHandlers;
			ObjectChangedHandler originalHandler;
			do
			{
				originalHandler = currentHandler;
				ObjectChangedHandler remainingHandler = (ObjectChangedHandler)Delegate.Remove(originalHandler, handler);
				currentHandler = Interlocked.CompareExchange(ref changedHandlers, remainingHandler, originalHandler);
			}
			while ((object)currentHandler != originalHandler);
		}

		/// <summary>
		/// Same compare-and-swap pattern as the changed handlers, so subscribing needs no lock.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		public string Description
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

		public TagCollection Members => members;

		public PlcIdentifier Name => name;

		public object Tag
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

		public PlcType Type => objectType;

		/// <summary>
		/// Only members of this object's own collection are accepted; any other member throws
		/// ArgumentException even if it has the same name.
		/// </summary>
		public object this[PlcVariableBase member]
		{
			get
			{
				if (!members.Contains(member))
				{
					throw new ArgumentException();
				}
				return member.ReadValue(this);
			}
			set
			{
				if (!members.Contains(member))
				{
					throw new ArgumentException();
				}
				member.WriteValue(this, value);
			}
		}

		/// <summary>
		/// The name is converted to PlcIdentifier for both the membership check and the lookup; an
		/// unknown name throws ArgumentException.
		/// </summary>
		public object this[string memberName]
		{
			get
			{
				if (!members.Contains((PlcIdentifier)memberName))
				{
					throw new ArgumentException();
				}
				return members[(PlcIdentifier)memberName].ReadValue(this);
			}
			set
			{
				if (!members.Contains((PlcIdentifier)memberName))
				{
					throw new ArgumentException();
				}
				members[(PlcIdentifier)memberName].WriteValue(this, value);
			}
		}

		/// <summary>
		/// Walks nested objects. With keys "a","b", the first pass finds member a in this object.
		/// The second pass reads a's value as a DynamicPlcObject and finds b in it, and b's value
		/// is returned. A key that is missing, or an intermediate value that is not a
		/// DynamicPlcObject, throws ArgumentException. At least one key is expected.
		/// </summary>
		public object this[params string[] paths]
		{
			get
			{
				DynamicPlcObject item = this;
				PlcVariableBase member = null;
				string[] array = paths;
				foreach (string key in array)
				{
					if (member != null)
					{
						item = (member.ReadValue(item) as DynamicPlcObject);
					}
					if (item == null)
					{
						throw new ArgumentException();
					}
					if (item.members.Contains((PlcIdentifier)key))
					{
						member = item.members[(PlcIdentifier)key];
						continue;
					}
					throw new ArgumentException();
				}
				return member.ReadValue(item);
			}
			// Intermediate levels are only read; the write goes through the last member into the
			// nested instance returned by those reads.
			set
			{
				DynamicPlcObject item = this;
				PlcVariableBase member = null;
				string[] array = paths;
				foreach (string key in array)
				{
					if (member != null)
					{
						item = (member.ReadValue(item) as DynamicPlcObject);
					}
					if (item == null)
					{
						throw new ArgumentException();
					}
					if (item.members.Contains((PlcIdentifier)key))
					{
						member = item.members[(PlcIdentifier)key];
						continue;
					}
					throw new ArgumentException();
				}
				member.WriteValue(item, value);
			}
		}

		/// <summary>
		/// Hands the DLR the meta-object that makes dynamic dispatch use the indexers above.
		/// </summary>
		DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
		{
			return new BindingMetaObject(parameter, this);
		}

		/// <summary>
		/// The shorter overloads fill missing coordinates with zero, so Relocate(5) becomes
		/// Relocate(5, 0, 0).
		/// </summary>
		public DynamicPlcObject Relocate(int first)
		{
			return Relocate(first, 0);
		}

		IRelocatable IRelocatable.Relocate(int first)
		{
			return Relocate(first);
		}

		public DynamicPlcObject Relocate(int first, int second)
		{
			return Relocate(first, second, 0);
		}

		IRelocatable IRelocatable.Relocate(int first, int second)
		{
			return Relocate(first, second);
		}

		/// <summary>
		/// The result is a fresh DynamicPlcObject built by CreateObject from the relocated type.
		/// </summary>
		public DynamicPlcObject Relocate(int first, int second, int third)
		{
			return CreateObject(objectType.Relocate(first, second, third));
		}

		IRelocatable IRelocatable.Relocate(int first, int second, int third)
		{
			return Relocate(first, second, third);
		}

		public DynamicPlcObject Relocate(PlcAddress address)
		{
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			return CreateObject(objectType.Relocate(address));
		}

		IRelocatable IRelocatable.Relocate(PlcAddress address)
		{
			return Relocate(address);
		}

		/// <summary>
		/// Picks one of three formats. The plain name is used when the name equals both the type
		/// name and its identity. The identity-plus-name format is used when it equals only the
		/// type name, and the type-plus-name format is used otherwise.
		/// </summary>
		public override string ToString()
		{
			if (objectType.Name == name)
			{
				if (objectType.Identity == (PlcTarget)name)
				{
					return name.GetText();
				}
				return string.Format(StringResources.GetString(-1445217057), objectType.Identity, name);
			}
			return string.Format(StringResources.GetString(-1445217041), objectType.ToString(), name);
		}

		/// <summary>
		/// Because this is an iterator, the null check and the cache lookup run only when
		/// enumeration begins. DynamicPlcObject itself and unrelated types yield nothing.
		/// </summary>
		internal static IEnumerable<PlcVariableBase> GetPlcType(Type type)
		{
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
			if (!type.IsSubclassOf(typeof(DynamicPlcObject)) || !(type != typeof(DynamicPlcObject)))
			{
				yield break;
			}
			// GetOrAdd may run the factory more than once under contention, but only one array is
			// stored and returned to all callers.
			IEnumerable<PlcVariableBase> enumerable = MemberCache.GetOrAdd(type, (Type key) => EnumerateMembers(key).ToArray());
			foreach (PlcVariableBase item in enumerable)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Packs the member and its old and new values into a VariableHandle for the changed
		/// handlers.
		/// </summary>
		internal void NotifyMember(PlcVariableBase member, object oldValue, object newValue)
		{
			RaiseValueChanged(new VariableHandle(member, oldValue, newValue));
		}

		internal void NotifyPropertyChanged(string propertyName)
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		protected void RaiseValueChanged(VariableHandle args)
		{
			// The null-conditional reads the field once, so a handler removed concurrently cannot
			// cause a null call between the check and the invoke.
			changedHandlers?.Invoke(this, args);
		}

		protected void RaisePropertyChanged(PropertyChangedEventArgs args)
		{
			propertyChanged?.Invoke(this, args);
		}

		protected DynamicPlcObject CreateObject(PlcType type)
		{
			return new DynamicPlcObject((PlcObjectType)type);
		}

		/// <summary>
		/// Scans public and non-public instance fields and properties that carry
		/// PlcAddressAttribute, skipping anything declared on DynamicPlcObject itself. Properties
		/// become PropertyMember and fields become FieldVariable, both named by the CLR member
		/// name. Other attributed member kinds yield nothing.
		/// </summary>
		private static IEnumerable<PlcVariableBase> EnumerateMembers(Type type)
		{
			if (!(type == typeof(DynamicPlcObject)))
			{
				BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField | BindingFlags.GetProperty | BindingFlags.SetProperty;
				foreach (MemberInfo item in type.GetMembers(bindingFlags))
				{
					if (item.DeclaringType == typeof(DynamicPlcObject) || !AttributeExtensions.IsAttributeDefined<PlcAddressAttribute>(item))
					{
						continue;
					}
					PlcType plcType = ResolveMemberType(item);
					PropertyInfo propertyInfo = item as PropertyInfo;
					if ((object)propertyInfo != null)
					{
						yield return new PropertyMember((PlcIdentifier)item.Name, plcType, propertyInfo);
						continue;
					}
					FieldInfo fieldInfo = item as FieldInfo;
					if ((object)fieldInfo != null)
					{
						yield return new FieldVariable((PlcIdentifier)item.Name, plcType, fieldInfo);
					}
				}
			}
		}

		/// <summary>
		/// Arrays and strings also pass the attribute's BitIndex to PlcType.Of; all other types
		/// pass only the address.
		/// </summary>
		private static PlcType ResolveMemberType(MemberInfo member)
		{
			PlcAddressAttribute attribute = AttributeExtensions.GetAttribute<PlcAddressAttribute>(member);
			Type type = null;
			FieldInfo fieldInfo = member as FieldInfo;
			if (fieldInfo != null)
			{
				type = fieldInfo.FieldType;
			}
			else
			{
				PropertyInfo propertyInfo = member as PropertyInfo;
				if (propertyInfo != null)
				{
					type = propertyInfo.PropertyType;
				}
			}
			if (!type.IsArray && type != typeof(string))
			{
				return PlcType.Of(type, (PlcTarget)attribute.GetAddress());
			}
			return PlcType.Of(type, (PlcTarget)attribute.GetAddress(), attribute.BitIndex);
		}

		/// <summary>
		/// Lays out the reflected members with unaligned allocation, and the object takes its name
		/// from the resulting type.
		/// </summary>
		public DynamicPlcObject()
		{
			members = new TagCollection(GetPlcType(this.GetType()));
			objectType = PlcObjectType.Of(AddressAllocator.Unaligned, members.Cast<IPlcMember>());
			name = objectType.Name;
		}

		/// <summary>
		/// Like the parameterless constructor, but the type is bound to the given storage provider,
		/// which must not be null.
		/// </summary>
		public DynamicPlcObject(PlcTarget storageProvider)
		{
			Guard2.EnsureNotNull(storageProvider, StringResources.GetString(-1445216937), false);
			members = new TagCollection(GetPlcType(this.GetType()));
			objectType = PlcObjectType.Of(storageProvider, AddressAllocator.Unaligned, members.Cast<IPlcMember>());
			name = objectType.Name;
		}

		/// <summary>
		/// First takes the reflected members. It then adds an ObjectMemberVariable for each type
		/// member whose tag name is not already present, so reflected members win on duplicates. An
		/// EntityMember is initialized with a new entity, a ValueMember with the value from
		/// zn3728tzpuhdehrxwqbhjh87nn2vjh3tJBQ, and anything else with its DefaultValue.
		/// </summary>
		public DynamicPlcObject(PlcObjectType type)
		{
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
			members = new TagCollection(GetPlcType(this.GetType()));
			objectType = type;
			name = objectType.Name;
			foreach (IPlcMember member in objectType.Members)
			{
				ObjectMemberVariable h = new ObjectMemberVariable(member);
				if (members.Contains(h.GetTagName()))
				{
					continue;
				}
				members.Add(h);
				EntityMember entity = member as EntityMember;
				ValueMember valueMember = member as ValueMember;
				if (entity != null)
				{
					h.WriteValue(this, member.qqydyys7tmqellxag5hdfhqppelb8mweJBV().CreateEntity());
				}
				else if (valueMember != null)
				{
					h.WriteValue(this, valueMember.zn3728tzpuhdehrxwqbhjh87nn2vjh3tJBQ());
				}
				else
				{
					h.WriteValue(this, member.qqydyys7tmqellxag5hdfhqppelb8mweJBV().DefaultValue);
				}
			}
		}

		/// <summary>
		/// Runs the storage-provider constructor first and then replaces the type-derived name with
		/// the given one, which must not be null.
		/// </summary>
		public DynamicPlcObject(PlcTarget storageProvider, PlcIdentifier fbNetName)
			: this(storageProvider)
		{
			Guard2.EnsureNotNull(fbNetName, StringResources.GetString(-1445222829), false);
			name = fbNetName;
		}

		public DynamicPlcObject(PlcObjectType type, PlcIdentifier fbNetName)
			: this(type)
		{
			Guard2.EnsureNotNull(fbNetName, StringResources.GetString(-1445222829), false);
			name = fbNetName;
		}
	}
	/// <summary>
	/// Immutable two-value holder with value equality over both components.
	/// </summary>
	internal sealed class Pair<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;

		[DebuggerHidden]
		public Pair(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}

		public T0 First()
		{
			return first;
		}

		public T1 Second()
		{
			return second;
		}

		[DebuggerHidden]
		public override bool Equals(object obj)
		{
			Pair<T0, T1> other = obj as Pair<T0, T1>;
			// Reference identity short-circuits; a null, another type, or a different pair with
			// unequal components gives false.
			return (object)this == other || (other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second));
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Combines the two component hashes with fixed multipliers, so equal pairs always hash
			// equal; null components use the default comparer's hash.
			return (127352934 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
		}

		[DebuggerHidden]
		public override string ToString()
		{
			return string.Format(StringResources.GetString(-1445219050), first, second);
		}
	}
	/// <summary>
	/// Boolean array variable whose size is given in bits, constructed either unbound or bound to a
	/// storage provider.
	/// </summary>
	internal sealed class BooleanArrayVariable : PlcArray2<bool>
	{
		public BooleanArrayVariable(PlcIdentifier name, int plcBits)
			: this(PlcBooleanArrayType.Of(plcBits), name)
		{
		}

		public BooleanArrayVariable(PlcTarget storageProvider, PlcIdentifier name, int plcBits)
			: this(PlcBooleanArrayType.Of(storageProvider, plcBits), name)
		{
		}

		public BooleanArrayVariable(PlcBooleanArrayType type, PlcIdentifier name)
			: base(type, name)
		{
		}

		/// <summary>
		/// An absolute type is already bound, so this is returned unchanged. Otherwise a new
		/// variable gets the absolute type made for storageProvider and keeps this one's scope and
		/// name.
		/// </summary>
		public override IPlcMember RelocateOperand(PlcTarget storageProvider)
		{
			Guard2.EnsureNotNull(storageProvider, StringResources.GetString(-1445216937), false);
			if (DataType().IsAbsolute)
			{
				return this;
			}
			BooleanArrayVariable variable = new BooleanArrayVariable((PlcBooleanArrayType)DataType().MakeAbsoluteType(storageProvider), Scope());
			variable.SetName(Name());
			return variable;
		}

		/// <summary>
		/// The type must be a PlcBooleanArrayType, or the cast throws InvalidCastException; scope
		/// and name carry over as in RelocateOperand.
		/// </summary>
		protected override PlcVariable3 CreateVariable(PlcType type)
		{
			BooleanArrayVariable variable = new BooleanArrayVariable((PlcBooleanArrayType)type, Scope());
			variable.SetName(Name());
			return variable;
		}
	}
	/// <summary>
	/// Installs a Windows hook on the creating thread and calls the handler at most once before
	/// removing the hook.
	/// </summary>
	internal sealed class CallbackRegistration : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TransferHandler handler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IntPtr hookHandle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private NativeHandle target;

		/// <summary>
		/// The delegate is kept in a field so the garbage collector cannot collect it while native
		/// code still holds its function pointer.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CallbackDelegate callback;

		private CallbackRegistration(NativeHandle target, TransferHandler handler)
		{
			this.target = target;
			this.handler = handler;
			// The hook is tied to the current thread's id with no module handle, so it sees only
			// events of the creating thread.
			uint threadId = ConsoleHost.NativeMethods.GetCurrentThreadId();
			callback = HookCallback;
			hookHandle = NativeMethods.User32Imports.SetWindowsHookEx(this.target, callback, IntPtr.Zero, threadId);
		}

		~CallbackRegistration()
		{
			Dispose(false);
		}

		public NativeHandle GetTarget()
		{
			return target;
		}

		/// <summary>
		/// Only the handler is checked for null; the target is passed through as given.
		/// </summary>
		public static CallbackRegistration Create(NativeHandle target, TransferHandler handler)
		{
			Guard2.EnsureNotNull(handler, StringResources.GetString(-1445202546), false);
			return new CallbackRegistration(target, handler);
		}

		public void Close()
		{
			Dispose(true);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Clears the handler before unhooking and zeroes the handle afterwards, so repeated Close
		/// or Dispose calls do nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (hookHandle != IntPtr.Zero)
			{
				handler = null;
				NativeMethods.User32Imports.UnhookWindowsHookEx(hookHandle);
				hookHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Non-negative codes with a live handler run the handler. Close in the finally removes the
		/// hook even if the handler throws, which is what makes it one-shot. Every call is then
		/// passed on through CallNextHookEx.
		/// </summary>
		private IntPtr HookCallback(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code >= 0 && handler != null)
			{
				try
				{
					handler(code, wParam, lParam);
				}
				finally
				{
					Close();
				}
			}
			return NativeMethods.User32Imports.CallNextHookEx(hookHandle, code, wParam, lParam);
		}
	}
}
