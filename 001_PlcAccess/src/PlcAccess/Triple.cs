using System.Collections.Generic;
using System.Diagnostics;

namespace PlcAccess
{
    internal sealed class Triple<T0, T1, T2>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 _first;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 _second;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T2 _third;

        [DebuggerHidden]
        public Triple(T0 first, T1 second, T2 third)
        {
            _first = first;
            _second = second;
            _third = third;
        }

        public T0 First()
        {
            return _first;
        }

        public T1 Second()
        {
            return _second;
        }

        public T2 Third()
        {
            return _third;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
            if (this != other)
            {
                return other != null && EqualityComparer<T0>.Default.Equals(_first, other._first) && EqualityComparer<T1>.Default.Equals(_second, other._second) && EqualityComparer<T2>.Default.Equals(_third, other._third);
            }
            return true;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            return ((-1963049023 + EqualityComparer<T0>.Default.GetHashCode(_first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(_second)) * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(_third);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            object[] values = new object[3]
            {
                _first != null ? _first.ToString() : null,
                _second != null ? _second.ToString() : null,
                _third != null ? _third.ToString() : null,
            };
            return string.Format(null, StringResources.GetString(-1445218930), values);
        }
    }
}
