/*
 * Represents one product license. Key text is Base32-decoded and its RSA signature is checked
 * against the value bytes, used as the modulus. The payload is then unmasked, read as license info
 * and evaluated into PlcAccessFlags. The constructor, Activate, SetLicenseFile and Deactivate
 * replace the decoded data and end in ResetEvaluation, which reloads the first-run date, rebuilds
 * the metadata view and re-evaluates. Store methods find, replace or remove saved keys through
 * VerifyKey, which needs the temporary RSA object created by ReferenceTemporaryRsa and disposed by
 * DereferenceTemporaryRsa around each use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

[System.Reflection.Preserve]
internal sealed partial class LicenseEntry : LicenseRecord
{
    /// <summary>
    /// Product id a decoded key must carry; a validly signed key for any other id is treated as
    /// absent.
    /// </summary>
    private readonly Guid _licenseeUuid;
    /// <summary>
    /// Modulus bytes; when null, Activate skips decoding and the entry stays Missing.
    /// </summary>
    private readonly byte[] _valueBytes;
    /// <summary>
    /// Key text given at construction; Deactivate activates it again and GetOwner returns it.
    /// </summary>
    private readonly string _licenseContentText;
    /// <summary>
    /// When set, Deactivate loads this license file instead of the key text.
    /// </summary>
    private readonly LicenseFeature? _initialData;
    /// <summary>
    /// Optional key store; every store method throws InvalidOperationException when it is null.
    /// </summary>
    private readonly IFilterableStore _store;
    private readonly string _storeLabel;
    /// <summary>
    /// When true, ReadFirstRunDate fails at once and yields DateTime.MinValue.
    /// </summary>
    private readonly bool _disregardSystemClock;
    private readonly RSAParameters _rsaParameters;
    /// <summary>
    /// VerifyKey held as a delegate for use as the store's match predicate.
    /// </summary>
    private readonly Func<string, bool> _keyValidator;
    /// <summary>
    /// Decoded payload; never null after construction, because Activate starts from the empty
    /// placeholder.
    /// </summary>
    private LicensePayload _data;
    /// <summary>
    /// Non-null only between ReferenceTemporaryRsa and DereferenceTemporaryRsa.
    /// </summary>
    private RSA _rsa;
    /// <summary>
    /// Set by ResetEvaluation only when the payload carries a maximum usage-day count; GetTopLevel
    /// reads it.
    /// </summary>
    private DateTime? _firstRunDate;
    /// <summary>
    /// Flags accumulated since the last reset; null means not yet evaluated, so the next Evaluate
    /// raises OnStateChanged.
    /// </summary>
    private PlcAccessFlags? _evaluated;
    /// <summary>
    /// Metadata view over the license properties, rebuilt on every reset.
    /// </summary>
    private DictionaryMetadata _state;
    private string _key;
    /// <summary>
    /// True while _key came from SetLicenseFile rather than from Activate.
    /// </summary>
    private bool _keyIsTemp;
    /// <summary>
    /// Set by SaveToStore and by TryLoadFromStore, and cleared by ReleaseLicense and
    /// SetLicenseFile.
    /// </summary>
    private bool _installed;
    /// <summary>
    /// Listeners can add flags to each evaluation through the NodeEventArgs they receive.
    /// </summary>
    private EventHandler<NodeEventArgs> _statusChanged;

    /// <summary>
    /// The Base64 text becomes the modulus bytes; invalid Base64 throws FormatException from
    /// Convert before any field is set.
    /// </summary>
    public LicenseEntry(Guid licenseeUuid, string value, string contentText = null, LicenseFeature? initialData = null, IFilterableStore store = null, string storeLabel = null, bool disregardSystemClock = false)
        : this(licenseeUuid, Convert.FromBase64String(value), contentText, initialData, store, storeLabel, disregardSystemClock)
    {
    }

    public LicenseEntry(Guid licenseeUuid = default(Guid), byte[] value = null, string contentText = null, LicenseFeature? initialData = null, IFilterableStore store = null, string storeLabel = null, bool disregardSystemClock = false)
    {
        // Deactivate would use only the license file, so key text supplied with it is rejected.
        if (initialData.HasValue && contentText != null)
        {
            throw new ArgumentException(StringResolver.GetString(-1955390912));
        }

        _licenseeUuid = licenseeUuid;
        _valueBytes = value;
        _licenseContentText = contentText;
        _initialData = initialData;
        _store = store;
        _storeLabel = storeLabel;
        _disregardSystemClock = disregardSystemClock;

        _keyValidator = VerifyKey;
        // The RSA public key takes the fixed exponent 65537 and uses the value bytes as the
        // modulus, so a null value leaves the modulus null and Activate skips decoding.
        _rsaParameters = new RSAParameters { Exponent = _exponent, Modulus = value };

        // Runs last, because Activate and SetLicenseFile read the fields assigned above.
        Deactivate();
    }

    private static readonly byte[] _exponent = { 0x01, 0x00, 0x01 };
    /// <summary>
    /// The UTC time is captured once and then advanced by the stopwatch, so GetCurrentUtcTime does
    /// not follow later changes of the system clock.
    /// </summary>
    private static readonly System.Diagnostics.Stopwatch _timer = System.Diagnostics.Stopwatch.StartNew();
    private static readonly DateTime _utcNow = DateTime.UtcNow;

    /// <summary>
    /// Adding or removing a listener re-evaluates, so the current listeners get a chance to add
    /// flags; flags already cached stay until the next reset.
    /// </summary>
    public void AddStatusListener(EventHandler<NodeEventArgs> e)
    {
        _statusChanged += e;
        Evaluate();
    }

    public void RemoveStatusListener(EventHandler<NodeEventArgs> e)
    {
        _statusChanged -= e;
        Evaluate();
    }

    /// <summary>
    /// Example: 90000 ms after the stopwatch started, 90000 × 10000 ticks, that is 90 seconds, are
    /// added to the captured start.
    /// </summary>
    public static DateTime GetCurrentUtcTime() => new DateTime(_utcNow.Ticks + _timer.ElapsedMilliseconds * 10000L, DateTimeKind.Utc);

    /// <summary>
    /// Whenever the payload carries a maximum cumulative runtime the penalty is short.MaxValue, so
    /// GetRemainingCount yields 0 and Evaluate, comparing with &gt;=, sets CountLimitExceeded.
    /// </summary>
    public short GetCountLimitPenalty()
    {
        if (HasCountLimit())
            return short.MaxValue;
        else
            return 0;
    }

    /// <summary>
    /// Example: with a maximum execution count of 10 the penalty 32767 exceeds it, so Evaluate sets
    /// BoundLimitExceeded and GetRemainingBound returns 0.
    /// </summary>
    public short GetBoundLimitPenalty()
    {
        if (HasBoundLimit())
            return short.MaxValue;
        else
            return 0;
    }

    /// <summary>
    /// The level is 1 when a maximum instance count exists, so only a limit of 0 makes Evaluate set
    /// GraceLimitExceeded.
    /// </summary>
    public override short GetBaseLevel() => HasRange() ? (short)1 : (short)0;

    /// <summary>
    /// Whole minutes since the stopwatch started, capped at short.MaxValue. For example, 125000 ms
    /// gives 2; Evaluate sets ElapsedLimitExceeded once this reaches the maximum runtime.
    /// </summary>
    public override short GetMidLevel() => IsLimitedHigh() ? (short)Math.Min((long)short.MaxValue, _timer.ElapsedMilliseconds / 60000L) : (short)0;

    /// <summary>
    /// Any maximum unique usage-day count below short.MaxValue is exceeded by this penalty, so
    /// Evaluate sets RemainingDaysExceeded.
    /// </summary>
    public short GetRemainingDaysPenalty()
    {
        if (HasRemainingDaysLimit())
            return short.MaxValue;
        else
            return 0;
    }

    /// <summary>
    /// Days of use are counted inclusively from the first-run date. Example: first run on the 3rd
    /// and today the 5th gives 2 + 1 = 3. A first-run date of DateTime.MinValue is capped at
    /// short.MaxValue, and a first-run date in the future is raised to 1.
    /// </summary>
    public override short GetTopLevel()
    {
        if (!IsLimitedLow())
            return 0;

        // Relies on ResetEvaluation having set _firstRunDate under the same IsLimitedLow
        // condition.
        var span = (GetCurrentUtcTime().Date - _firstRunDate.Value.Date);
        var days = span.Ticks / TimeSpan.TicksPerDay + 1;
        return (short)Math.Max(1, Math.Min((long)short.MaxValue, days));
    }

    /// <summary>
    /// With no expiry date, DateTime.MaxValue stands for no end.
    /// </summary>
    public override DateTime GetStartTime()
    {
        var dt = _data.Info().GetExpiresOn();
        return dt.HasValue ? dt.GetValueOrDefault() : DateTime.MaxValue;
    }

    public override DateTime GetUpdatedTime() => _data.ServerDate();

    /// <summary>
    /// Local time, unlike the stopwatch-based UTC time used for the limit checks.
    /// </summary>
    public override DateTime GetLastChangeTime() => DateTime.Now;

    /// <summary>
    /// Returns the key text from construction, not the key that is currently active.
    /// </summary>
    public string GetOwner() => _licenseContentText;

    public override bool HasTimestamp() => _data.Info().GetExpiresOn().HasValue;

    public bool HasRenewalDate() => _data.Info().GetIsEvaluation().HasValue;

    public bool HasSupportDate() => _data.Info().GetIsSubscription().HasValue;

    public override bool HasRawData() => _data.Info().GetMachineCode() != null;

    /// <summary>
    /// Each of these checks reports only whether the payload carries that limit; the matching limit
    /// getter returns short.MaxValue when it does not.
    /// </summary>
    public bool HasCountLimit() => _data.Info().GetMaxCumulativeRuntime().HasValue;

    public override bool HasRange() => _data.Info().GetMaxInstances().HasValue;

    public bool HasBoundLimit() => _data.Info().GetMaxExecutions().HasValue;

    public override bool IsLimitedHigh() => _data.Info().GetMaxRuntime().HasValue;

    public bool HasRemainingDaysLimit() => _data.Info().GetMaxUniqueUsageDays().HasValue;

    public override bool IsLimitedLow() => _data.Info().GetMaxUsageDays().HasValue;

    public bool HasMaxLimit() => _data.Info().GetNumberOfUsers().HasValue;

    public override bool HasDateStamp() => _data.Info().GetSupportExpiryDate().HasValue;

    public bool HasPayloadBytes() => _data.Info().GetProperties() != null;

    public override long GetCounter() => _data.StoredValue();

    /// <summary>
    /// Missing, InvalidSignature and GraceLimitExceeded are not among these flags, so an absent key
    /// alone does not make this true.
    /// </summary>
    public override bool IsRestricted()
    {
        var flags = GetStatusFlags();
        return (flags & PlcAccessFlags.Expired) == PlcAccessFlags.Expired
            || (flags & PlcAccessFlags.ElapsedLimitExceeded) == PlcAccessFlags.ElapsedLimitExceeded
            || (flags & PlcAccessFlags.CountLimitExceeded) == PlcAccessFlags.CountLimitExceeded
            || (flags & PlcAccessFlags.FirstRunLimitExceeded) == PlcAccessFlags.FirstRunLimitExceeded
            || (flags & PlcAccessFlags.RemainingDaysExceeded) == PlcAccessFlags.RemainingDaysExceeded
            || (flags & PlcAccessFlags.BoundLimitExceeded) == PlcAccessFlags.BoundLimitExceeded;
    }

    /// <summary>
    /// An explicit evaluation value wins. Without one, the result is true if any expiry, runtime,
    /// usage-day, cumulative-runtime or execution limit is present; instance and user counts are
    /// not considered.
    /// </summary>
    public override bool IsSteady()
    {
        var evaluation = _data.Info().GetIsEvaluation();
        if (!evaluation.HasValue)
            return IsLimitedHigh() || HasCountLimit() || HasTimestamp() || IsLimitedLow() || HasRemainingDaysLimit() || HasBoundLimit();

        return evaluation.GetValueOrDefault();
    }

    public override bool IsOnline() => _data.Info().GetIsSubscription().GetValueOrDefault();

    /// <summary>
    /// True only when Notice is the only flag set, or none is, so a Missing or mismatched license
    /// never passes.
    /// </summary>
    public override bool HasLinkedState() => (GetStatusFlags() & ~PlcAccessFlags.Notice) == 0;

    public override byte[] GetRawBytes() => _data.Info().GetMachineCode();

    /// <summary>
    /// Returns the machine code as Base64, or null when the payload has none.
    /// </summary>
    public override string GetRawText() => _data.Info().GetMachineCode() != null ? Convert.ToBase64String(_data.Info().GetMachineCode()) : null;

    public short GetCountLimit() => _data.Info().GetMaxCumulativeRuntime() ?? short.MaxValue;

    public short GetBoundLimit() => _data.Info().GetMaxExecutions() ?? short.MaxValue;

    public override short GetBaseLimit() => _data.Info().GetMaxInstances() ?? short.MaxValue;

    public override short GetMidLimit() => _data.Info().GetMaxRuntime() ?? short.MaxValue;

    public short GetRemainingDaysLimit() => _data.Info().GetMaxUniqueUsageDays() ?? short.MaxValue;

    public override short GetTopLimit() => _data.Info().GetMaxUsageDays() ?? short.MaxValue;

    public override IReadOnlyDictionary<string, object> GetAttributes() => throw new NotSupportedException();

    public override string GetSourceLabel() => _storeLabel;

    public short GetMaxLimit() => _data.Info().GetNumberOfUsers() ?? short.MaxValue;

    public override IReadOnlyDictionary<string, object> GetExtendedAttributes() => throw new NotSupportedException();

    public Guid GetProductId() => _licenseeUuid;

    /// <summary>
    /// Example: a limit of 5 minus the penalty 32767 goes negative and is clamped to 0; with no
    /// limit the result is 32767 - 0 = 32767.
    /// </summary>
    public short GetRemainingCount() => (short)Math.Max(0, GetCountLimit() - GetCountLimitPenalty());

    public short GetRemainingBound() => (short)Math.Max(0, GetBoundLimit() - GetBoundLimitPenalty());

    /// <summary>
    /// Example: a maximum instance count of 3 and a level of 1 leave 2.
    /// </summary>
    public override short GetLevelDelta() => (short)Math.Max(0, GetBaseLimit() - GetBaseLevel());

    /// <summary>
    /// Runtime limit minus elapsed minutes, for example 60 - 25 = 35, never below 0.
    /// </summary>
    public override short GetMidDelta() => (short)Math.Max(0, GetMidLimit() - GetMidLevel());

    public short GetRemainingDays() => (short)Math.Max(0, GetRemainingDaysLimit() - GetRemainingDaysPenalty());

    /// <summary>
    /// Usage-day limit minus the days used so far; FindBestMatch compares this value with the
    /// requested quantity.
    /// </summary>
    public override short GetTopDelta() => (short)Math.Max(0, GetTopLimit() - GetTopLevel());

    public override string GetDescription()
    {
        // Read under the sync root from the view that ResetEvaluation rebuilds.
        lock (GetSyncRoot())
        {
            return _state.GetOwner();
        }
    }

    /// <summary>
    /// Every status query runs Evaluate again, so listeners are called and state-change
    /// notification may fire on each read.
    /// </summary>
    public override PlcAccessFlags GetStatusFlags() => Evaluate();

    public IFilterableStore GetStore() => _store;

    public override DateTime GetTimestamp()
    {
        var dt = _data.Info().GetSupportExpiryDate();
        return dt.HasValue ? dt.GetValueOrDefault() : DateTime.MaxValue;
    }

    public override bool IsPending()
    {
        lock (GetSyncRoot())
        {
            return _state.GetFlag();
        }
    }

    public override MetadataBase GetKind() => _state;

    public byte[] GetModulusBytes() => _valueBytes;

    public string GetKey() => _keyIsTemp ? null : _key;

    public bool IsInstalled() => _installed;

    public override int GetRevision() => _state.GetLimit();

    /// <summary>
    /// Builds a temporary entry for each candidate license file, using this license's product id
    /// and modulus. It returns the first linked candidate with at least quantity usage days left,
    /// otherwise the last linked one, otherwise null. Example: with quantity 10 and linked
    /// candidates leaving 4 and 12 days, the second is returned; with 4 and 6 days, the 6-day one
    /// is returned. A candidate without license info or version text throws from the constructor.
    /// </summary>
    public static LicenseEntry FindBestMatch(LicenseEntry license, LicenseFeature[] candidates, int quantity)
    {
        LicenseEntry fallback = null;
        foreach (var candidate in candidates)
        {
            var other = new LicenseEntry(license._licenseeUuid, license._valueBytes, null, candidate, null, null, license._disregardSystemClock);
            if (other.HasLinkedState())
            {
                if (other.GetTopDelta() >= quantity)
                    return other;
                fallback = other;
            }
        }

        return fallback;
    }

    /// <summary>
    /// Property values become their ToString text, and null values stay null.
    /// </summary>
    static DictionaryMetadata ToView(LicenseInfo info)
    {
        var dic = new Dictionary<string, string>();
        foreach (var pair in info.GetProperties())
            dic.Add(pair.Key, pair.Value?.ToString());

        return new DictionaryMetadata(dic);
    }

    /// <summary>
    /// Starts from the empty placeholder, so a null key, null modulus bytes, a decode error or a
    /// key for another product leaves the entry Missing instead of throwing. With save, a failed
    /// store write restores the earlier key and data and rethrows. Without save, install only sets
    /// the installed flag.
    /// </summary>
    public void Activate(string key, bool save, bool install)
    {
        var oldKey = _key;
        var oldKeyIsTemp = _keyIsTemp;
        var oldData = _data;
        _key = key;
        _keyIsTemp = false;
        _data = LicensePayload.Empty();

        if (key != null && _valueBytes != null)
        {
            try
            {
                ReferenceTemporaryRsa();
                try
                {
                    LicensePayload data;
                    Guid productId;
                    // Decode passes _key on by reference to DecodeBase32, which upper-cases it, so
                    // the stored key ends up in upper case.
                    LicensePayload.Decode(_rsaParameters, _rsa, ref _key, out data, out productId);
                    if (data != null && productId == _licenseeUuid)
                        _data = data;
                }
                finally
                {
                    DereferenceTemporaryRsa();
                }
            }
            catch
            {
            }
        }

        if (save)
        {
            try
            {
                SaveToStore();
            }
            catch
            {
                // Restores the state captured on entry, so a failed save does not leave the new
                // key active.
                _key = oldKey;
                _keyIsTemp = oldKeyIsTemp;
                _data = oldData;
                throw;
            }
        }
        else
        {
            _installed = install;
        }

        // Runs whether or not decoding succeeded, so flags and metadata always match the new
        // _data.
        ResetEvaluation();
    }

    /// <summary>
    /// A license file cannot be saved, so its key is marked temporary. SaveToStore refuses it and
    /// GetKey hides it.
    /// </summary>
    internal void SetLicenseFile(LicenseFeature data)
    {
        if (data.License() == null || data.VersionText() == null)
            throw new ArgumentException(StringResolver.GetString(-1955390479));

        // The stored counter starts at 0, and the issue date serves as the server date.
        _data = LicensePayload.Create(data.License(), 0L, data.IssueDate());
        _key = data.VersionText();
        _keyIsTemp = true;
        _installed = false;

        ResetEvaluation();
    }

    /// <summary>
    /// VerifyKey is the predicate here, and it matches any validly signed key for this product id,
    /// not only the active key.
    /// </summary>
    public void ReleaseLicense()
    {
        if (_store == null)
            throw new InvalidOperationException();

        // VerifyKey reads _rsa, so the temporary RSA object must exist while the store runs the
        // predicate; these calls cannot nest.
        ReferenceTemporaryRsa();
        try
        {
            _store.RemoveWhere(_keyValidator);
            _installed = false;
        }
        finally
        {
            DereferenceTemporaryRsa();
        }
    }

    /// <summary>
    /// Checks a key through a throw-away entry with no store or license file, leaving this entry's
    /// key and flags unchanged. Missing in the result means the key did not decode for this
    /// product.
    /// </summary>
    public PlcAccessFlags ValidateKey(string key)
    {
        return new LicenseEntry(_licenseeUuid, _valueBytes, key, null, null, null, _disregardSystemClock).GetStatusFlags();
    }

    public override IEnumerable<byte[]> GetRawChunks() => MachineId.GetMachineIds();

    /// <summary>
    /// Feature numbers start at 1, so number 1 reads bit index 0. Numbers past the bit count return
    /// false instead of throwing.
    /// </summary>
    public override bool HasFlag(int no)
    {
        if (no < 1)
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1955390687));

        no--;
        if (no >= (_data.Info().GetFeatureBits()?.Count ?? 0))
            return false;

        return _data.Info().GetFeatureBits()[no];
    }

    /// <summary>
    /// Any failure while matching machine ids counts as not local.
    /// </summary>
    public override bool IsLocal()
    {
        try
        {
            return MachineId.MatchesAnyId(GetRawBytes());
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Takes the first stored key that verifies for this product and activates it as installed
    /// without saving it again. When none matches, it returns false and leaves the entry unchanged.
    /// </summary>
    public bool TryLoadFromStore()
    {
        if (_store == null)
            throw new InvalidOperationException();

        ReferenceTemporaryRsa();
        string key;
        try
        {
            key = _store.FindAll(_keyValidator).FirstOrDefault();
        }
        finally
        {
            DereferenceTemporaryRsa();
        }

        if (key != null)
        {
            // Runs only after the RSA object is released, because Activate creates its own and
            // ReferenceTemporaryRsa refuses a second one.
            Activate(key, false, true);
            return true;
        }

        return false;
    }

    public override void Refresh()
    {
        // Evaluation follows the base refresh, so listeners and state-change notification run on
        // every refresh.
        base.Refresh();
        Evaluate();
    }

    /// <summary>
    /// Returns to the source given at construction: the license file if one was given, else the
    /// original key text, where null leaves the entry Missing.
    /// </summary>
    public void Deactivate()
    {
        if (_initialData.HasValue)
        {
            SetLicenseFile(_initialData.Value);
            return;
        }

        Activate(_licenseContentText, false, false);
    }

    public void SaveToStore()
    {
        // All preconditions are checked before any RSA object is created, so a refused save leaves
        // nothing to dispose.
        if (_store == null)
            throw new InvalidOperationException();
        if (_data.IsMissing())
            throw new InvalidOperationException(StringResolver.GetString(-1955390694));
        if (_keyIsTemp)
            throw new InvalidOperationException(StringResolver.GetString(-1955390609));

        ReferenceTemporaryRsa();
        try
        {
            // The store receives VerifyKey as the match predicate, together with the active key
            // and the store label.
            _store.ReplaceMatching(_keyValidator, _key, _storeLabel);
            _installed = true;
        }
        finally
        {
            DereferenceTemporaryRsa();
        }
    }

    protected void OnStatusChanged(NodeEventArgs e)
    {
        _statusChanged?.Invoke(this, e);
    }

    /// <summary>
    /// A second call before DereferenceTemporaryRsa throws, which keeps at most one live RSA object
    /// per entry.
    /// </summary>
    private void ReferenceTemporaryRsa()
    {
        if (_rsa != null)
            throw new InvalidOperationException();
        _rsa = RSA.Create();
        _rsa.ImportParameters(_rsaParameters);
    }

    /// <summary>
    /// Throws when no RSA object is live, so each call must pair with a successful
    /// ReferenceTemporaryRsa.
    /// </summary>
    private void DereferenceTemporaryRsa()
    {
        if (_rsa == null)
            throw new InvalidOperationException();
        _rsa.Dispose();
        _rsa = null;
    }

    /// <summary>
    /// Each limit check runs only when the payload carries that limit. Most checks compare with
    /// &gt;, but the runtime and cumulative-runtime checks use &gt;=, so reaching those limits
    /// already counts. Example: a maximum runtime of 30 with 30 elapsed minutes sets
    /// ElapsedLimitExceeded.
    /// </summary>
    private PlcAccessFlags Evaluate()
    {
        PlcAccessFlags evalution = 0;
        if (_data.IsMissing())
            evalution |= PlcAccessFlags.Missing;

        // A license tied to machine codes is flagged on any machine whose ids do not match.
        if (HasRawData() && !IsLocal())
            evalution |= PlcAccessFlags.InvalidSignature;

        if (HasTimestamp())
        {
            if (GetCurrentUtcTime() > GetStartTime().ToUniversalTime())
                evalution |= PlcAccessFlags.Expired;
        }

        if (HasBoundLimit() && GetBoundLimitPenalty() > GetBoundLimit())
            evalution |= PlcAccessFlags.BoundLimitExceeded;

        if (HasRange() && GetBaseLevel() > GetBaseLimit())
            evalution |= PlcAccessFlags.GraceLimitExceeded;

        if (IsLimitedHigh() && GetMidLevel() >= GetMidLimit())
            evalution |= PlcAccessFlags.ElapsedLimitExceeded;

        if (HasCountLimit() && GetCountLimitPenalty() >= GetCountLimit())
            evalution |= PlcAccessFlags.CountLimitExceeded;

        if (IsLimitedLow() && GetTopLevel() > GetTopLimit())
            evalution |= PlcAccessFlags.FirstRunLimitExceeded;

        if (HasRemainingDaysLimit() && GetRemainingDaysPenalty() > GetRemainingDaysLimit())
            evalution |= PlcAccessFlags.RemainingDaysExceeded;

        // Listeners receive the computed flags and may add more through the event arguments.
        var context = new NodeEventArgs(evalution);
        OnStatusChanged(context);
        evalution |= context.Node();

        // New flags are ORed into the cached value, so a flag stays set until ResetEvaluation
        // clears the cache. OnStateChanged fires on the first evaluation and whenever the flags
        // grow.
        var evalutionBefore = _evaluated;
        var evalutionAfter = evalutionBefore.GetValueOrDefault() | evalution;
        _evaluated = evalutionAfter;
        if (!evalutionBefore.HasValue || evalutionBefore.Value != evalutionAfter)
            OnStateChanged(EventArgs.Empty);

        return evalutionAfter;
    }

    /// <summary>
    /// The first-run date and the metadata must match the new _data before Refresh runs Evaluate,
    /// and clearing _evaluated makes that evaluation raise OnStateChanged.
    /// </summary>
    private void ResetEvaluation()
    {
        if (IsLimitedLow())
            _firstRunDate = ReadFirstRunDate();
        else
            _firstRunDate = null;

        _state = ToView(_data.Info());
        _evaluated = null;

        Refresh();
        OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Returns the first-run date for the current key, creating a record with the current time when
    /// none can be read. The record's location comes from a hash of the key, so each key keeps its
    /// own date. Any failure, including disregardSystemClock, returns DateTime.MinValue.
    /// </summary>
    private DateTime ReadFirstRunDate()
    {
        try
        {
            if (_disregardSystemClock) throw new InvalidOperationException();

            byte[] crc;
            using (var hash = AesHmacCipher.sha256Factory())
            {
                // The hash input is the UTF-8 key text followed by a fixed five-byte block.
                var rgb = Encoding.UTF8.GetBytes(_key);
                hash.TransformBlock(rgb, 0, rgb.Length, rgb, 0);
                byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00 };
                hash.TransformFinalBlock(salt, 0, salt.Length);
                crc = hash.Hash;
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The first 16 hash bytes form a GUID that names the registry key, so the key text
                // itself is not stored there.
                var what = new Guid(crc.Take(16).ToArray());
                var where = string.Concat(StringResolver.GetString(-1955390652), what.ToString(StringResolver.GetString(-1955384073), CultureInfo.InvariantCulture), StringResolver.GetString(-1955391318));

                try
                {
                    byte[] data = null;
                    // The 64-bit view is opened explicitly, so 32-bit and 64-bit processes use the
                    // same key.
                    using (var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                    using (var key = root.OpenSubKey(where))
                        if (key != null)
                            data = key.GetValue(string.Empty) as byte[];

                    // An absent, unreadable or future-dated record falls through to writing a
                    // fresh one.
                    if (data != null)
                    {
                        DateTime? date;
                        using (var when = new MemoryStream(data))
                            date = DecodeTimestamp(when);

                        if (date.HasValue)
                            return date.Value;
                    }
                }
                catch
                {
                }

                // Writes the key's default value; a failure here reaches the outer handler and
                // yields DateTime.MinValue.
                var now = GetCurrentUtcTime();
                var final = EncodeTimestamp(now);
                using (var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                using (var key = root.CreateSubKey(where))
                    key.SetValue(string.Empty, final.ToArray());

                return now;
            }
            else
            {
                var prefix = StringResolver.GetString(-1955391341);
                var suffix = StringResolver.GetString(-1955391354);
                var who = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), StringResolver.GetString(-1955391238));
                // The file name is the prefix, the whole hash as hex text, then the suffix, inside
                // a folder under the user profile.
                var name = string.Concat(prefix, string.Concat(crc.Select(HexFormatterCache.hexFormatter ?? (HexFormatterCache.hexFormatter = new Func<byte, string>(HexFormatterCache.Instance.FormatByte)))), suffix);
                var k = Path.Combine(who, name);

                try
                {
                    // As on Windows, an absent, unreadable or future-dated file falls through to a
                    // fresh record.
                    if (File.Exists(k))
                    {
                        DateTime? date;
                        using (var stream = File.Open(k, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            date = DecodeTimestamp(stream);
                        }

                        if (date.HasValue)
                            return date.Value;
                    }
                }
                catch
                {
                }

                var now = GetCurrentUtcTime();
                var final = EncodeTimestamp(now);
                try
                {
                    // A failed delete is ignored; the create below then overwrites the file or
                    // fails into the outer handler.
                    if (File.Exists(k))
                        File.Delete(k);
                }
                catch (Exception)
                {
                }

                Directory.CreateDirectory(who);
                try
                {
                    // Hiding is best effort, and a failure does not stop the write.
                    new DirectoryInfo(who).Attributes |= FileAttributes.Hidden;
                }
                catch
                {
                }

                using (var stream = File.Open(k, FileMode.Create, FileAccess.Write, FileShare.None))
                    stream.Write(final.Array, final.Offset, final.Count);

                try
                {
                    new FileInfo(k).Attributes |= FileAttributes.Hidden;
                }
                catch
                {
                }

                return now;
            }
        }
        catch (Exception)
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// True only for a key whose signature verifies and whose embedded product id matches;
    /// malformed keys and decode errors give false. The first output of DecodeRaw is the product id
    /// segment, which is what ReadProductId receives here.
    /// </summary>
    private bool VerifyKey(string contentText)
    {
        try
        {
            ArraySegment<byte>? payload, signature;
            LicensePayload.DecodeRaw(_rsaParameters, _rsa, ref contentText, out payload, out signature);
            return payload.HasValue && LicensePayload.ReadProductId(payload.Value) == _licenseeUuid;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a 64-byte record. It holds 24 random bytes, then the 8-byte big-endian tick count of
    /// GetCurrentUtcTime XORed with the first 8 of those bytes, then 32 more random bytes.
    /// </summary>
    internal static ArraySegment<byte> EncodeTimestamp(DateTime value)
    {
        var crt = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(GetCurrentUtcTime().Ticks));
        var noise1 = new byte[Math.Max(crt.Length, 24)];
        var noise2 = new byte[32];
        using (var entropy = RandomNumberGenerator.Create())
        {
            entropy.GetBytes(noise1);
            entropy.GetBytes(noise2);
        }
        for (var i = 0; i < crt.Length; i++)
            crt[i] ^= noise1[i];
        using (var ms = new MemoryStream())
        {
            ms.Write(noise1, 0, noise1.Length);
            ms.Write(crt, 0, crt.Length);
            ms.Write(noise2, 0, noise2.Length);
            // For a MemoryStream made with the default constructor this succeeds, and the segment
            // covers exactly the 64 bytes written.
            if (!ms.TryGetBuffer(out var segment))
                throw new InvalidOperationException();
            return segment;
        }
    }

    /// <summary>
    /// Reads exactly 64 bytes, looping because Read may return fewer; a shorter stream throws
    /// EndOfStreamException, which the callers catch. Bytes 24 to 31 are unmasked with bytes 0 to 7
    /// and read as big-endian ticks. A time later than now returns null, so such a record gets
    /// replaced.
    /// </summary>
    internal static DateTime? DecodeTimestamp(Stream stream)
    {
        var buffer = new byte[64];
        int len = 0, read;
        while (len < 64 && (read = stream.Read(buffer, len, 64 - len)) > 0)
            len += read;

        if (len < 64)
            throw new EndOfStreamException();

        var segment = new ArraySegment<byte>(buffer, 24, 8);
        for (var i = 0; i < segment.Count; i++)
            segment.Array[segment.Offset + i] ^= buffer[i];

        var result = new DateTime(IPAddress.NetworkToHostOrder(BitConverter.ToInt64(segment.Array, segment.Offset)), DateTimeKind.Utc);
        if (result <= GetCurrentUtcTime())
            return result;

        return null;
    }

    [Serializable]
    private sealed partial class HexFormatterCache
    {
        /// <summary>
        /// Filled on first use with FormatByte, which builds the hex file name in ReadFirstRunDate.
        /// </summary>
        public static Func<byte, string> hexFormatter;
        public static readonly HexFormatterCache Instance = new HexFormatterCache();

        public HexFormatterCache()
        {
        }

        // The byte format is a hidden text, the one 001's License reads for the same file name.
        internal string FormatByte(byte value) => value.ToString(StringResolver.GetString(-1445225403), CultureInfo.InvariantCulture);
    }

    [System.Reflection.Preserve]
    private sealed partial class LicensePayload
    {
        private LicenseInfo _info;
        private bool _missing;
        /// <summary>
        /// For a license file these are 0 and the issue date; otherwise they come from the
        /// deserialized payload.
        /// </summary>
        private long _storedValue;
        private DateTime _serverDate;

        private LicensePayload()
        {
        }

        public LicenseInfo Info() => _info;

        /// <summary>
        /// True only for the empty placeholder, which Evaluate reports as Missing.
        /// </summary>
        public bool IsMissing() => _missing;

        public long StoredValue() => _storedValue;

        public DateTime ServerDate() => _serverDate;

        public static LicensePayload Empty()
        {
            // The server date here is DateTime.UtcNow, not the stopwatch-based time.
            return new LicensePayload { _missing = true, _storedValue = 0L, _info = new LicenseInfo(), _serverDate = DateTime.UtcNow };
        }

        public static LicensePayload Create(LicenseInfo info, long storedValue, DateTime serverDate)
        {
            return new LicensePayload { _info = info, _storedValue = storedValue, _serverDate = serverDate };
        }

        /// <summary>
        /// A key is Base32 text of one 0x00 byte, the 16 product id bytes, the payload and an
        /// RSA signature (SHA-512, PKCS#1 v1.5) over everything before it, as long as the modulus.
        /// Anything else leaves both outputs null.
        /// </summary>
        public static void DecodeRaw(RSAParameters parameters, RSA rsa, ref string key, out ArraySegment<byte>? productId, out ArraySegment<byte>? payload)
        {
            productId = null;
            payload = null;
            ArgumentGuard.ValidateNotNull(rsa, nameof(rsa), false);

            var decoded = DecodeBase32(ref key);
            if (decoded == null)
                return;

            var signatureLength = parameters.Modulus.Length;
            // The decoded bytes must hold the marker, 16 id bytes and a whole signature. Example:
            // a 256-byte modulus needs at least 273 bytes, and exactly 273 leaves an empty
            // payload.
            if (decoded.Length < 17 + signatureLength || decoded[0] != 0x00)
                return;

            var signature = new byte[signatureLength];
            Array.Copy(decoded, decoded.Length - signatureLength, signature, 0, signatureLength);
            // The signature covers the marker byte, the id and the payload.
            if (!rsa.VerifyData(decoded, 0, decoded.Length - signatureLength, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1))
                return;

            productId = new ArraySegment<byte>(decoded, 1, 16);
            // Both segments share the decoded array, so the unmasking in Decode changes it in
            // place.
            payload = new ArraySegment<byte>(decoded, 17, decoded.Length - (17 + signatureLength));
        }

        public static Guid ReadProductId(ArraySegment<byte> segment)
        {
            var bytes = new byte[segment.Count];
            Array.Copy(segment.Array, segment.Offset, bytes, 0, segment.Count);
            return new Guid(bytes);
        }

        /// <summary>
        /// The payload is unmasked with the modulus bytes from index 17 on, then read as the
        /// licence's JSON.
        /// </summary>
        public static void Decode(RSAParameters parameters, RSA rsa, ref string key, out LicensePayload data, out Guid productId)
        {
            data = null;
            productId = default(Guid);
            DecodeRaw(parameters, rsa, ref key, out var productIdBytes, out var payloadBytes);
            if (productIdBytes == null || payloadBytes == null)
                return;

            var payload = payloadBytes.Value;
            var modulus = parameters.Modulus;
            // Example: payload byte 0 is XORed with modulus[17] and byte 1 with modulus[18],
            // wrapping round to modulus[0] after the last modulus byte.
            for (var i = 0; i < payload.Count; i++)
                payload.Array[payload.Offset + i] ^= modulus[(i + 17) % modulus.Length];

            var info = LicenseInfo.Deserialize(payload, out var storedValue, out var serverDate);
            data = Create(info, storedValue, serverDate);
            productId = ReadProductId(productIdBytes.Value);
        }

        /// <summary>
        /// Base32 (A-Z, 2-7, upper-cased first, five bits a character, low-order first). Any other
        /// character throws.
        /// </summary>
        private static byte[] DecodeBase32(ref string text)
        {
            if (text == null)
                return null;

            text = text.ToUpperInvariant();
            var accumulator = 0;
            using (var output = new MemoryStream())
            {
                for (var index = 0; index < text.Length; index++)
                {
                    var character = text[index];
                    int digit;
                    if ('A' <= character && character <= 'Z')
                        digit = character - 'A';
                    else if ('2' <= character && character <= '7')
                        digit = character - '2' + 26;
                    else
                        throw new ArgumentException(null, nameof(text));

                    // Example: the first character fills bits 0 to 4 of byte 0. The second starts
                    // at offset 5, so its low 3 bits complete byte 0 and its top 2 bits begin byte
                    // 1.
                    var bitOffset = index * 5 % 8;
                    accumulator |= (digit & ((1 << (8 - bitOffset)) - 1)) << bitOffset;
                    // Only completed bytes are written, so trailing bits that do not fill a byte
                    // are dropped.
                    if (bitOffset + 5 >= 8)
                    {
                        output.WriteByte((byte)accumulator);
                        accumulator = digit >> (8 - bitOffset);
                    }
                }

                return output.ToArray();
            }
        }
    }
}
