/*
 * A PLC data object whose members come from two sources. The first is fields and properties marked
 * with PlcMemberAttribute on a derived CLR class, which are found by reflection and cached per CLR
 * type. The second is the member infos of a PlcObjectType, which are wrapped as ReflectedPlcMember
 * and given starting values. Each member reads and writes its value against this instance, and the
 * single-name, member and path indexers all resolve members through the same PlcMemberCollection.
 * Dynamic member access is routed to the string indexer by a private meta object. Relocation
 * builds a new object from the relocated type through the overridable RelocateCore, and change
 * notifications go out through RaiseMemberChanged and RaisePropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;

namespace WelveTia.Advanced {

    /// <summary>
    /// 表示 PLC 对象的动态对象。
    /// </summary>
    public class PlcObject : IPlcSymbol, IPlcEntity, IPlcRelocatable<PlcObject>, IPlcRelocatable, INotifyPropertyChanged, IDynamicMetaObjectProvider {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcMemberCollection members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcName name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object tag;

        /// <summary>
        /// Held as PlcObjectType because relocation and member setup need the object-specific form;
        /// the public Type property exposes it as the base PlcType.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcObjectType type;

        /// <summary>
        /// Backing delegate for MemberChanged, written only through the compare-and-exchange loops
        /// in the event accessors.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcMemberChangedEventHandler memberChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Shared by every instance and keyed by CLR type, so reflection over a derived class is
        /// looked up once per type; access is guarded by the lock in EnumerateMembers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<Type, IEnumerable<PlcMember>> memberCache = new Dictionary<Type, IEnumerable<PlcMember>>();

        /// <summary>
        /// 初始化 <see cref="PlcObject"/> 类的新实例。
        /// </summary>
        public PlcObject() {
            // For a plain PlcObject this yields nothing, because only strict subclasses have
            // reflected members, so such an object starts with an empty collection.
            this.members = new PlcMemberCollection(EnumerateMembers(this.GetType()));
            // The type is built from those same members with the default layout, so its member
            // list mirrors the reflected one, and the object's name is taken from that generated
            // type.
            this.type = PlcObjectType.Of(PlcTypeLayout.Default, this.members.Cast<IPlcMemberInfo>());
            this.name = this.type.Name;
        }

        /// <summary>
        /// 初始化 <see cref="PlcObject"/> 类的新实例。
        /// </summary>
        /// <param name="identity">PLC 对象的绝对标识。</param>
        public PlcObject(PlcIdentity identity) {
            ArgumentGuard.ValidateNotNull(identity, "identity", false);
            this.members = new PlcMemberCollection(EnumerateMembers(this.GetType()));
            // Same as the default constructor, except that the generated type carries the given
            // absolute identity.
            this.type = PlcObjectType.Of(identity, PlcTypeLayout.Default, this.members.Cast<IPlcMemberInfo>());
            this.name = this.type.Name;
        }

        /// <summary>
        /// 初始化 <see cref="PlcObject"/> 类的新实例。
        /// </summary>
        /// <param name="type">PLC 对象的类型。</param>
        public PlcObject(PlcObjectType type) {
            ArgumentGuard.ValidateNotNull(type, "type", false);
            // Reflected members are collected first, so a CLR field or property wins over a type
            // member info with the same name in the loop below; the supplied type is used as given
            // and is not rebuilt from the reflected members.
            this.members = new PlcMemberCollection(EnumerateMembers(this.GetType()));
            this.type = type;
            this.name = this.type.Name;
            foreach (IPlcMemberInfo item in this.type.Members) {
                ReflectedPlcMember member = new ReflectedPlcMember(item);
                // Names that are already present are skipped, which leaves a reflected member's
                // value as the CLR code initialized it.
                if (!this.members.Contains(member.Name)) {
                    this.members.Add(member);
                    PlcObjectInfo objInfo = item as PlcObjectInfo;
                    IPlcValueInfo valInfo = item as IPlcValueInfo;
                    // Starting value rule: a nested object info gets a fresh entity created by its
                    // type, a value info gets its InitialValue, and any other info gets the type's
                    // DefaultValue.
                    if (objInfo != null) {
                        member.SetValue(this, item.Type.CreateEntity());
                    }
                    else if (valInfo != null) {
                        member.SetValue(this, valInfo.InitialValue);
                    }
                    else {
                        member.SetValue(this, item.Type.DefaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化 <see cref="PlcObject"/> 类的新实例。
        /// </summary>
        /// <param name="identity">PLC 对象的绝对标识。</param>
        /// <param name="name">PLC 对象的名称。</param>
        public PlcObject(PlcIdentity identity, PlcName name)
            : this(identity) {
            ArgumentGuard.ValidateNotNull(name, "name", false);
            // Replaces the name taken from the type; once it differs from the type name, ToString
            // switches to the "type [name]" form.
            this.name = name;
        }

        /// <summary>
        /// 初始化 <see cref="PlcObject"/> 类的新实例。
        /// </summary>
        /// <param name="type">PLC 对象的类型。</param>
        /// <param name="name">PLC 对象的名称。</param>
        public PlcObject(PlcObjectType type, PlcName name)
            : this(type) {
            ArgumentGuard.ValidateNotNull(name, "name", false);
            // As with the identity overload, the explicit name replaces the type's name after the
            // chained constructor has set up the members.
            this.name = name;
        }

        /// <summary>
        /// 当 PLC 对象的成员值发生变更时发生。
        /// </summary>
        public event PlcMemberChangedEventHandler MemberChanged {
            // Lock-free subscribe: the new handler is combined with a snapshot and published with
            // CompareExchange. If another thread changed the delegate in the meantime, the
            // returned value differs from the snapshot and the loop retries with it, so a
            // concurrent add or remove is not lost.
            add {
                PlcMemberChangedEventHandler oldHandler;
                PlcMemberChangedEventHandler curHandler = this.memberChanged;
                do {
                    oldHandler = curHandler;
                    PlcMemberChangedEventHandler newHandler = (PlcMemberChangedEventHandler)Delegate.Combine(oldHandler, value);
                    curHandler = Interlocked.CompareExchange<PlcMemberChangedEventHandler>(ref this.memberChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
            // Same retry loop as add, but using Delegate.Remove; removing a handler that was never
            // added leaves the delegate as it was.
            remove {
                PlcMemberChangedEventHandler oldHandler;
                PlcMemberChangedEventHandler curHandler = this.memberChanged;
                do {
                    oldHandler = curHandler;
                    PlcMemberChangedEventHandler newHandler = (PlcMemberChangedEventHandler)Delegate.Remove(oldHandler, value);
                    curHandler = Interlocked.CompareExchange<PlcMemberChangedEventHandler>(ref this.memberChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
        }

        /// <summary>
        /// 当属性值发生变更时发生。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            // Same compare-and-exchange pattern as MemberChanged, applied to the PropertyChanged
            // delegate.
            add {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler curHandler = this.propertyChanged;
                do {
                    oldHandler = curHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    curHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
            remove {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler curHandler = this.propertyChanged;
                do {
                    oldHandler = curHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    curHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
        }

        /// <summary>
        /// 获取或设置 PLC 对象的说明。
        /// </summary>
        public virtual string Description {
            get {
                return this.description;
            }
            set {
                this.description = value;
            }
        }

        /// <summary>
        /// 获取 PLC 对象的成员集合。
        /// </summary>
        public PlcMemberCollection Members {
            get {
                return this.members;
            }
        }

        /// <summary>
        /// 获取 PLC 对象的名称。
        /// </summary>
        public PlcName Name {
            get {
                return this.name;
            }
        }

        /// <summary>
        /// 获取或设置与 PLC 对象相关联的用户定义数据。
        /// </summary>
        public virtual object Tag {
            get {
                return this.tag;
            }
            set {
                this.tag = value;
            }
        }

        /// <summary>
        /// 获取 PLC 对象的类型。
        /// </summary>
        public PlcType Type {
            get {
                return this.type;
            }
        }

        /// <summary>
        /// 获取或设置指定成员的值。
        /// </summary>
        /// <param name="member">要设置的成员。</param>
        /// <returns>指定成员的值。</returns>
        public object this[PlcMember member] {
            get {
                // The check is against this object's own collection, so a member that is not in it
                // is rejected with ArgumentException before any read or write.
                if (this.members.Contains(member)) {
                    return member.GetValue(this);
                }
                else {
                    throw new ArgumentException();
                }
            }
            set {
                if (this.members.Contains(member)) {
                    member.SetValue(this, value);
                }
                else {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// 获取或设置指定名称的成员值。
        /// </summary>
        /// <param name="name">成员名称。</param>
        /// <returns>与制定名称对应的成员值。</returns>
        public object this[string name] {
            get {
                // The string is converted to PlcName for the lookup; an unknown name throws
                // ArgumentException, and this is also what a dynamic read or write of a missing
                // member ends in.
                if (this.members.Contains((PlcName)name)) {
                    return this.members[(PlcName)name].GetValue(this);
                }
                else {
                    throw new ArgumentException();
                }
            }
            set {
                if (this.members.Contains((PlcName)name)) {
                    this.members[(PlcName)name].SetValue(this, value);
                }
                else {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// 获取或设置指定名称的成员值。
        /// </summary>
        /// <param name="names">按阶层顺序定义的成员名称的数组。</param>
        /// <returns>与阶层定义的名称所对应的成员值。</returns>
        public object this[params string[] names] {
            get {
                PlcObject obj = this;
                PlcMember member = null;
                // Walks the path one level at a time: before each name after the first, the
                // previous member's value is read and becomes the object to search. For names
                // {"A", "B"}, A is found on this object, A's value becomes obj, and B is then
                // looked up on that nested object.
                foreach (string name in names) {
                    if (member != null) {
                        obj = member.GetValue(obj) as PlcObject;
                    }
                    // An intermediate value that is null or is not a PlcObject stops the walk with
                    // ArgumentException.
                    if (obj == null) {
                        throw new ArgumentException();
                    }
                    if (obj.members.Contains((PlcName)name)) {
                        member = obj.members[(PlcName)name];
                    }
                    else {
                        throw new ArgumentException();
                    }
                }
                // Reads the last member from the object that owns it, which may lie several levels
                // below this one.
                return member.GetValue(obj);
            }
            set {
                PlcObject obj = this;
                PlcMember member = null;
                // Same path walk as the getter, so both accessors fail in the same cases.
                foreach (string name in names) {
                    if (member != null) {
                        obj = member.GetValue(obj) as PlcObject;
                    }
                    if (obj == null) {
                        throw new ArgumentException();
                    }
                    if (obj.members.Contains((PlcName)name)) {
                        member = obj.members[(PlcName)name];
                    }
                    else {
                        throw new ArgumentException();
                    }
                }
                // Only the final member is written; intermediate objects are read but not
                // replaced.
                member.SetValue(obj, value);
            }
        }

        /// <summary>
        /// 创建绑定到 PCL 对象的动态对象的元对象。
        /// </summary>
        /// <param name="parameter">此元对象表示的表达式。</param>
        /// <returns>PLC 对象的动态对象的元对象。</returns>
        DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter) {
            // Get-member and set-member binding goes through the string indexer. A name that
            // matches a CLR property such as Description is therefore still looked up as a PLC
            // member.
            return new PlcDynamicMetaObject(parameter, this);
        }

        /// <summary>
        /// 根据指定的字操作数编号生成一个新 <see cref="PlcObject"/>。
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <returns>一个新 <see cref="PlcObject"/>。</returns>
        public PlcObject Relocate(int operandNumber) {
            // The shorter overloads fill the omitted byte and bit numbers with zero, so
            // Relocate(5) is the same as Relocate(5, 0, 0).
            return this.Relocate(operandNumber, 0);
        }

        /// <summary>
        /// 根据指定的字操作数编号生成一个新 <see cref="IPlcRelocatable"/>。
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <returns>一个新 <see cref="IPlcRelocatable"/>。</returns>
        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber) {
            // The explicit interface implementations forward to the typed overloads, so both paths
            // produce the same object.
            return this.Relocate(operandNumber);
        }

        /// <summary>
        /// 根据指定的字操作数编号、字节编号及位编号生成一个新 <see cref="PlcObject"/>。 
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <param name="byteNumber">第一个字节的编号。</param>
        /// <returns>一个新 <see cref="PlcObject"/>。</returns>
        public PlcObject Relocate(int operandNumber, int byteNumber) {
            return this.Relocate(operandNumber, byteNumber, 0);
        }

        /// <summary>
        /// 根据指定的字操作数编号、字节编号及位编号生成一个新 <see cref="IPlcRelocatable"/>。 
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <param name="byteNumber">第一个字节的编号。</param>
        /// <returns>一个新 <see cref="IPlcRelocatable"/>。</returns>
        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber) {
            return this.Relocate(operandNumber, byteNumber);
        }

        /// <summary>
        /// 根据指定的字操作数编号、字节编号及位编号生成一个新 <see cref="PlcObject"/>。 
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <param name="byteNumber">第一个字节的编号。</param>
        /// <param name="bitNumber">第一个二进制位的编号。</param>
        /// <returns>一个新 <see cref="PlcObject"/>。</returns>
        public PlcObject Relocate(int operandNumber, int byteNumber, int bitNumber) {
            // The type works out the new addresses, and RelocateCore then builds a fresh object
            // from that type. With the base RelocateCore, values come from the relocated type's
            // member infos rather than being copied from this object.
            return this.RelocateCore(this.type.Relocate(operandNumber, byteNumber, bitNumber));
        }

        /// <summary>
        /// 根据指定的字操作数编号、字节编号及位编号生成一个新 <see cref="IPlcRelocatable"/>。 
        /// </summary>
        /// <param name="operandNumber">字操作数编号。</param>
        /// <param name="byteNumber">第一个字节的编号。</param>
        /// <param name="bitNumber">第一个二进制位的编号。</param>
        /// <returns>一个新 <see cref="IPlcRelocatable"/>。</returns>
        IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber) {
            return this.Relocate(operandNumber, byteNumber, bitNumber);
        }

        /// <summary>
        /// 根据指定的地址信息生成一个新 <see cref="PlcObject"/>。 
        /// </summary>
        /// <param name="address">地址信息。</param>
        /// <returns>一个新 <see cref="PlcObject"/>。</returns>
        public PlcObject Relocate(PlcAddress address) {
            ArgumentGuard.ValidateNotNull(address, "address", false);
            // Address-based variant of the same relocation, with the address checked for null
            // before the type is relocated.
            return this.RelocateCore(this.type.Relocate(address));
        }

        /// <summary>
        /// 根据指定的地址信息生成一个新 <see cref="IPlcRelocatable"/>。 
        /// </summary>
        /// <param name="address">地址信息。</param>
        /// <returns>一个新 <see cref="IPlcRelocatable"/>。</returns>
        IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address) {
            return this.Relocate(address);
        }

        /// <summary>
        /// 返回表示当前 <see cref="PlcObject"/> 对象的名称或标识。
        /// </summary>
        /// <returns>表示当前 <see cref="PlcObject"/> 对象的名称或标识。</returns>
        public override string ToString() {
            // There are three cases. If the name equals the type name and converts to the type's
            // identity, only the name is returned. If the names are equal but the identity
            // differs, the result is "identity [name]". If the name was set separately, the result
            // is "type [name]".
            if (this.type.Name == this.name) {
                if (this.type.Identity == (PlcIdentity)this.name) {
                    return this.name.Value;
                }
                else {
                    return string.Format("{0} [{1}]", this.type.Identity, this.name);
                }
            }
            else {
                return string.Format("{0} [{1}]", this.type.ToString(), this.name);
            }
        }

        // 获取 PLC 对象中所定义的成员。
        internal static IEnumerable<PlcMember> MembersOf<T>()
        where T : PlcObject {
            // Generic shortcut to EnumerateMembers for a derived type known at compile time.
            return EnumerateMembers(typeof(T));
        }

        // 获取 PLC 对象中所定义的成员。
        internal static IEnumerable<PlcMember> EnumerateMembers(Type type) {
            // Because this method is an iterator, the null check, the cache lookup and the
            // reflection run only when the result is first enumerated, not at call time.
            ArgumentGuard.ValidateNotNull(type, "type", false);
            // Only strict subclasses have reflected members; PlcObject itself and unrelated types
            // yield an empty sequence.
            if (type.IsSubclassOf(typeof(PlcObject)) && type != typeof(PlcObject)) {
                IEnumerable<PlcMember> members = null;
                // The shared cache is locked only while the sequence is found or stored; the items
                // are yielded outside the lock.
                lock (memberCache) {
                    if (memberCache.ContainsKey(type)) {
                        members = memberCache[type];
                    }
                    else {
                        members = GetMembersCore(type);
                        memberCache.Add(type, members);
                    }
                }
                foreach (PlcMember item in members) {
                    yield return item;
                }
            }
        }

        // 获取 PLC 对象中所定义的成员。
        private static IEnumerable<PlcMember> GetMembersCore(Type type) {
            if (type == typeof(PlcObject)) {
                yield break;
            }
            // Instance members of any visibility are scanned, so private fields marked with
            // PlcMemberAttribute are picked up as well.
            BindingFlags bindingFlags = BindingFlags.GetProperty | BindingFlags.SetProperty
                | BindingFlags.GetField | BindingFlags.SetField
                | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MemberInfo[] members = type.GetMembers(bindingFlags);
            for (int i = 0; i < members.Length; i++) {
                MemberInfo member = members[i];
                // Members declared on PlcObject itself are excluded, and only members carrying the
                // attribute count. Properties become PlcPropertyMember and fields become
                // FieldPlcMember, each named after its CLR member.
                if (member.DeclaringType != typeof(PlcObject) && AttributeExtensions.HasAttribute<PlcMemberAttribute>(member)) {
                    PlcType plcType = GetPlcType(member);
                    if (member is PropertyInfo) {
                        yield return new PlcPropertyMember((PlcName)member.Name, plcType, (PropertyInfo)member);
                        continue;
                    }
                    if (member is FieldInfo) {
                        yield return new FieldPlcMember((PlcName)member.Name, plcType, (FieldInfo)member);
                        continue;
                    }
                }
            }
        }

        // 获取成员的 PLC 类型。
        private static PlcType GetPlcType(MemberInfo member) {
            // The attribute is known to be present, because GetMembersCore calls this only for
            // members that pass HasAttribute.
            PlcMemberAttribute attr = AttributeExtensions.GetAttributeOf<PlcMemberAttribute>(member);
            Type dotNetType = null;
            if (member is FieldInfo) {
                dotNetType = ((FieldInfo)member).FieldType;
            }
            else if (member is PropertyInfo) {
                dotNetType = ((PropertyInfo)member).PropertyType;
            }
            // Only arrays and strings pass the attribute's Length; for example, a string field
            // uses attr.Length, while an int field ignores it and takes its PLC type from the CLR
            // type and address alone.
            if (dotNetType.IsArray || dotNetType == typeof(string)) {
                return PlcType.Of(dotNetType, (PlcIdentity)attr.Address, attr.Length);
            }
            else {
                return PlcType.Of(dotNetType, (PlcIdentity)attr.Address);
            }
        }

        // 加入值改变事件参数。
        internal void RaiseMemberChanged(PlcMember member, object oldValue, object newValue) {
            // Packs the member and both values into event args and dispatches them through the
            // overridable OnMemberChanged.
            this.OnMemberChanged(new PlcMemberChangedEventArgs(member, oldValue, newValue));
        }

        // 加入属性值改变事件参数。
        internal void RaisePropertyChanged(string name) {
            this.OnPropertyChanged(new PropertyChangedEventArgs(name));
        }

        // 引发 MemberChanged 事件。
        protected virtual void OnMemberChanged(PlcMemberChangedEventArgs e) {
            // Reading the field once into a local means that a handler removed on another thread
            // between the null check and the call cannot lead to a null invocation.
            PlcMemberChangedEventHandler handler = this.memberChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        // 引发 PropertyChanged 事件。
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        // 生成新 PLC 对象。
        protected virtual PlcObject RelocateCore(PlcType type) {
            // The base version produces a plain PlcObject from the relocated type; overriding it
            // lets a derived class return its own type from every Relocate overload.
            return new PlcObject((PlcObjectType)type);
        }

        /// <summary>
        /// 用于动态操作 <see cref="PlcObject"/> 类的范围规定的对象。
        /// </summary>
        private sealed class PlcDynamicMetaObject : DynamicMetaObject {

            /// <summary>
            /// 初始化 <see cref="PlcDynamicMetaObject"/> 类的新实例。
            /// </summary>
            /// <param name="expression">此元对象表示的表达式。</param>
            /// <param name="value">表达式的运行时(运行时)值。</param>
            public PlcDynamicMetaObject(Expression expression, PlcObject value)
                : base(expression, BindingRestrictions.Empty, value) {
            }

            /// <summary>
            /// 对 <see cref="PlcDynamicMetaObject"/> 的实例上的统成员绑定。
            /// </summary>
            /// <param name="binder">操作该绑定的运行时(运行时)信息，以及有关调用绑定的操作的信息。</param>
            /// <returns><see cref="DynamicMetaObject"/> 表示动态绑定的结果。</returns>
            public override DynamicMetaObject BindGetMember(GetMemberBinder binder) {
                // Builds ((LimitType)obj)["name"] as an expression tree, so a dynamic read such as
                // obj.Speed becomes a call to the string indexer with "Speed".
                var typeExpr = Expression.Convert(this.Expression, this.LimitType);
                var indexer = typeof(PlcObject).GetProperty("Item", typeof(object), new[] { typeof(string) });
                var index = Expression.Property(typeExpr, indexer, Expression.Constant(binder.Name));
                // The type restriction lets the call site reuse this binding for later objects of
                // the same runtime type, because the name is a constant in the tree and the actual
                // lookup happens when the tree runs.
                var restrictions = BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType);
                return new DynamicMetaObject(index, restrictions);
            }

            /// <summary>
            /// 对 <see cref="PlcDynamicMetaObject"/> 的实例上的统成员绑定。
            /// </summary>
            /// <param name="binder">操作该绑定的运行时(运行时)信息，以及有关调用绑定的操作的信息。</param>
            /// <param name="value">要在动态对象中设置指定成员的值。</param>
            /// <returns><see cref="DynamicMetaObject"/> 表示动态绑定的结果。</returns>
            public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value) {
                var typeExpr = Expression.Convert(this.Expression, this.LimitType);
                var indexer = typeof(PlcObject).GetProperty("Item", typeof(object), new[] { typeof(string) });
                var index = Expression.Property(typeExpr, indexer, Expression.Constant(binder.Name));
                // The value is converted to object because the indexer takes object, which boxes
                // value types that are assigned dynamically.
                var assign = Expression.Assign(index, Expression.Convert(value.Expression, typeof(object)));
                var restrictions = BindingRestrictions.GetTypeRestriction(this.Expression, this.LimitType);
                return new DynamicMetaObject(assign, restrictions);
            }

            /// <summary>
            /// 返回支持的所有动态成员名称的枚举。
            /// </summary>
            /// <returns>支持的所有动态成员名称的枚举。</returns>
            public override IEnumerable<string> GetDynamicMemberNames() {
                // Yields the PLC member names; when there is no value, or the value is not a
                // PlcObject, no names are returned.
                if (this.HasValue) {
                    object obj = this.Value;
                    PlcObject current = obj as PlcObject;
                    if (current != null) {
                        foreach (PlcMember member in current.members) {
                            yield return member.Name.Value;
                        }
                    }
                }
            }
        }
    }
}
