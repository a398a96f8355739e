/*
 * Base for objects whose derived classes supply raw facts such as access rights, timestamps, short
 * limits, raw bytes and chunks. This class turns those facts into validity checks, range sizes and
 * a combined LicenseStatus flag set. Limits feed the range checks, the range checks feed GetFlags,
 * and HasNoBlockingFlags tests the result. Two events live in delegate fields that are updated
 * with lock-free compare-and-swap loops and raised through protected On methods. Most checks run
 * under one private lock, which derived classes can also take through GetSyncRoot.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using WelveTia.Advanced;
using System.Collections.Generic;
using System.Reflection;

namespace PlcAccess
{
    [Preserve]
    internal abstract class TagBase
    {
        /// <summary>
        /// Created empty in the constructor and returned by both GetProperties and GetMetadata.
        /// Nothing in this class adds entries to it.
        /// </summary>
        private readonly IReadOnlyDictionary<string, object> properties;
        /// <summary>
        /// Monitor locks are reentrant, so the checks can call each other while holding this lock
        /// without blocking, for example IsRangeInverted calling HasValidUpperLimit.
        /// </summary>
        private readonly object syncRoot;
        private EventHandler stateChanged;
        private EventHandler updated;

        public abstract long GetTicks();

        public abstract bool CanRead();

        public abstract bool CanWrite();

        public abstract LicenseKind GetDataType();

        public abstract string GetName();

        public abstract DateTime GetTimestamp();

        public abstract ModuleMetadata GetRule();

        public abstract IEnumerable<byte[]> GetChunks();

        public abstract bool IsTransient();

        protected TagBase()
        {
            syncRoot = new object();
            properties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Adds a handler without a lock. It combines the handler with a snapshot of the field and
        /// installs the result only if the field still holds that snapshot, retrying when another
        /// thread changed it in between.
        /// </summary>
        public void AddStateChanged(EventHandler handler)
        {
            var eventHandler = stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref stateChanged, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        /// <summary>
        /// Uses the same retry loop with Delegate.Remove. Removing a handler that was never added
        /// leaves the list unchanged.
        /// </summary>
        public void RemoveStateChanged(EventHandler handler)
        {
            var eventHandler = stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref stateChanged, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        /// <summary>
        /// Lock-free add for the updated event, using the same pattern as AddStateChanged.
        /// </summary>
        public void AddUpdated(EventHandler handler)
        {
            var eventHandler = updated;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref updated, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        public void RemoveUpdated(EventHandler handler)
        {
            var eventHandler = updated;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                var eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref updated, eventHandler3, eventHandler2);
            } while ((object)eventHandler != eventHandler2);
        }

        public virtual short GetLowerLimit() { return 0; }

        public virtual short GetMinimumLength() { return 0; }

        public virtual short GetMinimumCount() { return 0; }

        /// <summary>
        /// These defaults are the sentinels rejected by the timestamp checks, so an override is
        /// needed for HasValidEarliestTimestamp to return true.
        /// </summary>
        public virtual DateTime GetEarliestTimestamp() { return DateTime.MaxValue; }

        public virtual DateTime GetLatestTimestamp() { return DateTime.MinValue; }

        public virtual DateTime GetLastUpdateTime() { return DateTime.MinValue; }

        /// <summary>
        /// The null-conditional makes a null access mode produce null text instead of an exception.
        /// </summary>
        public string GetAccessModeText()
        {
            return GetAccessMode()?.ToString();
        }

        public virtual bool IsHidden() { return false; }

        public virtual bool IsDeprecated() { return false; }

        /// <summary>
        /// Both bounds are exclusive, so only values strictly between MinValue and MaxValue count.
        /// The default MaxValue is therefore invalid.
        /// </summary>
        public virtual bool HasValidEarliestTimestamp()
        {
            lock (syncRoot)
            {
                var dateTime = GetEarliestTimestamp();
                return dateTime > DateTime.MinValue && dateTime < DateTime.MaxValue;
            }
        }

        public virtual bool IsReadEnabled()
        {
            return CanRead();
        }

        public virtual bool IsWriteEnabled()
        {
            return CanWrite();
        }

        /// <summary>
        /// True only when at least one byte is non-zero. Null, empty and all-zero arrays give
        /// false, including the default empty array.
        /// </summary>
        public virtual bool HasNonZeroBytes()
        {
            lock (syncRoot)
            {
                var bytes = GetRawBytes();
                return bytes != null && bytes.Length != 0 && !Enumerable.All(bytes, value => value == 0);
            }
        }

        /// <summary>
        /// Valid upper limits are 1 through 32766. The default 0x7FFF (32767) is excluded, so
        /// without an override the limit counts as not set.
        /// </summary>
        public virtual bool HasValidUpperLimit()
        {
            lock (syncRoot)
            {
                var num = GetUpperLimit();
                return num > 0 && num < 32767;
            }
        }

        /// <summary>
        /// The subtraction is done in int; for example, upper 10 and lower 20 give -10 and return
        /// true. An invalid upper limit never counts as inverted.
        /// </summary>
        public virtual bool IsRangeInverted()
        {
            lock (syncRoot)
            {
                if (HasValidUpperLimit())
                    return (int)GetUpperLimit() - GetLowerLimit() < 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// Uses the same 1..32766 window as HasValidUpperLimit, so the default 0x7FFF maximum
        /// fails.
        /// </summary>
        public virtual bool HasValidMaximumLength()
        {
            lock (syncRoot)
            {
                var num = GetMaximumLength();
                return num > 0 && num < short.MaxValue;
            }
        }

        public virtual bool HasValidMaximumCount()
        {
            lock (syncRoot)
            {
                var num = GetMaximumCount();
                return num > 0 && num < short.MaxValue;
            }
        }

        public virtual bool IsTimestampValid()
        {
            lock (syncRoot)
            {
                var dateTime = GetTimestamp();
                return dateTime > DateTime.MinValue && dateTime < DateTime.MaxValue;
            }
        }

        /// <summary>
        /// True when a valid maximum count equals the minimum; for example, maximum 5 and minimum 5
        /// give a count range of 0.
        /// </summary>
        public virtual bool IsFixedCount()
        {
            lock (syncRoot)
            {
                return HasValidMaximumCount() && (int)GetCountRange() == 0;
            }
        }

        /// <summary>
        /// Masks out only DebuggerAttached, so an attached debugger alone still returns true, while
        /// any other flag from GetFlags makes it false.
        /// </summary>
        public virtual bool HasNoBlockingFlags()
        {
            lock (syncRoot)
            {
                return (GetFlags() & ~LicenseStatus.DebuggerAttached) == 0;
            }
        }

        public virtual byte[] GetRawBytes()
        {
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Null bytes and all-zero bytes give an empty string. An empty array also gives empty
        /// text, because All is true when there are no elements.
        /// </summary>
        public virtual string GetBase64Value()
        {
            lock (syncRoot)
            {
                var bytes = GetRawBytes();
                if (bytes == null || Enumerable.All(bytes, value => value == 0))
                    return string.Empty;
                else
                    return Convert.ToBase64String(bytes);
            }
        }

        public virtual short GetUpperLimit() { return 0x7FFF; }

        public virtual short GetMaximumLength() { return 0x7FFF; }

        public virtual short GetMaximumCount() { return 0x7FFF; }

        public virtual IReadOnlyDictionary<string, object> GetProperties() { return properties; }

        public virtual string GetDisplayText()
        {
            return GetAccessMode()?.ToString();
        }

        public virtual IReadOnlyDictionary<string, object> GetMetadata() { return properties; }

        /// <summary>
        /// Computed in int and then narrowed to short; for example, upper 100 and lower -20 give
        /// 120. When the upper limit is invalid, the method returns short.MaxValue.
        /// </summary>
        public virtual short GetRangeSize()
        {
            lock (syncRoot)
            {
                if (HasValidUpperLimit())
                    return (short)((int)GetUpperLimit() - GetLowerLimit());
                else
                    return short.MaxValue;
            }
        }

        /// <summary>
        /// Same pattern as GetRangeSize, using the maximum and minimum length.
        /// </summary>
        public virtual short GetLengthRange()
        {
            lock (syncRoot)
            {
                if (HasValidMaximumLength())
                    return (short)((int)GetMaximumLength() - GetMinimumLength());
                else
                    return short.MaxValue;
            }
        }

        /// <summary>
        /// Same pattern again, using the count limits. IsFixedCount and GetFlags test this value
        /// for 0.
        /// </summary>
        public virtual short GetCountRange()
        {
            lock (syncRoot)
            {
                if (HasValidMaximumCount())
                    return (short)((int)GetMaximumCount() - GetMinimumCount());
                else
                    return short.MaxValue;
            }
        }

        /// <summary>
        /// Builds the flags from the other checks. FixedCount and CountMatched test the same
        /// condition, Readable also requires CanRead, and Persistent requires non-zero raw bytes on
        /// an object that is not transient. This method takes no lock of its own; each check it
        /// calls locks separately.
        /// </summary>
        public virtual LicenseStatus GetFlags()
        {
            var num = default(LicenseStatus);
            if (Debugger.IsAttached)
                num |= LicenseStatus.DebuggerAttached;
            if (IsFixedCount())
                num |= LicenseStatus.FixedCount;
            if (CanRead() && IsFixedCount())
                num |= LicenseStatus.Readable;
            if (IsRangeInverted())
                num |= LicenseStatus.RangeInverted;
            if (HasValidMaximumCount() && (int)GetCountRange() == 0)
                num |= LicenseStatus.CountMatched;
            if (HasNonZeroBytes() && !IsTransient())
                num |= LicenseStatus.Persistent;
            return num;
        }

        public virtual bool IsSensitive()
        {
            return false;
        }

        public virtual bool IsEnabled()
        {
            return true;
        }

        public virtual bool IsVisible()
        {
            return true;
        }

        public virtual int GetVersion()
        {
            return 1;
        }

        internal virtual LicenseLevel GetCategory() { return default(LicenseLevel); }
        internal virtual LicenseInfo2 GetAccessMode() { return LicenseInfo2.Unknown; }

        /// <summary>
        /// Gets the synchronization object used to synchronize access to device implementation.
        /// </summary>
        protected object GetSyncRoot() { return syncRoot; }

        /// <summary>
        /// Encodes only the first chunk. Enumerable.First throws InvalidOperationException when
        /// GetChunks yields nothing.
        /// </summary>
        public virtual string GetFirstChunkBase64()
        {
            return Convert.ToBase64String(Enumerable.First(GetChunks()));
        }

        public virtual bool HasIndex(int index)
        {
            return false;
        }

        public virtual void Reset()
        {
        }

        protected virtual void OnEnabledChanged(bool enabled)
        {
        }

        /// <summary>
        /// The null-conditional reads the field once, so a handler removed concurrently cannot
        /// cause a NullReferenceException between the null check and the call.
        /// </summary>
        protected virtual void OnStateChanged(EventArgs e)
        {
            stateChanged?.Invoke(this, e);
        }

        protected virtual void OnUpdated(EventArgs e)
        {
            updated?.Invoke(this, e);
        }
    }
}
