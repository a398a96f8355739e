using System.Collections.Generic;
using System.Diagnostics;

namespace PlcAccess
{
    internal sealed class Triple<T0, T1, T2>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 _x;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 _y;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T2 _z;

        [DebuggerHidden]
        public Triple(T0 first, T1 second, T2 third)
        {
            _x = first;
            _y = second;
            _z = third;
        }

        public T0 First()
        {
            return _x;
        }

        public T1 Second()
        {
            return _y;
        }

        public T2 Third()
        {
            return _z;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
            if (this != other)
            {
                return other != null && EqualityComparer<T0>.Default.Equals(_x, other._x) && EqualityComparer<T1>.Default.Equals(_y, other._y) && EqualityComparer<T2>.Default.Equals(_z, other._z);
            }
            return true;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            return ((-1963049023 + EqualityComparer<T0>.Default.GetHashCode(_x)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(_y)) * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(_z);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            object[] values = new object[3]
            {
                _x != null ? _x.ToString() : null,
                _y != null ? _y.ToString() : null,
                _z != null ? _z.ToString() : null,
            };
            return string.Format(null, StringResources.GetString(-1445218930), values);
        }
    }
}
