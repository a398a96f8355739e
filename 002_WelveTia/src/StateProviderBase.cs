/*
 * Base for license state providers: subclasses supply the core facts such as readability, expiry,
 * payload and chunks, and the base derives budget, capacity, deadline and status-flag answers from
 * overridable getters. Counts use short.MaxValue and dates use MinValue or MaxValue to mean not
 * set, so the Has checks treat only values strictly between those bounds as real limits. The
 * derived checks share one reentrant lock, so they can call each other, and subclasses can take
 * the same lock through GetSyncRoot. The two events are delegate fields updated without locks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Reflection;

[Preserve]
internal abstract class StateProviderBase
{
    /// <summary>
    /// Empty and never filled here; GetAttributes and GetAttributeMap both return this same
    /// instance.
    /// </summary>
    private readonly IReadOnlyDictionary<string, object> attributes;

    private readonly object syncRoot;

    private EventHandler stateChanged;

    private EventHandler refreshed;

    protected StateProviderBase()
    {
        attributes = new Dictionary<string, object>();
        syncRoot = new object();
    }

    /// <summary>
    /// Adds the handler with a compare-and-swap loop: if another thread changed the delegate
    /// between the read and the exchange, the loop retries with the newer value, so no concurrent
    /// add or remove is lost. The other three accessors work the same way.
    /// </summary>
    public void AddStateChanged(EventHandler handler)
    {
        EventHandler eventHandler = stateChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref stateChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void RemoveStateChanged(EventHandler handler)
    {
        EventHandler eventHandler = stateChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref stateChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void AddRefreshed(EventHandler handler)
    {
        EventHandler eventHandler = refreshed;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref refreshed, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void RemoveRefreshed(EventHandler handler)
    {
        EventHandler eventHandler = refreshed;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref refreshed, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public abstract long GetLength();

    public abstract bool IsReadable();

    public abstract bool IsWritable();

    public abstract LicenseKind GetEndpointType();

    public abstract string GetName();

    public abstract DateTime GetExpiry();

    public abstract ProductInfo GetConfigValues();

    public abstract IEnumerable<byte[]> GetChunks();

    public abstract bool IsPayloadValid();

    [SpecialName]
    public virtual short GetUsedBudget()
    {
        return 0;
    }

    [SpecialName]
    public virtual short GetPrimaryUsed()
    {
        return 0;
    }

    [SpecialName]
    public virtual short GetSecondaryUsed()
    {
        return 0;
    }

    [SpecialName]
    public virtual DateTime GetDeadline()
    {
        return DateTime.MaxValue;
    }

    [SpecialName]
    public virtual DateTime GetLastUpdated()
    {
        return DateTime.MinValue;
    }

    [SpecialName]
    public virtual DateTime GetCreated()
    {
        return DateTime.MinValue;
    }

    public string GetDisplayName()
    {
        return GetInfo()?.ToString();
    }

    public virtual bool IsClosed()
    {
        return false;
    }

    public virtual bool IsPaused()
    {
        return false;
    }

    /// <summary>
    /// A deadline counts only when it is strictly between MinValue and MaxValue, so the default
    /// MaxValue means no deadline.
    /// </summary>
    public virtual bool HasDeadline()
    {
        lock (syncRoot)
        {
            DateTime result = GetDeadline();
            return result > DateTime.MinValue && result < DateTime.MaxValue;
        }
    }

    public virtual bool IsReadableNow()
    {
        return IsReadable();
    }

    public virtual bool IsWritableNow()
    {
        return IsWritable();
    }

    /// <summary>
    /// True only for a non-empty payload with at least one non-zero byte; null, empty and all-zero
    /// arrays count as no payload.
    /// </summary>
    public virtual bool HasPayload()
    {
        lock (syncRoot)
        {
            byte[] array = GetPayload();
            return (array != null) && (array.Length != 0) && !array.All((byte b) => b == 0);
        }
    }

    /// <summary>
    /// short.MaxValue, the default, means no budget, and a value of 0 or less also counts as none.
    /// </summary>
    public virtual bool HasRemainingBudget()
    {
        lock (syncRoot)
        {
            short num = GetRemainingBudget();
            return num > 0 && num < 32767;
        }
    }

    /// <summary>
    /// With a budget of 10 and 12 used, this gives 10 - 12 = -2, so true; with no budget it is
    /// always false.
    /// </summary>
    public virtual bool IsOverBudget()
    {
        lock (syncRoot)
        {
            if (HasRemainingBudget())
            {
                return GetRemainingBudget() - GetUsedBudget() < 0;
            }
            return false;
        }
    }

    public virtual bool HasPrimaryCapacity()
    {
        lock (syncRoot)
        {
            short num = GetPrimaryCapacity();
            return num > 0 && num < 32767;
        }
    }

    public virtual bool HasSecondaryCapacity()
    {
        lock (syncRoot)
        {
            short num = GetSecondaryCapacity();
            return num > 0 && num < 32767;
        }
    }

    public virtual bool HasExpiry()
    {
        lock (syncRoot)
        {
            DateTime result = GetExpiry();
            return result > DateTime.MinValue && result < DateTime.MaxValue;
        }
    }

    /// <summary>
    /// True when a secondary capacity is set and none of it remains, for example a capacity of 5
    /// with 5 used.
    /// </summary>
    public virtual bool IsSecondaryAvailable()
    {
        lock (syncRoot)
        {
            return HasSecondaryCapacity() && GetSecondaryRemaining() == 0;
        }
    }

    /// <summary>
    /// Masks out DebuggerAttached, so an attached debugger alone still counts as unflagged.
    /// </summary>
    public virtual bool IsUnflagged()
    {
        lock (syncRoot)
        {
            return (GetStatusFlags() & ~LicenseStatus.DebuggerAttached) == 0;
        }
    }

    public virtual byte[] GetPayload()
    {
        return Array.Empty<byte>();
    }

    /// <summary>
    /// A null, empty or all-zero payload gives an empty string; any other payload is returned as
    /// Base64 text.
    /// </summary>
    public virtual string GetPayloadText()
    {
        lock (syncRoot)
        {
            byte[] array = GetPayload();
            if ((array == null) || array.All((byte b) => b == 0))
            {
                return string.Empty;
            }

            return Convert.ToBase64String(array);
        }
    }

    public virtual short GetRemainingBudget()
    {
        return short.MaxValue;
    }

    public virtual short GetPrimaryCapacity()
    {
        return short.MaxValue;
    }

    public virtual short GetSecondaryCapacity()
    {
        return short.MaxValue;
    }

    public virtual IReadOnlyDictionary<string, object> GetAttributes()
    {
        return attributes;
    }

    public virtual string GetDescription()
    {
        return GetInfo()?.ToString();
    }

    public virtual IReadOnlyDictionary<string, object> GetAttributeMap()
    {
        return attributes;
    }

    /// <summary>
    /// Gives the remaining budget minus the used budget, for example 10 - 3 = 7, or short.MaxValue
    /// when no budget is set; the result is cast back to short.
    /// </summary>
    public virtual short GetRemainingBudgetOrMax()
    {
        lock (syncRoot)
        {
            if (HasRemainingBudget())
            {
                return (short)(GetRemainingBudget() - GetUsedBudget());
            }
            return short.MaxValue;
        }
    }

    /// <summary>
    /// Same rule for primary capacity: a capacity of 100 with 40 used gives 60, and no capacity
    /// gives short.MaxValue.
    /// </summary>
    public virtual short GetPrimaryRemaining()
    {
        lock (syncRoot)
        {
            if (HasPrimaryCapacity())
            {
                return (short)(GetPrimaryCapacity() - GetPrimaryUsed());
            }
            return short.MaxValue;
        }
    }

    public virtual short GetSecondaryRemaining()
    {
        lock (syncRoot)
        {
            if (HasSecondaryCapacity())
            {
                return (short)(GetSecondaryCapacity() - GetSecondaryUsed());
            }
            return short.MaxValue;
        }
    }

    /// <summary>
    /// Builds the flags from the derived checks on each call. It takes no lock itself, while each
    /// check it calls locks on its own, so the flags come from separate readings.
    /// </summary>
    public virtual LicenseStatus GetStatusFlags()
    {
        LicenseStatus val = default(LicenseStatus);
        if (Debugger.IsAttached)
        {
            val |= LicenseStatus.DebuggerAttached;
        }
        if (IsSecondaryAvailable())
        {
            val |= LicenseStatus.Exhausted;
        }
        // Blocked needs the same condition as Exhausted, plus a readable state.
        if (IsReadable() && IsSecondaryAvailable())
        {
            val |= LicenseStatus.Blocked;
        }
        if (IsOverBudget())
        {
            val |= LicenseStatus.OverBudget;
        }
        if (HasSecondaryCapacity() && GetSecondaryRemaining() == 0)
        {
            val |= LicenseStatus.SecondaryDepleted;
        }
        // A payload is checked for validity only when HasPayload finds non-zero bytes.
        if (HasPayload() && !IsPayloadValid())
        {
            val |= LicenseStatus.PayloadInvalid;
        }
        return val;
    }

    public virtual bool IsPersistent()
    {
        return false;
    }

    public virtual bool AllowsSharing()
    {
        return true;
    }

    public virtual bool AllowsCaching()
    {
        return true;
    }

    public virtual int GetWeight()
    {
        return 1;
    }

    internal virtual LicenseEdition GetMode()
    {
        return default(LicenseEdition);
    }

    /// <summary>
    /// Defaults to the unlicensed entry; GetDisplayName and GetDescription return its ToString
    /// text, or null when an override returns null.
    /// </summary>
    internal virtual LicenseEntry GetInfo()
    {
        return LicenseEntry.Unlicensed;
    }

    protected object GetSyncRoot()
    {
        return syncRoot;
    }

    /// <summary>
    /// Uses the first chunk only; First throws InvalidOperationException when GetChunks yields
    /// nothing.
    /// </summary>
    public virtual string GetFirstChunkText()
    {
        return Convert.ToBase64String(GetChunks().First());
    }

    public virtual bool CanHandle(int value)
    {
        return false;
    }
    public virtual void Reset()
    {
    }

    protected virtual void OnToggled(bool value)
    {
    }

    protected virtual void RaiseStateChanged(EventArgs e)
    {
        // The ?. reads the field once, so a concurrent removal cannot make the call hit null.
        stateChanged?.Invoke(this, e);
    }

    protected virtual void RaiseRefreshed(EventArgs e)
    {
        refreshed?.Invoke(this, e);
    }
}
