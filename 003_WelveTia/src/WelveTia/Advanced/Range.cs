using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Closed range between two comparable values; the start must lie below the end.
    /// </summary>
    public struct Range<T> where T : IComparable<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T start;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T end;

        public Range(T start, T end)
        {
            if (start.CompareTo(end) >= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(start));
            }
            this.start = start;
            this.end = end;
        }

        public T Start
        {
            get { return this.start; }
        }

        public T End
        {
            get { return this.end; }
        }

        /// <summary>
        /// Both bounds belong to the range.
        /// </summary>
        public bool Contains(T value)
        {
            return value.CompareTo(this.start) >= 0 && value.CompareTo(this.end) <= 0;
        }
    }
}
