using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Provides the <see cref="Range{T}"/> object which contains the supportes start and end <see cref="TimeSpan"/>
    /// per <see cref="PlcS5TimeOrigin"/> field.
    /// </summary>
    public static class PlcS5TimeRanges
    {
        #region ---- Fields ----

        /// <summary>
        /// Each range starts at one step and ends at 999 steps, the most three BCD digits can hold.
        /// The ranges overlap. 100 ms steps run from 100 ms to 99.9 s.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Range<System.TimeSpan> oneHundredMilliseconds =
            new Range<TimeSpan>(TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(999 * 100));

        /// <summary>
        /// 1 s steps run from 1 s to 999 s.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Range<System.TimeSpan> oneSecond =
            new Range<TimeSpan>(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(999 * 1000));

        /// <summary>
        /// 10 ms steps run from 10 ms to 9.99 s.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Range<System.TimeSpan> tenMilliseconds =
            new Range<TimeSpan>(TimeSpan.FromMilliseconds(10), TimeSpan.FromMilliseconds(999 * 10));

        /// <summary>
        /// 10 s steps run from 10 s to 9990 s, which is PlcS5TimeType.MaxValue of 2 h 46 min 30 s.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Range<System.TimeSpan> tenSeconds =
            new Range<TimeSpan>(TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(999 * 10000));
        #endregion

        #region ---- Properties ----

        /// <summary>
        /// Gets the <see cref="Range&lt;TimeSpan&gt;"/> of 100 ms.
        /// </summary>
        public static Range<System.TimeSpan> OneHundredMilliseconds
        {
            get { return oneHundredMilliseconds; }
        }

        /// <summary>
        /// Gets the <see cref="Range&lt;TimeSpan&gt;"/> of 1 s.
        /// </summary>
        public static Range<System.TimeSpan> OneSecond
        {
            get { return oneSecond; }
        }

        /// <summary>
        /// Gets the <see cref="Range&lt;TimeSpan&gt;"/> of 10 ms.
        /// </summary>
        public static Range<System.TimeSpan> TenMilliseconds
        {
            get { return tenMilliseconds; }
        }

        /// <summary>
        /// Gets the <see cref="Range&lt;TimeSpan&gt;"/> of 10 s.
        /// </summary>
        public static Range<System.TimeSpan> TenSeconds
        {
            get { return tenSeconds; }
        }
        #endregion
    }
}
