/*
 * Checks signed license keys against the product's RSA public key and computes a license status
 * from the limits inside them. A key, or a built-in edition, is turned into a LicenseToken whose
 * LicenseInfo holds optional limits: expiry, runtime, cumulative runtime, executions, instances,
 * usage days and unique usage days. UpdateStatus compares each present limit with a measured value
 * and ORs the results into LicenseStatus flags, raising statusChanged and OnUpdated. Usage days
 * count from a first-use time kept in the user registry on Windows, or in a hidden file elsewhere.
 * Server calls pass ValidateKey as a filter, so they run between AcquireRsa and ReleaseRsa.
 */
#pragma warning disable 1591

using System.Linq;
using System.Reflection;

namespace PlcAccess
{
    [global::System.Reflection.Preserve]
    internal
	sealed
	class License
	:TagBase
	{
		/// <summary>
		/// Must match the product ID inside a key, or the key is ignored.
		/// </summary>
		readonly global::System.Guid productId;
		/// <summary>
		/// Raw RSA modulus bytes; a null key here means ApplyLicenseKey never parses keys.
		/// </summary>
		readonly byte[] publicKey;
		/// <summary>
		/// The key given at construction; keyValue holds the key currently applied.
		/// </summary>
		readonly string licenseKey;
		readonly global::System.Nullable<BuildStamp> edition;
		/// <summary>
		/// Used by Register, ReleaseLicense and TryActivateFromServer, which throw when it is null.
		/// </summary>
		readonly LicenseResolver licenseServer;
		readonly LicenseKind kind;
		readonly string displayText;
		/// <summary>
		/// When true, GetFirstUseDate stores nothing and returns DateTime.MinValue.
		/// </summary>
		readonly bool isolated;
		readonly global::System.Security.Cryptography.RSAParameters rsaParameters;
		/// <summary>
		/// Cached delegate over ValidateKey, handed to the license server so it can filter keys.
		/// </summary>
		readonly global::System.Func<string,bool> keyValidator;
		
		static readonly byte[] RsaExponent= new byte[]{0x01,0x00,0x01};
		/// <summary>
		/// Together with StartTime this gives GetCurrentUtc a time base that moves only with the
		/// stopwatch, so clock changes after type initialization do not shift it.
		/// </summary>
		static readonly global::System.Diagnostics.Stopwatch Clock= global::System.Diagnostics.Stopwatch.StartNew();
		static readonly global::System.DateTime StartTime= global::System.DateTime.UtcNow;
		/// <summary>
		/// Replaced on every ApplyLicenseKey or ApplyEdition; never null after construction.
		/// </summary>
		License.LicenseToken token;
		/// <summary>
		/// Non-null only between AcquireRsa and ReleaseRsa; ValidateKey depends on it.
		/// </summary>
		global::System.Security.Cryptography.RSA rsa;
		/// <summary>
		/// Set by Refresh only while the token has a usage-day limit; GetMinimumCount reads its
		/// Value.
		/// </summary>
		global::System.Nullable<global::System.DateTime> firstUseDate;
		/// <summary>
		/// Accumulated status; flags OR in and stay set until Refresh clears it.
		/// </summary>
		global::System.Nullable<LicenseStatus> lastStatus;
		/// <summary>
		/// Stays true once a debugger has been seen attached during any UpdateStatus call.
		/// </summary>
		bool debuggerSeen;
		PlcConfiguration configuration;
		string keyValue;
		/// <summary>
		/// True when keyValue came from an edition rather than from a signed key.
		/// </summary>
		bool isEditionKey;
		bool activated;
		global::System.EventHandler<NotificationEventArgs> statusChanged;
		
		/// <summary>
		/// Takes the public key as Base64 text and forwards its decoded bytes to the byte-array
		/// constructor.
		/// </summary>
		public License(
			global::System.Guid productId,
			string publicKey,
			string licenseKey= default(string),
			global::System.Nullable<BuildStamp> edition= default(global::System.Nullable<BuildStamp>),
			LicenseResolver licenseServer= default(LicenseResolver),
			string displayText= default(string),
			LicenseKind kind= default(LicenseKind),
			bool isolated= default(bool))
		:this(productId, global::System.Convert.FromBase64String(publicKey), licenseKey, edition, licenseServer, displayText, kind, isolated)
		{
		}
		
		public License(
			global::System.Guid productId= default(global::System.Guid),
			byte[] publicKey= default(byte[]),
			string licenseKey= default(string),
			global::System.Nullable<BuildStamp> edition= default(global::System.Nullable<BuildStamp>),
			LicenseResolver licenseServer= default(LicenseResolver),
			string displayText= default(string),
			LicenseKind kind= default(LicenseKind),
			bool isolated= default(bool))
		{
			// A built-in edition and an explicit key cannot both be given.
			if(edition.HasValue
			&& licenseKey!=null
			)
				throw new global::System.ArgumentException(StringResources.GetString(-1445225307));
			
			this.productId= productId;
			this.publicKey= publicKey;
			this.licenseKey= licenseKey;
			this.edition= edition;
			this.licenseServer= licenseServer;
			this.displayText= displayText;
			this.kind= kind;
			this.isolated= isolated;
			keyValidator= this.ValidateKey;
			
			// The public key bytes become the modulus, paired with the fixed exponent bytes.
			rsaParameters= new global::System.Security.Cryptography.RSAParameters
			{
				Exponent= License.RsaExponent,
				Modulus= publicKey,
			};
			
			// Applies the edition or key and runs Refresh, so status, configuration and first-use
			// date are ready once construction ends.
			this.Initialize();
		}
		
		public
		void AddStateChanged(global::System.EventHandler<NotificationEventArgs> handler)
		{
			this.statusChanged+= handler;
			// Recomputing status raises statusChanged, so the new handler sees the current status
			// right away.
			this.UpdateStatus();
		}
		
		public
		void RemoveStateChanged(global::System.EventHandler<NotificationEventArgs> handler)
		{
			this.statusChanged-= handler;
			this.UpdateStatus();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.DateTime GetLatestTimestamp()
		{
			return this.token.GetIssuedAt();
		}
		
		public
		static
		global::System.DateTime GetCurrentUtc()
		{
			// Each millisecond is 10,000 ticks; for example, 1,500 ms after start adds 15,000,000
			// ticks, that is 1.5 seconds.
			return new global::System.DateTime(License.StartTime.Ticks+ License.Clock.ElapsedMilliseconds*10000,global::System.DateTimeKind.Utc);
		}
		
		public
		short GetAlarmValue()
		{
			// Returns short.MaxValue whenever the token has a cumulative runtime limit, otherwise
			// 0.
			if(this.GetAccessModeText())
				return short.MaxValue;
			else
				return 0;
		}
		
		public
		short GetWarningValue()
		{
			if(this.HasGraceEnd())
				return short.MaxValue;
			else
				return 0;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetLowerLimit()
		{
			// Counts this instance as 1 when an instance limit exists, 0 otherwise.
			return this.HasValidUpperLimit()? (short)1: (short)0;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetMinimumLength()
		{
			// Whole minutes since the stopwatch started, capped at short.MaxValue; 150,000 ms
			// gives 2.
			if(this.HasValidMaximumLength())
				return (short)global::System.Math.Min(short.MaxValue,License.Clock.ElapsedMilliseconds/60000);
			else
				return 0;
		}
		
		public
		short GetExpiryScore()
		{
			if(this.HasLastSeen())
				return short.MaxValue;
			else
				return 0;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetMinimumCount()
		{
			if(!this.HasValidMaximumCount())
				return 0;
			
			// Refresh sets firstUseDate whenever the usage-day limit checked above exists, so
			// Value is present here.
			var elapsed= License.GetCurrentUtc().Date-this.firstUseDate.Value.Date;
			// Counts calendar days inclusively: first use on the 10th and today the 12th gives 2 +
			// 1 = 3. A first-use time of DateTime.MinValue gives a huge count, capped below at
			// 32767.
			var days= (elapsed.Ticks/global::System.TimeSpan.TicksPerDay)+1;
			
			return (short)global::System.Math.Max(1,global::System.Math.Min(short.MaxValue,days));
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.DateTime GetEarliestTimestamp()
		{
			var expiryDate= this.token.GetData().GetExpiryDate();
			// A token without an expiry date never expires by this date.
			if(expiryDate==null)
				return global::System.DateTime.MaxValue;
			else
				return expiryDate.Value;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.DateTime GetLastUpdateTime()
		{
			// Local wall-clock time, not the stopwatch-based GetCurrentUtc.
			return global::System.DateTime.Now;
		}
		
		public
		string GetLicenseKey()
		{
			return this.licenseKey;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasValidEarliestTimestamp()
		{
			return this.token.GetData().GetExpiryDate()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool IsReadEnabled()
		{
			return this.token.GetData().GetIsEvaluation()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool IsWriteEnabled()
		{
			return this.token.GetData().GetIsSubscription()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasNonZeroBytes()
		{
			return this.token.GetData().GetMachineCode()!=null;
		}
		
		public
		bool GetAccessModeText()
		{
			return this.token.GetData().GetMaxCumulativeRuntime()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasValidUpperLimit()
		{
			return this.token.GetData().GetMaxInstances()!=null;
		}
		
		public
		bool HasGraceEnd()
		{
			return this.token.GetData().GetMaxExecutions()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasValidMaximumLength()
		{
			return this.token.GetData().GetMaxRuntime()!=null;
		}
		
		public
		bool HasLastSeen()
		{
			return this.token.GetData().GetMaxUniqueUsageDays()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasValidMaximumCount()
		{
			return this.token.GetData().GetMaxUsageDays()!=null;
		}
		
		public
		bool HasCounter()
		{
			return this.token.GetData().GetNumberOfUsers()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool IsTimestampValid()
		{
			return this.token.GetData().GetSupportExpiryDate()!=null;
		}
		
		public
		bool HasProductFeatures()
		{
			return this.token.GetData().GetAttributes()!=null;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		long GetTicks()
		{
			return this.token.GetSerial();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool IsFixedCount()
		{
			// True when any time or usage limit is exhausted; Invalid, MachineMismatch,
			// InstancesExceeded and DebuggerDetected alone do not count.
			var flags= this.GetFlags();
			return
				(flags&LicenseStatus.Expired) ==LicenseStatus.Expired
				|| (flags&LicenseStatus.RuntimeExceeded) ==LicenseStatus.RuntimeExceeded
				|| (flags&LicenseStatus.CumulativeRuntimeExceeded) ==LicenseStatus.CumulativeRuntimeExceeded
				|| (flags&LicenseStatus.UsageDaysExceeded) ==LicenseStatus.UsageDaysExceeded
				|| (flags&LicenseStatus.UniqueUsageDaysExceeded) ==LicenseStatus.UniqueUsageDaysExceeded
				|| (flags&LicenseStatus.ExecutionsExceeded) ==LicenseStatus.ExecutionsExceeded
			;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool CanRead()
		{
			// An explicit evaluation flag decides; without one, any time or usage limit marks the
			// license as evaluation.
			var isEvaluation= this.token.GetData().GetIsEvaluation();
			if(isEvaluation==null)
				return
					this.HasValidMaximumLength()
					|| this.GetAccessModeText()
					|| this.HasValidEarliestTimestamp()
					|| this.HasValidMaximumCount()
					|| this.HasLastSeen()
					|| this.HasGraceEnd()
				;
			return isEvaluation.Value;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool CanWrite()
		{
			// Comparing with true makes a missing subscription flag read as false.
			return this.token.GetData().GetIsSubscription()==true;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool HasNoBlockingFlags()
		{
			// Every flag except Notice blocks; a status of only Notice passes.
			return (this.GetFlags()&~LicenseStatus.Notice)==0;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		LicenseKind GetDataType()
		{
			return this.kind;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		byte[] GetRawBytes()
		{
			return this.token.GetData().GetMachineCode();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		string GetBase64Value()
		{
			// Base64 of the machine code, or null when the key is not bound to a machine.
			if(this.token.GetData().GetMachineCode()!=null)
				return global::System.Convert.ToBase64String(this.token.GetData().GetMachineCode());
			else
				return null;
		}
		
		public
		short GetMaxUsers()
		{
			// This and the other limit getters below return short.MaxValue when the limit is
			// absent, so it acts as unlimited in comparisons.
			return this.token.GetData().GetMaxCumulativeRuntime()?? (short)0x7FFF;
		}
		
		public
		
		short GetGraceDays()
		{
			return this.token.GetData().GetMaxExecutions()?? (short)0x7FFF;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetUpperLimit()
		{
			return this.token.GetData().GetMaxInstances()?? (short)0x7FFF;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetMaximumLength()
		{
			return this.token.GetData().GetMaxRuntime()?? (short)0x7FFF;
		}
		
		public
		short GetVersionLimit()
		{
			return this.token.GetData().GetMaxUniqueUsageDays()?? (short)0x7FFF;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetMaximumCount()
		{
			return this.token.GetData().GetMaxUsageDays()?? (short)0x7FFF;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.Collections.Generic.IReadOnlyDictionary<string,object> GetProperties()
		{
			throw new global::System.NotSupportedException();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		string GetDisplayText()
		{
			return this.displayText;
		}
		
		public
		short GetPeriodLength()
		{
			return this.token.GetData().GetNumberOfUsers()?? (short)0x7FFF;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.Collections.Generic.IReadOnlyDictionary<string,object> GetMetadata()
		{
			throw new global::System.NotSupportedException();
		}
		
		public
		global::System.Guid GetProductId()
		{
			return this.productId;
		}
		
		public
		short GetRemainingUsers()
		{
			// This and the other remaining-amount getters clamp at 0: a limit of 5 against a used
			// value of 7 yields 0, not -2.
			return (short)global::System.Math.Max(0,this.GetMaxUsers()-this.GetAlarmValue());
		}
		
		public
		short GetRemainingGrace()
		{
			return (short)global::System.Math.Max(0,this.GetGraceDays()-this.GetWarningValue());
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetRangeSize()
		{
			// With an instance limit of 3, the one counted instance leaves 2.
			return (short)global::System.Math.Max(0,this.GetUpperLimit()-this.GetLowerLimit());
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetLengthRange()
		{
			return (short)global::System.Math.Max(0,this.GetMaximumLength()-this.GetMinimumLength());
		}
		
		public
		short GetRemainingVersions()
		{
			return (short)global::System.Math.Max(0,this.GetVersionLimit()-this.GetExpiryScore());
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		short GetCountRange()
		{
			return (short)global::System.Math.Max(0,this.GetMaximumCount()-this.GetMinimumCount());
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		string GetName()
		{
			// The configuration is replaced by Refresh, so it is read under the base class lock.
			lock(this.GetSyncRoot())
				return this.configuration.GetFirstAvailableSetting();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		LicenseStatus GetFlags()
		{
			// Status is recomputed on each call, which also raises statusChanged and may raise
			// OnUpdated.
			return this.UpdateStatus();
		}
		
		public
		LicenseResolver GetLicenseServer()
		{
			return this.licenseServer;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		global::System.DateTime GetTimestamp()
		{
			var supportExpiryDate= this.token.GetData().GetSupportExpiryDate();
			if(supportExpiryDate==null)
				return global::System.DateTime.MaxValue;
			else
				return supportExpiryDate.Value;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		bool IsSensitive()
		{
			lock(this.GetSyncRoot())
				return this.configuration.GetBoolSetting();
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		ModuleMetadata GetRule()
		{
			return this.configuration;
		}
		
		public
		byte[] GetPublicKey()
		{
			return this.publicKey;
		}
		
		public
		string GetKeyValue()
		{
			// Edition keys are never handed out; only keys applied through ApplyLicenseKey are
			// returned.
			if(this.isEditionKey)
				return null;
			else
				return this.keyValue;
		}
		
		public
		bool IsActivated()
		{
			return this.activated;
		}
		
		[global::System.Runtime.CompilerServices.SpecialName]
		public
		override
		int GetVersion()
		{
			return this.configuration.GetPositiveIntSetting();
		}
		
		public
		static
		License FindBestEdition(License template, BuildStamp[] editions, int minimumCount)
		{
			// Builds one license per edition with the template's product, public key, kind and
			// isolation, and returns the first with no blocking flags and at least minimumCount
			// usage days left. If none reaches minimumCount, the last unblocked candidate wins, or
			// null if all are blocked. For example, with minimumCount 5 and remaining days
			// [blocked, 3, 10], the third is returned. Each candidate runs Refresh, so editions
			// with a usage-day limit read or write the first-use store.
			License candidate= default(License);
			License best= default(License);
			foreach(var edition in editions)
			{
				candidate= new License(template.productId,template.publicKey,null,edition,null,null,template.kind,template.isolated);
				if(candidate.HasNoBlockingFlags())
				{
					if(candidate.GetCountRange()>=minimumCount)
						return candidate;
					
					best= candidate;
				}
			}
			
			return best;
		}
		
		static
		PlcConfiguration CreateConfiguration(LicenseInfo info)
		{
			var settings= new global::System.Collections.Generic.Dictionary<string,string>();
			foreach(var attribute in info.GetAttributes())
				settings.Add(attribute.Key,(attribute.Value==null)? null: attribute.Value.ToString());
			
			return new PlcConfiguration(settings);
		}
		
		public
		void ApplyLicenseKey(string key, bool register, bool isActivated)
		{
			// The previous key, edition flag and token are kept so a failed registration can
			// restore them.
			var previousKeyValue= this.keyValue;
			var previousIsEditionKey= this.isEditionKey;
			var previousToken= this.token;
			this.keyValue= key;
			this.isEditionKey= false;
			// The empty token starts as invalid, so a key that fails to parse leaves the license
			// flagged Invalid.
			this.token= License.LicenseToken.CreateEmpty();
			if(key!=null
			&& this.publicKey!=null
			)
				try
				{
					this.AcquireRsa();
					try
					{
						var parsedToken= default(License.LicenseToken);
						var parsedProductId= default(global::System.Guid);
						// The key is passed by ref because decoding upper-cases it, so keyValue
						// keeps the normalized form.
						License.LicenseToken.ParseToken(this.rsaParameters, this.rsa, ref this.keyValue, out parsedToken, out parsedProductId);
						// A token signed for another product is discarded, leaving the empty
						// token.
						if(parsedToken!=null
						&& parsedProductId==this.productId
						)
							this.token= parsedToken;
					}
					finally
					{
						this.ReleaseRsa();
					}
				}
				catch
				{
				}
			
			if(register)
				try
				{
					// Register needs a parsed token and a server; if it throws, the prior key
					// state is restored before rethrowing, and activated stays as it was.
					this.Register();
				}
				catch
				{
					this.keyValue= previousKeyValue;
					this.isEditionKey= previousIsEditionKey;
					this.token= previousToken;
					throw;
				}
			else
				this.activated= isActivated;
			
			// Refresh runs only after a successful registration or when none was asked for.
			this.Refresh();
		}
		
		internal
		void ApplyEdition(BuildStamp edition)
		{
			// An edition must carry both license data and a version text.
			if(edition.GetSource()==null
			|| edition.GetVersion()==null
			)
				throw new global::System.ArgumentException(StringResources.GetString(-1445225238));
			
			// Edition tokens use serial 0 and the edition's own timestamp.
			this.token= License.LicenseToken.CreateFrom(edition.GetSource(),0L,edition.GetTimestamp());
			this.keyValue= edition.GetVersion();
			this.isEditionKey= true;
			this.activated= false;
			this.Refresh();
		}
		
		public
		void ReleaseLicense()
		{
			if(this.licenseServer==null)
				throw new global::System.InvalidOperationException();
			
			// The server calls keyValidator, which needs this.rsa, so RSA is held for the whole
			// call.
			this.AcquireRsa();
			try
			{
				this.licenseServer.Release(this.keyValidator);
				this.activated= false;
			}
			finally
			{
				this.ReleaseRsa();
			}
		}
		
		public
		LicenseStatus CloneWithKey(string key, out License licensed)
		{
			// The copy has no server and no display text, so it can be checked but not registered
			// or released.
			licensed= new License(
				productId: this.productId
				,publicKey: this.publicKey
				,licenseKey: key
				,edition: default(global::System.Nullable<BuildStamp>)
				,licenseServer: null
				,displayText: null
				,kind: this.kind
				,isolated: this.isolated
			);
			
			return licensed.GetFlags();
		}
		
		public
		override
		global::System.Collections.Generic.IEnumerable<byte[]> GetChunks()
		{
			return HashCollector.GetHashes();
		}
		
		public
		override
		bool HasIndex(int index)
		{
			// Feature numbers are 1-based; 0 or below throws.
			if(index<1)
				throw new global::System.ArgumentOutOfRangeException(StringResources.GetString(-1445225158));
			--index;
			
			var position= index;
			// The count is null when the token carries no feature bits, and then the result is
			// false.
			var count= this.token.GetData().GetFeatureBits()?.Count;
			
			// Index 3 reads bit 2; with only two bits it returns false.
			return
				position<count.GetValueOrDefault()
				&& count!=null
				? this.token.GetData().GetFeatureBits()[index]
				: false
			;
		}
		
		public
		override
		bool IsTransient()
		{
			try
			{
				// Any failure while matching the machine code counts as not matching, which
				// UpdateStatus reports as MachineMismatch.
				return HashCollector.ContainsHash(this.GetRawBytes());
			}
			catch
			{
				return false;
			}
		}
		
		public
		bool TryActivateFromServer()
		{
			if(this.licenseServer==null)
				throw new global::System.InvalidOperationException();
			
			this.AcquireRsa();
			string serverKey;
			try
			{
				// Only the first key the server returns that passes ValidateKey is used.
				serverKey= this.licenseServer.GetLicenseKeys(this.keyValidator).FirstOrDefault();
			}
			finally
			{
				this.ReleaseRsa();
			}
			
			if(serverKey!=null)
			{
				// Server keys are marked activated without registering again.
				this.ApplyLicenseKey(serverKey,false,true);
				return true;
			}
			else
				return false;
		}
		
		public
		override
		void Reset()
		{
			base.Reset();
			this.UpdateStatus();
		}
		
		public
		void Initialize()
		{
			// An edition takes precedence; otherwise the constructor key, which may be null, is
			// applied without registering.
			if(this.edition!=null)
				this.ApplyEdition(this.edition.Value);
			else
				this.ApplyLicenseKey(this.licenseKey,false,false);
		}
		
		public
		void Register()
		{
			if(this.licenseServer==null)
				throw new global::System.InvalidOperationException();
			
			// Registration needs a token parsed from a verified key; an empty token is refused.
			if(this.token.IsValid())
				throw new global::System.InvalidOperationException(StringResources.GetString(-1445225137));
			
			// Edition keys are built in and cannot be registered with the server.
			if(this.isEditionKey)
				throw new global::System.InvalidOperationException(StringResources.GetString(-1445225104));
			
			this.AcquireRsa();
			try
			{
				// activated is set only if the server call returns without throwing.
				this.licenseServer.Register(this.keyValidator, this.keyValue, this.displayText);
				this.activated= true;
			}
			finally
			{
				this.ReleaseRsa();
			}
		}
		
		protected
		void RaiseStatusChanged(NotificationEventArgs args)
		{
			this.statusChanged?.Invoke(this, args);
		}
		
		void AcquireRsa()
		{
			// Calls must be strictly paired; a nested acquire throws, as does a release with
			// nothing held.
			if(this.rsa!=null)
				throw new global::System.InvalidOperationException();
			
			this.rsa= global::System.Security.Cryptography.RSA.Create();
			this.rsa.ImportParameters(this.rsaParameters);
		}
		
		void ReleaseRsa()
		{
			if(this.rsa==null)
				throw new global::System.InvalidOperationException();
			
			this.rsa.Dispose();
			this.rsa= null;
		}
		
		LicenseStatus UpdateStatus()
		{
			var status= default(LicenseStatus);
			
			// Once a debugger has been seen, the flag stays set for this instance.
			this.debuggerSeen= this.debuggerSeen || global::System.Diagnostics.Debugger.IsAttached;
			if(this.token.IsValid())
				status|= LicenseStatus.Invalid;
			
			// A key bound to a machine fails when its machine code is not among the hashes
			// HashCollector reports.
			if(this.HasNonZeroBytes()
			&& !this.IsTransient()
			)
				status|= LicenseStatus.MachineMismatch;
			
			if(this.HasValidEarliestTimestamp())
			{
				if(License.GetCurrentUtc()>this.GetEarliestTimestamp().ToUniversalTime())
				{
					// A demo subscription past its expiry date is flagged only if a debugger was
					// ever attached, and then with DebuggerDetected as well; otherwise expiry adds
					// nothing.
					if(this.kind==LicenseKind.Demo
					&& this.CanWrite()
					)
						status|= this.debuggerSeen? LicenseStatus.DebuggerDetected|LicenseStatus.Expired: default(LicenseStatus);
					else
						status|= LicenseStatus.Expired;
				}
			}
			
			if(this.HasGraceEnd()
			&& this.GetWarningValue()>this.GetGraceDays()
			)
				status|= LicenseStatus.ExecutionsExceeded;
			
			if(this.HasValidUpperLimit()
			&& this.GetLowerLimit()>this.GetUpperLimit()
			)
				status|= LicenseStatus.InstancesExceeded;
			
			// Runtime uses >=, so reaching the limit in minutes already exceeds it, while
			// executions, instances and usage days need to go above their limits.
			if(this.HasValidMaximumLength()
			&& this.GetMinimumLength()>= this.GetMaximumLength()
			)
				status|= LicenseStatus.RuntimeExceeded;
			
			if(this.GetAccessModeText()
			&& this.GetAlarmValue()>= this.GetMaxUsers()
			)
				status|= LicenseStatus.CumulativeRuntimeExceeded;
			
			if(this.HasValidMaximumCount()
			&& this.GetMinimumCount()>this.GetMaximumCount()
			)
				status|= LicenseStatus.UsageDaysExceeded;
			
			if(this.HasLastSeen()
			&& this.GetExpiryScore()>this.GetVersionLimit()
			)
				status|= LicenseStatus.UniqueUsageDaysExceeded;
			
			var args= new NotificationEventArgs(status);
			this.RaiseStatusChanged(args);
			// Handlers may add flags through the event args before the status is stored.
			status|= args.GetNotification();
			var previous= this.lastStatus;
			// Flags accumulate: a previous Expired and a new Invalid give Expired|Invalid, and
			// none is removed until Refresh clears lastStatus.
			var current= previous.GetValueOrDefault() | status;
			this.lastStatus= current;
			
			// OnUpdated fires on the first computation and whenever the accumulated status
			// changes.
			if(previous==null || previous.Value!=current)
				this.OnUpdated(global::System.EventArgs.Empty);
			
			return current;
		}
		
		void Refresh()
		{
			// The first-use time must be set before Reset, because Reset runs UpdateStatus, which
			// reads it through GetMinimumCount.
			if(this.HasValidMaximumCount())
				this.firstUseDate= this.GetFirstUseDate();
			else
				this.firstUseDate=default(global::System.Nullable<global::System.DateTime>);
			this.configuration= License.CreateConfiguration(this.token.GetData());
			// Clearing the stored status lets the new token's status start fresh rather than
			// inherit old flags.
			this.lastStatus=default(global::System.Nullable<LicenseStatus>);
			this.Reset();
			this.OnStateChanged(global::System.EventArgs.Empty);
		}
		
		global::System.DateTime GetFirstUseDate()
		{
			try
			{
				// Isolated licenses skip storage; the throw lands in the outer catch and returns
				// DateTime.MinValue.
				if(this.isolated)
					throw new global::System.InvalidOperationException();
				
				var keyHash= default(byte[]);
				using(var sha= AuthenticatedCipher.Sha256Factory())
				{
					// The store location is derived from a SHA-256 of the UTF-8 key text followed
					// by a fixed five-byte suffix, so each key gets its own entry; a null key ends
					// in the outer catch.
					var keyBytes= global::System.Text.Encoding.UTF8.GetBytes(this.keyValue);
					sha.TransformBlock(keyBytes,0,keyBytes.Length,keyBytes,0);
					var salt= new byte[]{0x00,0x00,0x00,0x00,0x00};
					sha.TransformFinalBlock(salt,0,salt.Length);
					keyHash= sha.Hash;
				}
				if(global::System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(global::System.Runtime.InteropServices.OSPlatform.Windows))
				{
					var prefix= StringResources.GetString(-1445225063);
					// The first 16 hash bytes form a GUID that names the registry subkey.
					var keyId= new global::System.Guid(keyHash.Take(16).ToArray());
					var subKeyName= prefix+keyId.ToString(StringResources.GetString(-1445219431),global::System.Globalization.CultureInfo.InvariantCulture)+StringResources.GetString(-1445225025);
					try
					{
						var stored= default(byte[]);
						// Reads the default value of the subkey in the current-user hive, 64-bit
						// view.
						using(var root= global::Microsoft.Win32.RegistryKey.OpenBaseKey(global::Microsoft.Win32.RegistryHive.CurrentUser,global::Microsoft.Win32.RegistryView.Registry64))
						using(var subKey= root.OpenSubKey(subKeyName))
						if(subKey!=null)
							stored= subKey.GetValue(string.Empty) as byte[];
						
						if(stored!=null)
						using(var stream= new global::System.IO.MemoryStream(stored))
						{
							// A stored time that is readable and not in the future is reused as
							// the first-use time.
							var storedTime= License.ReadTokenTime(stream);
							if(storedTime!=null)
								return storedTime.Value;
						}
					}
					catch
					{
					}
					
					// The new record marks now as first use; a failed write reaches the outer
					// catch and returns DateTime.MinValue.
					var now= License.GetCurrentUtc();
					var payload= License.BuildTokenPayload(now);
					using(var root= global::Microsoft.Win32.RegistryKey.OpenBaseKey(global::Microsoft.Win32.RegistryHive.CurrentUser,global::Microsoft.Win32.RegistryView.Registry64))
					using(var subKey= root.CreateSubKey(subKeyName))
						subKey.SetValue(string.Empty,payload.ToArray());
					return now;
				}
				else
				{
					var prefix= StringResources.GetString(-1445225004);
					var suffix= StringResources.GetString(-1445224997);
					
					var directory= global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.UserProfile,global::System.Environment.SpecialFolderOption.DoNotVerify),StringResources.GetString(-1445224977));
					// Each hash byte is formatted with a fixed format string and joined to make
					// the file name.
					var fileName= prefix+ string.Concat(keyHash.Select(value=> value.ToString(StringResources.GetString(-1445225403),global::System.Globalization.CultureInfo.InvariantCulture)))+ suffix;
					var path= global::System.IO.Path.Combine(directory,fileName);
					
					try
					{
						if(global::System.IO.File.Exists(path))
						{
							global::System.Nullable<global::System.DateTime> storedTime;
							using(var stream= global::System.IO.File.Open(path,global::System.IO.FileMode.Open,global::System.IO.FileAccess.Read,global::System.IO.FileShare.Read))
								storedTime= License.ReadTokenTime(stream);
							if(storedTime!=null)
								return storedTime.Value;
						}
					}
					catch
					{
					}
					
					var now= License.GetCurrentUtc();
					var payload= License.BuildTokenPayload(now);
					
					try
					{
						// An existing file that could not be read is removed so it can be
						// rewritten; a failed delete is ignored.
						if(global::System.IO.File.Exists(path))
							global::System.IO.File.Delete(path);
					}
					catch(global::System.Exception)
					{
					}
					
					global::System.IO.Directory.CreateDirectory(directory);
					// Hiding the directory and the file is attempted but never required.
					try{(new global::System.IO.DirectoryInfo(directory)).Attributes|= global::System.IO.FileAttributes.Hidden;}catch{}
					
					// Create mode truncates any remaining file, and no sharing is allowed while
					// writing.
					using(var stream= global::System.IO.File.Open(path,global::System.IO.FileMode.Create,global::System.IO.FileAccess.Write,global::System.IO.FileShare.None))
						stream.Write(payload.Array,payload.Offset,payload.Count);
					
					try{(new global::System.IO.FileInfo(path)).Attributes|= global::System.IO.FileAttributes.Hidden;}catch{}
					
					return now;
				}
			}
			catch(global::System.Exception)
			{
				// Any failure gives DateTime.MinValue, which makes the usage-day count reach its
				// 32767 cap.
				return global::System.DateTime.MinValue;
			}
		}
		
		bool ValidateKey(string key)
		{
			try
			{
				var productIdBytes= default(global::System.ArraySegment<byte>?);
				var payload= default(global::System.ArraySegment<byte>?);
				// key is a local copy here, so its upper-casing does not reach the caller.
				License.LicenseToken.SplitSignedPayload(this.rsaParameters, this.rsa, ref key, out productIdBytes, out payload);
				// A key passes only if its signature verifies and its embedded product ID matches
				// this product.
				return
					productIdBytes!=null
					&& License.LicenseToken.ReadGuid(productIdBytes.Value)==this.productId
				;
			}
			catch
			{
				// Decoding errors and a missing rsa both end here as a rejection.
				return false;
			}
		}
		
		internal
		static
		global::System.ArraySegment<byte> BuildTokenPayload(global::System.DateTime time)
		{
			// Ticks are written big-endian so the record reads the same on any host.
			var timeBytes= global::System.BitConverter.GetBytes(global::System.Net.IPAddress.HostToNetworkOrder(License.GetCurrentUtc().Ticks));
			
			// Math.Max(8, 24) gives a 24-byte random pad.
			var pad= new byte[global::System.Math.Max(timeBytes.Length,24)];
			var filler= new byte[32];
			using(var random= global::System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				random.GetBytes(pad);
				random.GetBytes(filler);
			}
			
			// The time bytes are masked with the first pad bytes, so the record holds no plain
			// time value.
			for(var i=0;i<timeBytes.Length;i++)
				timeBytes[i]^= pad[i];
			
			// Layout: 24 pad bytes, 8 masked time bytes at offset 24, then 32 random bytes, 64 in
			// all, as ReadTokenTime expects.
			using(var stream= new global::System.IO.MemoryStream())
			{
				stream.Write(pad,0,pad.Length);
				stream.Write(timeBytes,0,timeBytes.Length);
				stream.Write(filler,0,filler.Length);
				
				var buffer= default(global::System.ArraySegment<byte>);
				// The returned segment covers exactly the bytes written.
				if(!stream.TryGetBuffer(out buffer))
					throw new global::System.InvalidOperationException();
				return buffer;
			}
		}
		
		internal
		static
		global::System.Nullable<global::System.DateTime> ReadTokenTime(global::System.IO.Stream stream)
		{
			const int payloadLength= 64;
			const int timeOffset= 24;
			
			var buffer= new byte[payloadLength];
			var read= 0;
			// Keeps reading until 64 bytes arrive, since Stream.Read may return fewer; anything
			// past 64 bytes is ignored.
			while(read<payloadLength)
			{
				var count= stream.Read(buffer,read,payloadLength-read);
				if(count<=0)
					break;
				
				read+= count;
			}
			
			// A short record throws, which callers catch and treat as no stored time.
			if(read<payloadLength)
				throw new global::System.IO.EndOfStreamException();
			
			var timeBytes= new global::System.ArraySegment<byte>(buffer,timeOffset,sizeof(long));
			// Removes the mask by XOR with the first 8 pad bytes, reversing BuildTokenPayload.
			for(int i= 0; i<timeBytes.Count; i++)
				timeBytes.Array[timeBytes.Offset+i]^= buffer[i];
			
			var time= new global::System.DateTime(global::System.Net.IPAddress.NetworkToHostOrder(global::System.BitConverter.ToInt64(timeBytes.Array,timeBytes.Offset)),global::System.DateTimeKind.Utc);
			
			// A time later than now is rejected, so the caller writes a new first-use record.
			if(time<=License.GetCurrentUtc())
				return time;
			else
				return default(global::System.Nullable<global::System.DateTime>);
		}
		
		/// <summary>
		/// Holds a key's decoded data together with its serial number, issue time and a flag that
		/// is true only for the empty placeholder token.
		/// </summary>
		[global::System.Reflection.Preserve]
		private
		sealed
		class LicenseToken
		{
			private LicenseToken()
			{
			}
			
			LicenseInfo data;
			
			public
			LicenseInfo GetData()
			{
				return this.data;
			}
			
			private
			void SetData(LicenseInfo value)
			{
				this.data= value;
			}
			
			/// <summary>
			/// Only CreateEmpty sets this to true; UpdateStatus reports true as Invalid, and
			/// Register refuses it.
			/// </summary>
			bool isValid;
			
			public
			bool IsValid()
			{
				return this.isValid;
			}
			
			private
			void SetIsValid(bool value)
			{
				this.isValid= value;
			}
			
			long serial;
			
			public
			long GetSerial()
			{
				return this.serial;
			}
			
			private
			void SetSerial(long value)
			{
				this.serial= value;
			}
			
			global::System.DateTime issuedAt;
			
			public
			global::System.DateTime GetIssuedAt()
			{
				return this.issuedAt;
			}
			
			private
			void SetIssuedAt(global::System.DateTime value)
			{
				this.issuedAt= value;
			}
			
			public
			static
			LicenseToken CreateEmpty()
			{
				var emptyToken= new LicenseToken();
				emptyToken.SetIsValid(true);
				emptyToken.SetSerial(0L);
				emptyToken.SetData(new LicenseInfo());
				// The placeholder's issue time is the real UTC clock, not GetCurrentUtc.
				emptyToken.SetIssuedAt(global::System.DateTime.UtcNow);
				return emptyToken;
			}
			
			public
			static
			void SplitSignedPayload(global::System.Security.Cryptography.RSAParameters parameters, global::System.Security.Cryptography.RSA rsa, ref string key, out global::System.Nullable<global::System.ArraySegment<byte>> productIdBytes, out global::System.Nullable<global::System.ArraySegment<byte>> payload)
			{
				productIdBytes=default(global::System.Nullable<global::System.ArraySegment<byte>>);
				payload=default(global::System.Nullable<global::System.ArraySegment<byte>>);
				
				Guard2.EnsureNotNull(parameters,StringResources.GetString(-1445225396),false);
				Guard2.EnsureNotNull(rsa,StringResources.GetString(-1445225384),false);
				
				// Decoding upper-cases the caller's key through ref; a null key returns here with
				// null outputs.
				var decoded= License.LicenseToken.DecodeBase32(ref key);
				if(decoded==null)
					return;
				
				// The signature length equals the modulus length; with a 256-byte modulus a key
				// must decode to at least 273 bytes.
				var signatureLength= parameters.Modulus.Length;
				if(decoded.Length< 17+signatureLength)
					return;
				
				// The first byte must be 0x00; other values are rejected.
				if(decoded[0]!=0x00)
					return;
				
				// The signature covers everything before the trailing signature bytes: the leading
				// byte, product ID and payload.
				var signedData= new global::System.ArraySegment<byte>(decoded,0,decoded.Length-signatureLength);
				var signature= new byte[signatureLength];
				global::System.Array.Copy(decoded,decoded.Length-signature.Length,signature,0,signatureLength);
				// PKCS#1 v1.5 padding with SHA-512; a failed check leaves both outputs null.
				if(!rsa.VerifyData(signedData.Array,signedData.Offset,signedData.Count,signature,global::System.Security.Cryptography.HashAlgorithmName.SHA512,global::System.Security.Cryptography.RSASignaturePadding.Pkcs1))
					return;
				
				// Bytes 1 to 16 hold the product ID; the payload runs from byte 17 up to the
				// signature.
				productIdBytes= new global::System.ArraySegment<byte>(decoded,1,16);
				payload= new global::System.ArraySegment<byte>(decoded,17,decoded.Length-(17+signatureLength));
			}
			
			public
			static
			global::System.Guid ReadGuid(global::System.ArraySegment<byte> segment)
			{
				var bytes= new byte[segment.Count];
				global::System.Array.Copy(segment.Array,segment.Offset,bytes,0,segment.Count);
				// The Guid constructor needs exactly 16 bytes, which SplitSignedPayload provides.
				return new global::System.Guid(bytes);
			}
			
			public
			static
			void ParseToken(global::System.Security.Cryptography.RSAParameters parameters, global::System.Security.Cryptography.RSA rsa, ref string key, out License.LicenseToken parsedToken, out global::System.Guid productId)
			{
				parsedToken= default(License.LicenseToken);
				productId=default(global::System.Guid);
				
				var productIdBytes= default(global::System.ArraySegment<byte>?);
				var payloadBytes= default(global::System.ArraySegment<byte>?);
				License.LicenseToken.SplitSignedPayload(parameters,rsa,ref key,out productIdBytes,out payloadBytes);
				if(productIdBytes==null || payloadBytes==null)
					return;
				
				var productIdSegment= productIdBytes.Value;
				var payload= payloadBytes.Value;
				var modulus= parameters.Modulus;
				
				// Unmasks the payload in place using modulus bytes from index 17 onward, wrapping
				// around: payload byte 0 uses modulus[17], byte i uses modulus[(i + 17) % length].
				for(var i=0; i<payload.Count; i++)
					payload.Array[payload.Offset+i]^= modulus[(i+17)%modulus.Length];
				
				var info= LicenseInfo.Deserialize(payload,out var serialNumber,out var issued);
				// isValid keeps its default false, marking a token that came from a verified key.
				parsedToken= new License.LicenseToken()
				{
					serial= serialNumber,
					issuedAt= issued,
					data= info,
				};
				
				// The caller compares this with its own product ID before accepting the token.
				productId= License.LicenseToken.ReadGuid(productIdSegment);
			}
			
			public
			static
			License.LicenseToken CreateFrom(LicenseInfo info,long serialNumber,global::System.DateTime issued)
			{
				var createdToken= new License.LicenseToken();
				createdToken.SetIssuedAt(issued);
				createdToken.SetSerial(serialNumber);
				createdToken.SetData(info);
				return createdToken;
			}
			
			static
			byte[] DecodeBase32(ref string text)
			{
				if(text==null)
					return null;
				
				Guard2.EnsureNotNull(text,StringResources.GetString(-1445225374),false);
				// Upper-casing accepts lower-case keys; any character outside A-Z and 2-7,
				// including padding or separators, throws.
				text= text.ToUpperInvariant();
				
				var character= default(char);
				var index= default(int);
				var accumulator= default(int);
				var output= new global::System.IO.MemoryStream();
				try
				{
					accumulator= 0;
					for(index= 0; index<text.Length; index++)
					{
						character= text[index];
						
						var digit= default(int);
						if( 'A'<=character && character<='Z')
							digit= character-'A';
						else if( '2'<=character && character<='7')
							digit= character-'2'+26;
						else
							throw new global::System.ArgumentException(StringResources.GetString(-1445225348));
						
						// Five bits are packed per character, low-order first, at bit position
						// index*5 mod 8. Character 0 sits at bit 0, character 1 at bit 5: its low
						// 3 bits finish byte 0, which is written, and its high 2 bits carry into
						// the next byte.
						var bitOffset= index*5%8;
						accumulator|= (digit&((1<<(8-bitOffset)) -1))<<bitOffset;
						
						// A byte is emitted whenever the current character reaches or crosses a
						// byte boundary, so 8 characters yield 5 bytes and bits left over at the
						// end are dropped.
						if((bitOffset+5)>=8)
						{
							output.WriteByte((byte)accumulator);
							accumulator= digit>>(8-bitOffset);
						}
					}
					
					return output.ToArray();
				}
				finally
				{
					output.Dispose();
				}
			}
		}
	}
}
