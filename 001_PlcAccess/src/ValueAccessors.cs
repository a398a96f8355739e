/// <summary>
/// Pairs a getter with an optional setter as value types, one for a standalone value and one that
/// takes a target object, so a value can be read or written through delegates.
/// </summary>
internal static class ValueAccessors
{
    public struct ValueAccessor<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Func<T0> getter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Action<T0> setter;

        internal ValueAccessor(System.Func<T0> getter, System.Action<T0> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public readonly System.Func<T0> GetFunc()
        {
            return getter;
        }

        public bool IsReadOnly()
        {
            // Read-only means a getter exists and no setter does; with neither delegate, as in a
            // default struct, it reports false.
            return GetFunc() != null && GetAction() == null;
        }

        public readonly System.Action<T0> GetAction()
        {
            return setter;
        }

        public T0 Get()
        {
            // There is no null check here, so a default accessor throws NullReferenceException.
            return GetFunc().Invoke();
        }

        public void Set(T0 value)
        {
            GetAction().Invoke(value);
        }
    }

    public struct ValueAccessor2<T0, T1>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Func<T0, T1> getter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Action<T0, T1> setter;

        internal ValueAccessor2(System.Func<T0, T1> getter, System.Action<T0, T1> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public readonly System.Func<T0, T1> GetFunc()
        {
            return getter;
        }

        public bool IsReadOnly()
        {
            // Same rule as ValueAccessor: true only for a getter without a setter.
            return GetFunc() != null && GetAction() == null;
        }

        public readonly System.Action<T0, T1> GetAction()
        {
            return setter;
        }

        public T1 Get(T0 target)
        {
            return GetFunc().Invoke(target);
        }

        public void Set(T0 target, T1 value)
        {
            // Calling Set on a read-only accessor throws NullReferenceException because the setter
            // is null.
            GetAction().Invoke(target, value);
        }
    }
}
