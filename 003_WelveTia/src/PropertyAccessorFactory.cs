/*
 * Wraps a property's getter and setter, found by reflection whatever their visibility, as typed
 * delegates in small accessor structs. Static properties get unbound delegates, instance
 * properties get delegates closed over one target, and owner accessors get open delegates that
 * take the owning object on each call. A property that is missing, or not of type T, yields an
 * accessor whose delegates are both null; either half is also null when the property lacks that
 * accessor.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

internal static class PropertyAccessorFactory {
    public static PropertyAccessor<T> CreateStaticPropertyAccessor<T>(Type type, string propertyName) {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596900363), false);
        ArgumentGuard.ValidateNotEmpty(propertyName, StringResolver.GetString(1596900343));
        MethodInfo getMethod, setMethod;
        Func<T> getter; 
        Action<T> setter;

        BindingFlags bindingFlags = BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Static;
        // Passing typeof(T) and Type.EmptyTypes restricts the match to a non-indexed property of
        // type T, so a property with the right name but another type is not found and property
        // stays null.
        PropertyInfo property = type.GetProperty(propertyName, bindingFlags, null, typeof(T), Type.EmptyTypes, null);

        // The true argument also returns non-public accessors, so a public property with a private
        // setter still gets a setter.
        getMethod = property?.GetGetMethod(true);
        setMethod = property?.GetSetMethod(true);
        getter = null;
        setter = null;

        if (getMethod != null) {
            getter = DelegateFactory.BindMethodDelegate<Func<T>>(getMethod);
        }
        if (setMethod != null) {
            setter = DelegateFactory.BindMethodDelegate<Action<T>>(setMethod);
        }

        return new PropertyAccessor<T>(getter, setter);
    }

    public static PropertyAccessor<T> CreateInstancePropertyAccessor<T>(object target, string propertyName) {
        ArgumentGuard.ValidateNotNull(target, StringResolver.GetString(1596915188), false);
        ArgumentGuard.ValidateNotEmpty(propertyName, StringResolver.GetString(1596900343));
        MethodInfo getMethod, setMethod;
        Func<T> getter;
        Action<T> setter;

        BindingFlags bindingFlags = BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty;
        // Searches the runtime type of target, so properties declared on a derived class are
        // found.
        PropertyInfo property = target.GetType().GetProperty(propertyName, bindingFlags, null, typeof(T), Type.EmptyTypes, null);

        getMethod = property?.GetGetMethod(true);
        setMethod = property?.GetSetMethod(true);
        getter = null;
        setter = null;

        if (getMethod != null) {
            // Both delegates are closed over target, so this accessor always reads and writes that
            // one object.
            getter = DelegateFactory.CreateDelegate<Func<T>>(target, getMethod);
        }
        if (setMethod != null) {
            setter = DelegateFactory.CreateDelegate<Action<T>>(target, setMethod);
        }

        return new PropertyAccessor<T>(getter, setter);
    }

    public static OwnerPropertyAccessor<TOwner, T> CreateOwnerPropertyAccessor<TOwner, T>(string propertyName) {
        ArgumentGuard.ValidateNotEmpty(propertyName, StringResolver.GetString(1596900343));
        MethodInfo getMethod, setMethod;
        Func<TOwner, T> getter;
        Action<TOwner, T> setter;

        BindingFlags bindingFlags = BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty;
        // Searches the static type TOwner, so a property declared only on a subclass of TOwner is
        // not found; the open delegates take the owner as first argument, so one accessor serves
        // many instances.
        PropertyInfo property = typeof(TOwner).GetProperty(propertyName, bindingFlags, null, typeof(T), Type.EmptyTypes, null);

        getMethod = property?.GetGetMethod(true);
        setMethod = property?.GetSetMethod(true);
        getter = null;
        setter = null;

        if (getMethod != null) {
            getter = DelegateFactory.BindMethodDelegate<Func<TOwner, T>>(getMethod);
        }
        if (setMethod != null) {
            setter = DelegateFactory.BindMethodDelegate<Action<TOwner, T>>(setMethod);
        }

        return new OwnerPropertyAccessor<TOwner, T>(getter, setter);
    }

    /// <summary>
    /// A default instance, like one built for a missing property, holds null delegates; Get or Set
    /// on it throws NullReferenceException, so check GetGetter or GetSetter first when the property
    /// may be absent.
    /// </summary>
    public struct PropertyAccessor<T> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T> getter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Action<T> setter;

        internal PropertyAccessor(Func<T> getter, Action<T> setter) {
            this.getter = getter;
            this.setter = setter;
        }

        public Func<T> GetGetter() {
            return this.getter;
        }

        public bool IsGetOnly() {
            // False for a set-only property or a missing one, not just for a read-write property.
            return this.GetGetter() != null && this.GetSetter() == null;
        }

        public Action<T> GetSetter() {
            return this.setter;
        }

        public T Get() {
            return this.GetGetter().Invoke();
        }

        public void Set(T value) {
            this.GetSetter().Invoke(value);
        }
    }

    /// <summary>
    /// Same contract as PropertyAccessor, except each call supplies the owner instance, which the
    /// open delegates receive as their first argument.
    /// </summary>
    public struct OwnerPropertyAccessor<TOwner, T> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<TOwner, T> getter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Action<TOwner, T> setter;

        internal OwnerPropertyAccessor(Func<TOwner, T> getter, Action<TOwner, T> setter) {
            this.getter = getter;
            this.setter = setter;
        }

        public Func<TOwner, T> GetGetter() {
            return this.getter;
        }

        public bool IsGetOnly() {
            return this.GetGetter() != null && this.GetSetter() == null;
        }

        public Action<TOwner, T> GetSetter() {
            return this.setter;
        }

        public T Get(TOwner owner) {
            return this.GetGetter().Invoke(owner);
        }

        public void Set(TOwner owner, T value) {
            this.GetSetter().Invoke(owner, value);
        }
    }
}
