/*
 * Builds typed getter and setter delegates for a property found by name through reflection, in
 * three forms. For a static property, the delegates take no owner. For a given object, the
 * delegates are bound to that object. For an owner type, the delegates take the owner as their
 * first argument. Non-public properties and accessors are included. A missing property or accessor
 * leaves the matching delegate null instead of throwing. The returned struct holds the two
 * delegates; Read and Write simply invoke them, and IsReadOnly reports a getter without a setter.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Lorvirix;

namespace PlcAccess
{
    /// <summary>
    /// Provides simple wrappers that are applied according to owner access (dynamic or static).
    /// </summary>
    internal static class PropertyAccessors
    {
        #region Access

        /// <summary>
        /// Returns a Getter/Setter access for a given static property name of <paramref name="type"/> using <see cref="BindingFlags.NonPublic" />|<see cref="BindingFlags.Public" />.
        /// </summary>
        public static PropertyAccessor<T> GetStaticProperty<T>(Type type, string propertyName)
        {
            // The type must be non-null and the name non-empty before any reflection runs.
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445202437), false);
            Guard2.EnsureNotEmpty(propertyName, StringResources.GetString(-1445220185));

            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty;
            // Only a property whose type is exactly T and which takes no index parameters matches;
            // anything else gives null. Reflection raises AmbiguousMatchException if several
            // candidates match.
            PropertyInfo property = type.GetProperty(propertyName, flags, null, typeof(T), Type.EmptyTypes, null);
            // Passing true includes private and protected accessors. When the property is missing,
            // both lookups stay null through the null-conditional operator.
            MethodInfo getMethod = property?.GetGetMethod(true);
            MethodInfo setMethod = property?.GetSetMethod(true);
            
            Func<T> getter = null;
            Action<T> setter = null;

            if (getMethod != null)
            {
                // The static getter becomes a Func<T> with no owner argument.
                getter = DelegateBinder.CreateDelegate<Func<T>>(getMethod);
            }

            if (setMethod != null)
            {
                setter = DelegateBinder.CreateDelegate<Action<T>>(setMethod);
            }

            // The accessor can hold a null getter, a null setter or both. Calling Read or Write on
            // a missing side then throws NullReferenceException.
            return new PropertyAccessor<T>(getter, setter);
        }

        /// <summary>
        /// Returns a Getter/Setter access for a current (<see langword="dynamic"/> 'this') instance property name using <see cref="BindingFlags.NonPublic" />|<see cref="BindingFlags.Public" />.
        /// </summary>
        public static PropertyAccessor<T> GetInstanceProperty<T>(object owner, string propertyName)
        {
            // The owner is required here because the property lookup uses its runtime type and the
            // delegates are created with it.
            Guard2.EnsureNotNull(owner, StringResources.GetString(-1445220238), false);
            Guard2.EnsureNotEmpty(propertyName, StringResources.GetString(-1445220185));

            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty;
            // GetType gives the runtime type, so properties declared on a derived class of the
            // owner are found too.
            PropertyInfo property = owner.GetType().GetProperty(propertyName, flags, null, typeof(T), Type.EmptyTypes, null);
            MethodInfo getMethod = property?.GetGetMethod(true);
            MethodInfo setMethod = property?.GetSetMethod(true);
            
            Func<T> getter = null;
            Action<T> setter = null;

            if (getMethod != null)
            {
                // The owner object is passed along with each accessor method, so the resulting
                // delegates need no argument for it.
                getter = DelegateBinder.CreateDelegate<Func<T>>(owner, getMethod);
            }

            if (setMethod != null)
            {
                setter = DelegateBinder.CreateDelegate<Action<T>>(owner, setMethod);
            }

            return new PropertyAccessor<T>(getter, setter);
        }

        /// <summary>
        /// Returns a Getter/Setter access for a given <typeparamref name="TOwner"/> instance property name using <see cref="BindingFlags.NonPublic" />|<see cref="BindingFlags.Public" />.
        /// </summary>
        public static OwnedPropertyAccessor<TOwner, T> GetOwnedProperty<TOwner, T>(string propertyName)
        {
            // No object is needed; the lookup uses TOwner itself, so properties that exist only on
            // derived types are not found.
            Guard2.EnsureNotEmpty(propertyName, StringResources.GetString(-1445220185));

            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty;
            PropertyInfo property = typeof(TOwner).GetProperty(propertyName, flags, null, typeof(T), Type.EmptyTypes, null);
            MethodInfo getMethod = property?.GetGetMethod(true);
            MethodInfo setMethod = property?.GetSetMethod(true);
            
            Func<TOwner, T> getter = null;
            Action<TOwner, T> setter = null;

            if (getMethod != null)
            {
                // The delegate type Func<TOwner, T> takes the owner as its parameter, so one
                // accessor serves any number of instances.
                getter = DelegateBinder.CreateDelegate<Func<TOwner, T>>(getMethod);
            }

            if (setMethod != null)
            {
                setter = DelegateBinder.CreateDelegate<Action<TOwner, T>>(setMethod);
            }

            // As with the other two forms, a missing getter or setter is represented by a null
            // delegate.
            return new OwnedPropertyAccessor<TOwner, T>(getter, setter);
        }
        #region Nested Types

        /// <summary>
        /// Represents a Getter/Setter instance.
        /// </summary>
        public struct PropertyAccessor<T>
        {
            /// <summary>
            /// Constructs a Getter/Setter instance.
            /// </summary>
            internal PropertyAccessor(Func<T> getter, Action<T> setter)
            {
                this.getter = getter;
                this.setter = setter;
            }

            /// <summary>
            /// Gets a Getter accessor.
            /// </summary>
            public readonly Func<T> Getter()
            {
                return getter;
            }

            /// <summary>
            /// Checks whether this instance is get-only.
            /// </summary>
            public bool IsReadOnly()
            {
                // This is true only with a getter and no setter. A write-only accessor and one
                // with neither delegate, such as default(PropertyAccessor<T>), both report false.
                return this.Getter() != null && this.Setter() == null;
            }

            /// <summary>
            /// Gets a Setter accessor.
            /// </summary>
            public readonly Action<T> Setter()
            {
                return setter;
            }

            /// <summary>
            /// Invokes this Getter.
            /// </summary>
            public T Read()
            {
                // With no getter, this throws NullReferenceException.
                return this.Getter().Invoke();
            }

            /// <summary>
            /// Invokes this Setter with a given new Setter value.
            /// </summary>
            public void Write(T value)
            {
                // With no setter, for example for a read-only property, this throws
                // NullReferenceException.
                this.Setter().Invoke(value);
            }

            /// <summary>
            /// The delegates are fixed at construction; copies of the struct share the same two
            /// delegates.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Func<T> getter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Action<T> setter;
        }

        /// <summary>
        /// Represents a Getter/Setter instance.
        /// </summary>
        public struct OwnedPropertyAccessor<TOwner, T>
        {
            /// <summary>
            /// Constructs a Getter/Setter instance.
            /// </summary>
            internal OwnedPropertyAccessor(Func<TOwner, T> getter, Action<TOwner, T> setter)
            {
                this.getter = getter;
                this.setter = setter;
            }

            /// <summary>
            /// Gets a Getter accessor.
            /// </summary>
            public readonly Func<TOwner, T> Getter()
            {
                return getter;
            }

            /// <summary>
            /// Checks whether this instance is get-only.
            /// </summary>
            public bool IsReadOnly()
            {
                // This follows the same rule as PropertyAccessor: a getter without a setter.
                return this.Getter() != null && this.Setter() == null;
            }

            /// <summary>
            /// Gets a Setter accessor.
            /// </summary>
            public readonly Action<TOwner, T> Setter()
            {
                return setter;
            }

            /// <summary>
            /// Invokes this Getter.
            /// </summary>
            /// <param name="owner">An object to invoke a property.</param>
            public T Read(TOwner owner)
            {
                // The owner is passed straight to the getter, so its null handling depends on the
                // property's own code.
                return this.Getter().Invoke(owner);
            }
            /// <summary>
            /// Invokes this Setter with a given new Setter value.
            /// </summary>
            /// <param name="owner">An object to invoke a property.</param>
            /// <param name="value">A new value.</param>
            public void Write(TOwner owner, T value)
            {
                // With no setter found, this throws NullReferenceException before the owner is
                // used.
                this.Setter().Invoke(owner, value);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Func<TOwner, T> getter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Action<TOwner, T> setter;
        }

        #endregion
#endregion
    }
}
