using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;

[Preserve]
internal sealed class LicenseContext
{
    public static readonly LicenseContext Empty = new LicenseContext();
    private readonly List<LicenseRecord> records;
    private readonly BuildInfo buildInfo;
    private readonly object syncRoot;
    private readonly LicenseType identity;
    private LicenseRecord source;
    private ISynchronizeInvoke syncTarget;
    private EventHandler changed;
    private EventHandler stateChanged;
    private readonly ReadOnlyDaCollection readOnlyRecords;
    private readonly LicenseInfo2 licenseInfo;

    public LicenseContext(params LicenseRecord[] records)
        : this(LicenseType.NoLicense, records)
    {
    }

    public LicenseContext(System.Reflection.Assembly assembly, params LicenseRecord[] records)
        : this(LicenseType.NoLicense, assembly, records)
    {
    }

    internal LicenseContext(LicenseType identity, params LicenseRecord[] records)
        : this(identity, null, records)
    {
    }

    internal LicenseContext(LicenseType identity, System.Reflection.Assembly assembly, params LicenseRecord[] records)
    {
        // The records array itself must not be null.
        ArgumentGuard.ValidateNotNull(records, StringResolver.GetString(1596904538), true);
        this.identity = identity;
        if (assembly != null)
        {
            buildInfo = new BuildInfo(assembly);
        }
        // Copies the array into a list, so later writes to the caller's array do not change the
        // record set.
        this.records = new List<LicenseRecord>(records);
        readOnlyRecords = new ReadOnlyDaCollection(this.records);
        for (var i = 0; i < this.records.Count; i++)
        {
            var record = this.records[i];
            // A change in any record picks the source again and raises the matching event from
            // this context.
            record.AddChanged(OnRecordChanged);
            record.AddStateChanged(OnRecordStateChanged);
        }

        // Reload below and the record handlers lock on this object.
        syncRoot = new object();
        // The info object gets a delegate back to this context. It must exist before Reload, which
        // refreshes it.
        licenseInfo = new LicenseInfo2(GetSelf);
        // Sets source before the constructor returns, so the getters never see it null.
        Reload();
    }

    /// <summary>
    /// Lock-free add. The swap is retried until no other thread replaced the delegate between the
    /// read and the CompareExchange.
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

    public LicenseRecord GetSource()
    {
        return source;
    }

    public short GetBaseLevel()
    {
        return source.GetBaseLevel();
    }

    public short GetMidLevel()
    {
        return source.GetMidLevel();
    }

    public short GetTopLevel()
    {
        return source.GetTopLevel();
    }

    public ReadOnlyDaCollection GetLinkLayer()
    {
        return readOnlyRecords;
    }

    public DateTime GetStartTime()
    {
        return source.GetStartTime();
    }

    public DateTime GetUpdatedTime()
    {
        return source.GetUpdatedTime();
    }

    public DateTime GetLastChangeTime()
    {
        return source.GetLastChangeTime();
    }

    public string GetSourceText()
    {
        return source.GetResolvedIdentity().ToString();
    }

    public bool HasTimestamp()
    {
        return source.HasTimestamp();
    }

    public bool IsAvailable()
    {
        return source.IsReadable();
    }

    public bool IsEnabled()
    {
        return source.IsEnabled();
    }

    public bool HasRange()
    {
        return source.HasRange();
    }

    public bool IsAboveBase()
    {
        return source.IsAboveBase();
    }

    public bool IsLimitedHigh()
    {
        return source.IsLimitedHigh();
    }

    public bool IsLimitedLow()
    {
        return source.IsLimitedLow();
    }

    public bool HasDateStamp()
    {
        return source.HasDateStamp();
    }

    public long GetCounter()
    {
        return source.GetCounter();
    }

    public bool IsSteady()
    {
        return source.IsSteady();
    }

    public bool IsRestricted()
    {
        return source.IsRestricted();
    }

    /// <summary>
    /// True only when no status flag other than DebuggerAttached is set, the source is not
    /// restricted and it is not expired.
    /// </summary>
    public bool IsStale()
    {
        return HasLinkedState() && !IsRestricted() && !IsExpired();
    }

    public bool IsOnline()
    {
        return source.IsOnline();
    }

    /// <summary>
    /// Expiry is never reported without an assembly or without a date stamp on the source. An
    /// assembly that lacks the build attribute always counts as expired.
    /// </summary>
    public bool IsExpired()
    {
        if (buildInfo == null || !HasDateStamp())
        {
            return false;
        }

        var buildTime = buildInfo.GetBuildTime();
        if (!buildTime.HasValue)
        {
            return true;
        }

        // Only calendar dates are compared. A stamp at 23:59 on the day before the build day is
        // expired, and a stamp at 00:00 on the build day is not.
        return GetTimestamp().Date < buildTime.Value.Date;
    }

    public bool HasLinkedState()
    {
        return source.HasLinkedState();
    }

    public short GetBaseLimit()
    {
        return source.GetBaseLimit();
    }

    public short GetMidLimit()
    {
        return source.GetMidLimit();
    }

    public short GetTopLimit()
    {
        return source.GetTopLimit();
    }

    public IReadOnlyDictionary<string, object> GetAttributes()
    {
        return source.GetAttributes();
    }

    public string GetDescription()
    {
        return source.GetDescription();
    }

    public IReadOnlyDictionary<string, object> GetExtendedAttributes()
    {
        return source.GetExtendedAttributes();
    }

    public Assembly GetBuildAssembly()
    {
        return buildInfo?.GetAssembly();
    }

    public short GetLevelDelta()
    {
        return source.GetLevelDelta();
    }

    public short GetMidDelta()
    {
        return source.GetMidDelta();
    }

    public short GetTopDelta()
    {
        return source.GetTopDelta();
    }

    public string GetSourceLabel()
    {
        return source.GetSourceLabel();
    }

    public PlcAccessFlags GetStatusFlags()
    {
        var flags = source.GetStatusFlags();
        if (IsExpired())
        {
            // Expired is added here rather than by the record, because only the context knows the
            // build time.
            flags |= PlcAccessFlags.Expired;
        }

        return flags;
    }

    public DateTime GetTimestamp()
    {
        return source.GetTimestamp();
    }

    [DefaultValue(null)]
    [Browsable(true)]
    public ISynchronizeInvoke SyncTarget
    {
        get
        {
            return syncTarget;
        }
        set
        {
            syncTarget = value;
        }
    }

    public bool IsPending()
    {
        return source.IsPending();
    }

    public MetadataBase GetKind()
    {
        return source.GetKind();
    }

    public int GetRevision()
    {
        return source.GetRevision();
    }

    internal LicenseInfo2 GetLazyRoot()
    {
        return licenseInfo;
    }

    internal LicenseMode GetInternalState()
    {
        return source.GetInternalState();
    }

    internal LicenseType GetResolvedIdentity()
    {
        // The source's identity is used only when the identity given at construction is null.
        return identity ?? source.GetResolvedIdentity();
    }

    public bool HasFlag(int flag)
    {
        return source.HasFlag(flag);
    }

    /// <summary>
    /// Records are refreshed before the source is chosen, so the choice sees current data. The lazy
    /// root is refreshed last, so it reads the new source. The lock keeps this from interleaving
    /// with the record event handlers.
    /// </summary>
    public void Reload()
    {
        lock (syncRoot)
        {
            for (var i = 0; i < records.Count; i++)
            {
                records[i].Refresh();
            }

            source = SelectSource();
            GetLazyRoot().Refresh();
        }
    }

    public Exception CreateDefaultError()
    {
        return CreateError(new[] {PlcRuleBase.GetInstance()});
    }

    public Exception CreateError(PlcRuleBase[] rules)
    {
        // The factory always returns null, so the exception always comes from the rule.
        return BuildError((context, result) => null, rules);
    }

    public Exception CreateErrorWithHandler(ExceptionFactory factory)
    {
        // An empty rule array makes BuildError fall back to the default rule.
        return BuildError(factory, Array.Empty<PlcRuleBase>());
    }

    /// <summary>
    /// Rules are tried in array order and null entries are skipped. The first non-zero status wins.
    /// If every rule returns 0, or every entry is null, the result is null and rule is never
    /// dereferenced. The factory gets the first chance, and the rule builds the exception only if
    /// the factory gives null.
    /// </summary>
    public Exception BuildError(ExceptionFactory factory, PlcRuleBase[] rules)
    {
        if (rules == null || rules.Length == 0)
        {
            rules = new[] {PlcRuleBase.GetInstance()};
        }

        PlcRuleBase rule;
        RuleResult result = 0;
        rule = null;

        for (var i = 0; i < rules.Length; i++)
        {
            rule = rules[i];
            if (rule != null)
            {
                result = rule.GetLicenseStatus(this);
                if (result != 0)
                {
                    break;
                }
            }
        }

        if (result == 0)
        {
            return null;
        }

        var exception = factory != null
            ? factory(this, result)
            : null;
        if (exception == null)
        {
            exception = rule.CreateException(this, result);
        }

        return exception;
    }

    protected void OnChanged(EventArgs e)
    {
        // The local copy keeps a concurrent remove from clearing the delegate between the null
        // check and the call.
        var handler = changed;
        if (handler != null)
        {
            InvokeSynchronized(() => handler(this, e));
        }
    }

    protected void OnStateChanged(EventArgs e)
    {
        var handler = stateChanged;
        if (handler != null)
        {
            InvokeSynchronized(() => handler(this, e));
        }
    }

    private LicenseRecord SelectSource()
    {
        // The first record is always the source. With no records a DefaultPlcDataSource stands in,
        // so getters never hit null.
        return records.FirstOrDefault() ?? new DefaultPlcDataSource();
    }

    /// <summary>
    /// With latestOnly, a record is taken only if its updated time is strictly later than the last
    /// one taken. This keeps a rising run in list order, not just the newest record. For example,
    /// times 5, 3, 7 take 5 and 7.
    /// </summary>
    private T AggregateRecords<T>(Func<LicenseRecord, T, T> aggregator, T seed, bool latestOnly, bool includeRestricted, bool includeUnlinked)
    {
        var result = seed;
        var latest = DateTime.MinValue;
        lock (syncRoot)
        {
            for (var i = 0; i < records.Count; i++)
            {
                var record = records[i];
                var include = !record.IsRestricted() || includeRestricted;
                if (include)
                {
                    include = latest < record.GetUpdatedTime() || !latestOnly;
                }

                if (include)
                {
                    include = record.HasLinkedState() || includeUnlinked;
                }

                if (!include)
                {
                    continue;
                }

                if (latestOnly)
                {
                    latest = record.GetUpdatedTime();
                }

                result = aggregator(record, result);
            }

            return result;
        }
    }

    private void OnRecordChanged(object sender, EventArgs e)
    {
        lock (syncRoot)
        {
            source = SelectSource();
            GetLazyRoot().Refresh();
        }
        // The event is raised after syncRoot is released, so a handler marshalled through Invoke
        // on SyncTarget doesn't hold the lock while that thread waits for it.
        OnChanged(e);
    }

    private void OnRecordStateChanged(object sender, EventArgs e)
    {
        lock (syncRoot)
        {
            source = SelectSource();
            GetLazyRoot().Refresh();
        }
        OnStateChanged(e);
    }

    private void InvokeSynchronized(Action action)
    {
        // Marshals only when a target is set and reports InvokeRequired. Otherwise the handler
        // runs on the calling thread. Invoke blocks until the handler has run.
        if (syncTarget?.InvokeRequired ?? false)
        {
            syncTarget.Invoke(action, null);
            return;
        }

        action();
    }

    private LicenseContext GetSelf()
    {
        return this;
    }
}
