/*
 * Merges a set of tags into one engine view by choosing an active tag and forwarding most queries
 * to it. The constructor copies the tags, subscribes to their events and calls Refresh. From then
 * on every tag event reselects the active tag and refreshes the state cache under syncRoot, then
 * raises an engine event once the lock is released. License checks combine the active tag's flags
 * with an optional assembly build date. Validate runs validators in order and turns the first
 * non-default result into an exception. Handlers can be marshalled through an ISynchronizeInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
namespace PlcAccess
{
	[Preserve]
	internal sealed class PlcEngine
	{
		[Browsable(true)]
		[DefaultValue(null)]
		public ISynchronizeInvoke SynchronizingObject
		{
			get
			{
				return this.synchronizingObject;
			}
			set
			{
				this.synchronizingObject = value;
			}
		}
		public PlcEngine(params TagBase[] tags) : this(LicenseInfo2.Unknown, tags)
		{
		}
		public PlcEngine(Assembly assembly, params TagBase[] tags) : this(LicenseInfo2.Unknown, assembly, tags)
		{
		}
		internal PlcEngine(LicenseInfo2 licenseInfo, params TagBase[] tags) : this(licenseInfo, null, tags)
		{
		}
		internal PlcEngine(LicenseInfo2 licenseInfo, Assembly assembly, params TagBase[] tags)
		{
			// A null tags array is rejected through Guard2.EnsureNotNull before anything is built.
			Guard2.EnsureNotNull(tags, StringResources.GetString(-1445225429), true);
			this.licenseInfo = licenseInfo;
			bool flag = assembly != null;
			if (flag)
			{
				this.assemblyInfo = new AssemblyInfo(assembly);
			}
			// The array is copied, so later changes to the caller's array don't affect the engine.
			this.tags = new List<TagBase>(tags);
			this.items = new VariableItemList(this.tags);
			for (int i = 0; i < this.tags.Count; i++)
			{
				TagBase item = this.tags[i];
				// Each tag's StateChanged feeds HandleTagStateChanged, which raises valuesChanged.
				// Its Updated event feeds HandleTagUpdated, which raises stateChanged.
				item.AddStateChanged(new EventHandler(this.HandleTagStateChanged));
				item.AddUpdated(new EventHandler(this.HandleTagUpdated));
			}
			this.syncRoot = new object();
			// The state cache gets a factory that returns this engine, not the engine object
			// itself.
			this.stateCache = new LicenseInfo3(new Func<PlcEngine>(this.GetSelf));
			// Refresh selects the active tag, so the accessors that read activeTag have a value
			// once construction ends.
			this.Refresh();
		}
		public void AddValuesChanged(EventHandler handler)
		{
			EventHandler eventHandler = this.valuesChanged;
			EventHandler value;
			do
			{
				value = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(value, handler);
				// This subscribe takes no lock: it retries whenever another thread replaced the
				// delegate between the read and the swap.
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.valuesChanged, value2, value);
			}
			while (eventHandler != value);
		}
		public void RemoveValuesChanged(EventHandler handler)
		{
			EventHandler eventHandler = this.valuesChanged;
			EventHandler value;
			do
			{
				value = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(value, handler);
				// This uses the same compare-and-swap retry as the add methods, and removing a
				// handler that isn't subscribed leaves the list as it was.
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.valuesChanged, value2, value);
			}
			while (eventHandler != value);
		}
		public void AddStateChanged(EventHandler handler)
		{
			EventHandler eventHandler = this.stateChanged;
			EventHandler value;
			do
			{
				value = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(value, handler);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, value);
			}
			while (eventHandler != value);
		}
		public void RemoveStateChanged(EventHandler handler)
		{
			EventHandler eventHandler = this.stateChanged;
			EventHandler value;
			do
			{
				value = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(value, handler);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, value);
			}
			while (eventHandler != value);
		}
		public TagBase GetActiveDevice()
		{
			return this.activeTag;
		}
		/// <summary>
		/// The accessors below forward to the current activeTag, so their answers can change after
		/// any tag event or Refresh.
		/// </summary>
		public short GetRack()
		{
			return this.activeTag.GetLowerLimit();
		}
		public short GetSlot()
		{
			return this.activeTag.GetMinimumLength();
		}
		public short GetPort()
		{
			return this.activeTag.GetMinimumCount();
		}
		public VariableItemList GetDevices()
		{
			return this.items;
		}
		public DateTime GetCreatedAt()
		{
			return this.activeTag.GetEarliestTimestamp();
		}
		public DateTime GetLastRead()
		{
			return this.activeTag.GetLatestTimestamp();
		}
		public DateTime GetLastWrite()
		{
			return this.activeTag.GetLastUpdateTime();
		}
		public string GetDescription()
		{
			return this.activeTag.GetAccessMode().ToString();
		}
		public bool IsConnected()
		{
			return this.activeTag.HasValidEarliestTimestamp();
		}
		public bool IsReadOnly()
		{
			return this.activeTag.IsReadEnabled();
		}
		public bool IsOnline()
		{
			return this.activeTag.IsWriteEnabled();
		}
		public bool IsBusy()
		{
			return this.activeTag.HasValidUpperLimit();
		}
		public bool IsFaulted()
		{
			return this.activeTag.IsRangeInverted();
		}
		public bool IsEnabled()
		{
			return this.activeTag.HasValidMaximumLength();
		}
		public bool IsSecure()
		{
			return this.activeTag.HasValidMaximumCount();
		}
		public bool IsTrial()
		{
			return this.activeTag.IsTimestampValid();
		}
		public long GetSerialNumber()
		{
			return this.activeTag.GetTicks();
		}
		public bool IsDemo()
		{
			return this.activeTag.CanRead();
		}
		public bool IsLocked()
		{
			return this.activeTag.IsFixedCount();
		}
		public bool IsLicensed()
		{
			// Licensed needs all three conditions: initialized, not locked, and not expired
			// against the build date.
			return this.IsInitialized() && !this.IsLocked() && !this.IsLicenseExpired();
		}
		public bool IsFrozen()
		{
			return this.activeTag.CanWrite();
		}
		public bool IsLicenseExpired()
		{
			bool result;
			// Without an assembly there is no build date to compare, so this check never reports
			// expiry.
			if (this.assemblyInfo != null)
			{
				DateTime? dateTime = this.assemblyInfo.BuildDate();
				if (dateTime == null)
				{
					// With an unknown build date, any trial counts as expired.
					result = this.IsTrial();
				}
				else
				{
					// Only the date parts are compared. For example, an expiry late on the same
					// calendar day as the build is not earlier, so it is not expired.
					result = (this.IsTrial() && this.GetExpiryDate().Date < dateTime.Value.Date);
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		public bool IsInitialized()
		{
			return this.activeTag.HasNoBlockingFlags();
		}
		public LicenseKind GetStatus()
		{
			return this.activeTag.GetDataType();
		}
		public short GetMaxPduLength()
		{
			return this.activeTag.GetUpperLimit();
		}
		public short GetMinPduLength()
		{
			return this.activeTag.GetMaximumLength();
		}
		public short GetProtocolVersion()
		{
			return this.activeTag.GetMaximumCount();
		}
		public IReadOnlyDictionary<string, object> GetProperties()
		{
			return this.activeTag.GetProperties();
		}
		public string GetName()
		{
			return this.activeTag.GetDisplayText();
		}
		public IReadOnlyDictionary<string, object> GetMetadata()
		{
			return this.activeTag.GetMetadata();
		}
		public Assembly GetLicenseAssembly()
		{
			Assembly result;
			if (this.assemblyInfo != null)
			{
				result = this.assemblyInfo.GetAssembly();
			}
			else
			{
				result = null;
			}
			return result;
		}
		public short GetMajorVersion()
		{
			return this.activeTag.GetRangeSize();
		}
		public short GetMinorVersion()
		{
			return this.activeTag.GetLengthRange();
		}
		public short GetBuildVersion()
		{
			return this.activeTag.GetCountRange();
		}
		public string GetAddress()
		{
			return this.activeTag.GetName();
		}
		public LicenseStatus GetFlags()
		{
			LicenseStatus status = this.activeTag.GetFlags();
			bool flag = this.IsLicenseExpired();
			if (flag)
			{
				// The Expired flag comes from the build-date check and is added on top of the
				// tag's own flags.
				status |= LicenseStatus.Expired;
			}
			return status;
		}
		public DateTime GetExpiryDate()
		{
			return this.activeTag.GetTimestamp();
		}
		public bool IsSimulated()
		{
			return this.activeTag.IsSensitive();
		}
		public ModuleMetadata GetDiagnostics()
		{
			return this.activeTag.GetRule();
		}
		public int GetTimeout()
		{
			return this.activeTag.GetVersion();
		}
		internal LicenseInfo3 GetStateCache()
		{
			return this.stateCache;
		}
		internal LicenseLevel GetLogger()
		{
			return this.activeTag.GetCategory();
		}
		internal LicenseInfo2 GetOptions()
		{
			LicenseInfo2 result;
			// A LicenseInfo2 given to the constructor wins. Only a null one falls back to the
			// active tag's access mode.
			if (this.licenseInfo != null)
			{
				result = this.licenseInfo;
			}
			else
			{
				result = this.activeTag.GetAccessMode();
			}
			return result;
		}
		public bool HasFeature(int index)
		{
			return this.activeTag.HasIndex(index);
		}
		public void Refresh()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				// Every tag is reset before the active tag is chosen again, all under the same
				// lock the tag event handlers use.
				for (int i = 0; i < this.tags.Count; i++)
				{
					TagBase tag = this.tags[i];
					tag.Reset();
				}
				this.activeTag = this.SelectActiveTag();
				this.GetStateCache().Refresh();
			}
		}
		public Exception ValidateDefault()
		{
			return this.Validate(new LicenseValidator[]
			{
				LicenseValidator.GetDefault()
			});
		}
		public Exception Validate(LicenseValidator[] validators)
		{
			// The callback always returns null, so the exception always comes from the validator's
			// CreateException.
			return this.Validate(new LicenseCallback((engine, result) => null), validators);
		}
		public Exception Validate(LicenseCallback callback)
		{
			return this.Validate(callback, Array.Empty<LicenseValidator>());
		}
		public Exception Validate(LicenseCallback callback, LicenseValidator[] validators)
		{
			// Null or empty validators fall back to the single default validator.
			bool flag = validators == null || validators.Length == 0;
			if (flag)
			{
				validators = new LicenseValidator[]
				{
					LicenseValidator.GetDefault()
				};
			}
			LicenseCheckInfo checkResult = default(LicenseCheckInfo);
			LicenseValidator validator = null;
			for (int i = 0; i < validators.Length; i++)
			{
				validator = validators[i];
				bool flag2 = validator != null;
				if (flag2)
				{
					checkResult = validator.DetermineStatus(this);
					// The first non-null validator that gives a non-default result decides, and
					// later validators are not asked.
					bool flag3 = checkResult != default(LicenseCheckInfo);
					if (flag3)
					{
						break;
					}
				}
			}
			// When no validator produced a result, validation passes and null is returned.
			bool flag4 = checkResult == default(LicenseCheckInfo);
			Exception result;
			if (flag4)
			{
				result = null;
			}
			else
			{
				Exception ex = (callback != null) ? callback(this, checkResult) : null;
				bool flag5 = ex == null;
				if (flag5)
				{
					// Here validator is the one that produced checkResult, so it is non-null.
					ex = validator.CreateException(this, checkResult);
				}
				result = ex;
			}
			return result;
		}
		protected void OnValuesChanged(EventArgs e)
		{
			// The delegate is copied first so this raise uses one consistent handler list even if
			// handlers are removed at the same time.
			EventHandler handler = this.valuesChanged;
			bool flag = handler != null;
			if (flag)
			{
				this.RunOnSyncObject(() => handler(this, e));
			}
		}
		protected void OnStateChanged(EventArgs e)
		{
			EventHandler handler = this.stateChanged;
			bool flag = handler != null;
			if (flag)
			{
				this.RunOnSyncObject(() => handler(this, e));
			}
		}
		private TagBase SelectActiveTag()
		{
			// NullTag is used when Q yields null, so activeTag is never null after selection.
			return ArrayHelpers.FirstOrDefaultItem(this.tags) ?? new NullTag();
		}
		private void HandleTagStateChanged(object sender, EventArgs e)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				// These steps run under syncRoot, so the handling of one tag event doesn't
				// interleave with another.
				this.activeTag = this.SelectActiveTag();
				this.GetStateCache().Refresh();
			}
			// The event is raised after the lock is released, so a handler marshalled through
			// Invoke doesn't hold syncRoot while the synchronizing thread waits for it in Refresh.
			this.OnValuesChanged(e);
		}
		private void HandleTagUpdated(object sender, EventArgs e)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.activeTag = this.SelectActiveTag();
				this.GetStateCache().Refresh();
			}
			this.OnStateChanged(e);
		}
		private void RunOnSyncObject(Action action)
		{
			// Handlers go through Invoke only when a synchronizing object exists and reports
			// InvokeRequired. Otherwise they run on the thread that raised the tag event.
			bool flag = this.synchronizingObject != null && this.synchronizingObject.InvokeRequired;
			if (flag)
			{
				this.synchronizingObject.Invoke(action, null);
			}
			else
			{
				action();
			}
		}
		private PlcEngine GetSelf()
		{
			return this;
		}
		/// <summary>
		/// This is a shared engine built from no tags.
		/// </summary>
		public static readonly PlcEngine Empty = new PlcEngine(Array.Empty<TagBase>());
		private readonly List<TagBase> tags;
		private readonly AssemblyInfo assemblyInfo;
		private readonly object syncRoot;
		private readonly LicenseInfo2 licenseInfo;
		private TagBase activeTag;
		private ISynchronizeInvoke synchronizingObject;
		private EventHandler valuesChanged;
		private EventHandler stateChanged;
		private readonly VariableItemList items;
		private readonly LicenseInfo3 stateCache;
	}
}
