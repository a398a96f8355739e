using System.Reflection;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

[Preserve]
internal abstract class LicenseRecord
{
    private readonly IReadOnlyDictionary<string, object> attributes;
    private readonly object syncRoot;
    private EventHandler changed;
    private EventHandler stateChanged;

    protected LicenseRecord()
    {
        syncRoot = new object();
        attributes = new Dictionary<string, object>();
    }

    /// <summary>
    /// Same lock-free CompareExchange retry as in LicenseContext.
    /// </summary>
    public void AddChanged(EventHandler handler)
    {
        var current = changed;
        EventHandler previous;
        do
        {
            previous = current;
            var combined = (EventHandler) Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref changed, combined, previous);
        } while (current != previous);
    }

    public void RemoveChanged(EventHandler handler)
    {
        var current = changed;
        EventHandler previous;
        do
        {
            previous = current;
            var remaining = (EventHandler) Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref changed, remaining, previous);
        } while (current != previous);
    }

    public void AddStateChanged(EventHandler handler)
    {
        var current = stateChanged;
        EventHandler previous;
        do
        {
            previous = current;
            var combined = (EventHandler) Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref stateChanged, combined, previous);
        } while (current != previous);
    }

    public void RemoveStateChanged(EventHandler handler)
    {
        var current = stateChanged;
        EventHandler previous;
        do
        {
            previous = current;
            var remaining = (EventHandler) Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref stateChanged, remaining, previous);
        } while (current != previous);
    }

    public virtual short GetBaseLevel()
    {
        return 0;
    }

    public virtual short GetMidLevel()
    {
        return 0;
    }

    public virtual short GetTopLevel()
    {
        return 0;
    }

    public abstract long GetCounter();

    public virtual DateTime GetStartTime()
    {
        return DateTime.MaxValue;
    }

    public virtual DateTime GetUpdatedTime()
    {
        return DateTime.MinValue;
    }

    public virtual DateTime GetLastChangeTime()
    {
        return DateTime.MinValue;
    }

    public string GetText()
    {
        return GetResolvedIdentity()?.ToString();
    }

    public virtual bool IsPrimary()
    {
        return false;
    }

    public virtual bool IsSecondary()
    {
        return false;
    }

    public virtual bool HasTimestamp()
    {
        lock (syncRoot)
        {
            var startTime = GetStartTime();
            // MinValue and MaxValue both mean unset, so the default start time gives false.
            return startTime > DateTime.MinValue && startTime < DateTime.MaxValue;
        }
    }

    public virtual bool IsReadable()
    {
        return IsSteady();
    }

    public virtual bool IsEnabled()
    {
        return IsOnline();
    }

    public virtual bool HasRawData()
    {
        lock (syncRoot)
        {
            var bytes = GetRawBytes();
            // A buffer of only zero bytes counts as no data.
            return bytes != null &&
                   bytes.Length != 0 &&
                   !bytes.All(value => value == 0);
        }
    }

    public virtual bool HasRange()
    {
        lock (syncRoot)
        {
            var limit = GetBaseLimit();
            // 32767 (short.MaxValue) and values of 0 or below mean no limit, so the default limits
            // give false.
            return limit > 0 && limit < 32767;
        }
    }

    public virtual bool IsAboveBase()
    {
        lock (syncRoot)
        {
            if (HasRange())
            {
                // Above base when the level passes the limit. For example, limit 10 and level 12
                // give -2.
                return GetBaseLimit() - GetBaseLevel() < 0;
            }

            return false;
        }
    }

    public virtual bool IsLimitedHigh()
    {
        lock (syncRoot)
        {
            var limit = GetMidLimit();
            return limit > 0 && limit < 32767;
        }
    }

    public virtual bool IsLimitedLow()
    {
        lock (syncRoot)
        {
            var limit = GetTopLimit();
            return limit > 0 && limit < 32767;
        }
    }

    public virtual bool HasDateStamp()
    {
        lock (syncRoot)
        {
            var timestamp = GetTimestamp();
            return timestamp > DateTime.MinValue && timestamp < DateTime.MaxValue;
        }
    }

    public abstract bool IsSteady();

    public virtual bool IsRestricted()
    {
        lock (syncRoot)
        {
            // Restricted only when the level equals the top limit exactly. Limit 5 with level 5
            // gives delta 0, which is restricted. Level 6 gives -1, which is not.
            return IsLimitedLow() && GetTopDelta() == 0;
        }
    }

    public abstract bool IsOnline();

    public virtual bool HasLinkedState()
    {
        lock (syncRoot)
        {
            // True when no flag other than DebuggerAttached is set, so an attached debugger alone
            // does not change it.
            return (GetStatusFlags() & (~PlcAccessFlags.DebuggerAttached)) == 0;
        }
    }

    public virtual byte[] GetRawBytes()
    {
        return Array.Empty<byte>();
    }

    public virtual string GetRawText()
    {
        lock (syncRoot)
        {
            var bytes = GetRawBytes();
            // Null, empty or all-zero bytes all give an empty string.
            if (bytes == null || bytes.All(value => value == 0))
            {
                return string.Empty;
            }

            return Convert.ToBase64String(bytes);
        }
    }

    public virtual short GetBaseLimit()
    {
        return 32767;
    }

    public virtual short GetMidLimit()
    {
        return 32767;
    }

    public virtual short GetTopLimit()
    {
        return 32767;
    }

    public virtual IReadOnlyDictionary<string, object> GetAttributes()
    {
        return attributes;
    }

    public virtual string GetDescription()
    {
        return GetResolvedIdentity()?.ToString();
    }

    public abstract string GetSourceLabel();

    public abstract DateTime GetTimestamp();

    public abstract MetadataBase GetKind();

    public virtual IReadOnlyDictionary<string, object> GetExtendedAttributes()
    {
        return attributes;
    }

    public virtual short GetLevelDelta()
    {
        lock (syncRoot)
        {
            if (HasRange())
            {
                // Computed in int and narrowed to short. For example, 100 - (-32700) = 32800 wraps
                // to -32736.
                return (short) (GetBaseLimit() - GetBaseLevel());
            }

            // 32767 stands for no range, matching the default limit.
            return 32767;
        }
    }

    public virtual short GetMidDelta()
    {
        lock (syncRoot)
        {
            if (IsLimitedHigh())
            {
                return (short) (GetMidLimit() - GetMidLevel());
            }

            return 32767;
        }
    }

    public virtual short GetTopDelta()
    {
        lock (syncRoot)
        {
            if (IsLimitedLow())
            {
                return (short) (GetTopLimit() - GetTopLevel());
            }

            return 32767;
        }
    }

    public virtual PlcAccessFlags GetStatusFlags()
    {
        PlcAccessFlags flags = 0;
        // Recomputed on every call, so this flag follows the process at call time.
        if (Debugger.IsAttached)
        {
            flags |= PlcAccessFlags.DebuggerAttached;
        }

        if (IsRestricted())
        {
            flags |= PlcAccessFlags.Restricted;
        }

        if (IsSteady() && IsRestricted())
        {
            flags |= PlcAccessFlags.SteadyRestricted;
        }

        if (IsAboveBase())
        {
            flags |= PlcAccessFlags.AboveBase;
        }

        // This is the same test as the base IsRestricted, so this flag and Restricted are set
        // together unless IsRestricted is overridden.
        if (IsLimitedLow() && GetTopDelta() == 0)
        {
            flags |= PlcAccessFlags.TopLimitReached;
        }

        // Set only when raw data is non-empty and not all zero.
        if (HasRawData() && !IsLocal())
        {
            flags |= PlcAccessFlags.NotLocal;
        }

        return flags;
    }

    public virtual bool IsPending()
    {
        return false;
    }

    public virtual bool IsVisible()
    {
        return true;
    }

    public virtual bool IsActive()
    {
        return true;
    }

    public abstract bool IsLocal();

    public virtual int GetRevision()
    {
        return 1;
    }

    internal virtual LicenseMode GetInternalState()
    {
        return default(LicenseMode);
    }

    internal virtual LicenseType GetResolvedIdentity()
    {
        return LicenseType.NoLicense;
    }

    protected object GetSyncRoot()
    {
        return syncRoot;
    }

    public virtual string GetBase64Text()
    {
        // First() throws when there are no chunks.
        return Convert.ToBase64String(GetRawChunks().First());
    }

    public abstract IEnumerable<byte[]> GetRawChunks();

    public virtual bool HasFlag(int flag)
    {
        return false;
    }

    public virtual void Refresh()
    {
    }

    protected virtual void OnActiveChanged(bool active)
    {
    }

    protected virtual void OnChanged(EventArgs e)
    {
        // Handlers run on the raising thread. Only LicenseContext marshals to a sync target.
        changed?.Invoke(this, e);
    }

    protected virtual void OnStateChanged(EventArgs e)
    {
        stateChanged?.Invoke(this, e);
    }
}
