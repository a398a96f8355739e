/*
 * Wraps a list of license state providers behind one manager. The constructor subscribes to every
 * provider, and Refresh and the provider events pick a current provider again under one lock.
 * Nearly every query method simply forwards to that current provider. Change and refresh
 * notifications go to handlers kept in two delegate fields, which are updated without locks, and
 * are marshalled through an optional ISynchronizeInvoke. Validate runs a sequence of checks
 * against the manager and turns the first failure into an exception. The rest of the file holds
 * standalone helpers: user32 window wrappers, lazily created PLC value types, string, hash and BCD
 * conversions, block symbol mapping, raw type lookups and a small holder for application info.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Welrator.Advanced;

// ReSharper disable RedundantAssignment
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantOverflowCheckingContext
// ReSharper disable UnusedVariable
// ReSharper disable UselessBinaryOperation
// ReSharper disable InconsistentNaming
// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable UseObjectOrCollectionInitializer
// ReSharper disable ConvertToConstant.Local
// ReSharper disable ReplaceAutoPropertyWithComputedProperty
// ReSharper disable ConvertIfStatementToReturnStatement
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable UnusedAutoPropertyAccessor.Local
// ReSharper disable ImplicitlyCapturedClosure
// ReSharper disable UseNullPropagation
// ReSharper disable ConvertConditionalTernaryToNullCoalescing
// ReSharper disable SuggestUseAnyDotCount
// ReSharper disable RedundantJumpStatement
// ReSharper disable LoopCanBeReplacedWithLinqQuery
// ReSharper disable PossibleMultipleEnumeration
// ReSharper disable StringCompareToIsCultureSpecific
// ReSharper disable RedundantAssignment
// ReSharper disable CoVariantArrayConversion

#pragma warning disable 1591 // Ignora il commento mancante per i tipi o i membri visibili pubblicamente

[Preserve]
internal sealed partial class LicenseManager
{
	/// <summary>
	/// Every provider given to the constructor, in order. It is filled once from the constructor's
	/// array and after that only read, inside _lock in Refresh and Aggregate.
	/// </summary>
	private readonly List<StateProviderBase> _connections;

	/// <summary>
	/// Set only when an assembly is passed to the constructor. While it is null, IsTrialExpired
	/// always returns false and LicensedAssembly returns null.
	/// </summary>
	private readonly BuildInfo _domain;

	/// <summary>
	/// Guards the choice of _connection and every walk over _connections. The two event handlers
	/// raise their notifications after releasing it.
	/// </summary>
	private readonly object _lock;

	/// <summary>
	/// Fixed at construction. GetScope returns it when it is not null and otherwise falls back to
	/// the current provider's GetInfo.
	/// </summary>
	private readonly LicenseEntry _mode;

	/// <summary>
	/// The provider that all forwarding query methods read. Only the result of SelectCurrent
	/// replaces it, in Refresh and in the two event handlers.
	/// </summary>
	private StateProviderBase _connection;

	/// <summary>
	/// Optional marshalling target. When it is null, Stabilize calls handlers on whatever thread
	/// raised the notification.
	/// </summary>
	private ISynchronizeInvoke _synchronizingObject;

	/// <summary>
	/// Handler chain for the change notification. AddChangedHandler and RemoveChangedHandler edit
	/// it, and OnLicenseChanged invokes it.
	/// </summary>
	private EventHandler _connected;

	/// <summary>
	/// Handler chain for the refresh notification. AddRefreshedHandler and RemoveRefreshedHandler
	/// edit it, and OnLicenseRefreshed invokes it.
	/// </summary>
	private EventHandler _disconnected;

	/// <summary>
	/// Built over the same _connections list and handed out unchanged by Collection.
	/// </summary>
	private readonly ReadOnlyCollectionWrapper _metrics;

	/// <summary>
	/// Created with a callback that returns this manager. Its Refresh runs every time _connection
	/// is chosen again.
	/// </summary>
	private readonly LicenseInfo _orderedAreas;

	/// <summary>
	/// Builds a manager with no assembly, so trial expiry is never reported for instances made this
	/// way.
	/// </summary>
	public LicenseManager(params StateProviderBase[] connections)
		: this(LicenseEntry.Unlicensed, connections)
	{
	}

	/// <summary>
	/// Passes LicenseEntry.Unlicensed as the fixed entry, together with the assembly whose build
	/// info drives the trial expiry check.
	/// </summary>
	public LicenseManager(Assembly domain, params StateProviderBase[] connections)
		: this(LicenseEntry.Unlicensed, domain, connections)
	{
	}

	internal LicenseManager(LicenseEntry mode, params StateProviderBase[] connections)
		: this(mode, null, connections)
	{
	}

	/// <summary>
	/// Sets the fixed entry, the optional build info and the provider list, then subscribes to
	/// every provider and runs the first Refresh. _lock and _orderedAreas must be assigned before
	/// that Refresh, because it locks on one and refreshes the other.
	/// </summary>
	internal LicenseManager(LicenseEntry mode, Assembly domain, params StateProviderBase[] connections)
	{
		// Rejects a null provider array. Empty is built from zero providers, so an empty array
		// gets through this guard.
		ArgumentGuard.RequireNonNull(connections, StringTable.Get(1156713315), true);
		this._mode = mode;
		if (domain != null)
		{
			// BuildInfo supplies both the timestamp that IsTrialExpired compares with the server
			// date and the assembly returned by LicensedAssembly.
			this._domain = new BuildInfo(domain);
		}

		// Copies the array, so later changes to the caller's array do not change the provider set.
		this._connections = new List<StateProviderBase>(connections);
		this._metrics = new ReadOnlyCollectionWrapper(this._connections);
		for (int i = 0; i < this._connections.Count; i++)
		{
			StateProviderBase conn = this._connections[i];
			// A provider's state-changed or refreshed event makes this manager choose its current
			// provider again and raise the matching notification of its own.
			conn.AddStateChanged(HandleStateChanged);
			conn.AddRefreshed(HandleRefreshed);
		}

		_lock = new object();
		// Passes a callback that returns this manager, not the manager itself.
		_orderedAreas = new LicenseInfo(() => this);
		// Runs the first reset and selection, so _connection is set before any query method can be
		// called.
		Refresh();
	}

	/// <summary>
	/// Shared instance built from no providers through the parameterless constructor, so it has no
	/// build info and the Unlicensed entry.
	/// </summary>
	public static readonly LicenseManager Empty = new LicenseManager();

	/// <summary>
	/// Registra un metodo che verrà richiamato al cambiamento dello stato.
	/// </summary>
	/// <param name="handler">Il metodo da registrare.</param>
	public void AddChangedHandler(EventHandler handler)
	{
		// Adds a handler without a lock: read the chain, combine it with the handler, and publish
		// the result only if no other thread changed the field in between; otherwise try again.
		EventHandler received, original;
		received = _connected;
		do
		{
			original = received;
			EventHandler value = (EventHandler)Delegate.Combine(original, handler);
			// If another thread added a handler between the read and this call, CompareExchange
			// returns that newer chain. It differs from original, so the loop combines onto it
			// again and neither handler is lost.
			received = Interlocked.CompareExchange(ref _connected, value, original);
		}
		while (received != original);
	}

	/// <summary>
	/// Annulla la registrazione di un metodo in precedenza registrato per la notifica del cambiamento dello stato.
	/// </summary>
	/// <param name="handler">Il metodo da annullare.</param>
	public void RemoveChangedHandler(EventHandler handler)
	{
		// Same retry loop as AddChangedHandler. Removing a handler that was never added leaves the
		// chain as it is, and the loop ends after one pass.
		EventHandler received, original;
		received = _connected;
		do
		{
			original = received;
			EventHandler value = (EventHandler)Delegate.Remove(original, handler);
			received = Interlocked.CompareExchange(ref _connected, value, original);
		}
		while (received != original);
	}

	/// <summary>
	/// Registra un metodo che verrà richiamato all'aggiornamento dello stato.
	/// </summary>
	/// <param name="handler">Il metodo da registrare.</param>
	public void AddRefreshedHandler(EventHandler handler)
	{
		// Same compare-and-swap loop, but on _disconnected, the chain that OnLicenseRefreshed
		// invokes.
		EventHandler received, original;
		received = _disconnected;
		do
		{
			original = received;
			EventHandler value = (EventHandler)Delegate.Combine(original, handler);
			received = Interlocked.CompareExchange(ref _disconnected, value, original);
		}
		while (received != original);
	}

	/// <summary>
	/// Annulla la registrazione di un metodo in precedenza registrato per la notifica dell'aggiornamento dello stato.
	/// </summary>
	/// <param name="handler">Il metodo da annullare.</param>
	public void RemoveRefreshedHandler(EventHandler handler)
	{
		// Removes a handler from the refresh chain with the same retry loop.
		EventHandler received, original;
		received = _disconnected;
		do
		{
			original = received;
			EventHandler value = (EventHandler)Delegate.Remove(original, handler);
			received = Interlocked.CompareExchange(ref _disconnected, value, original);
		}
		while (received != original);
	}

	/// <summary>
	/// Returns the provider from the latest selection. The methods below forward to it and assume
	/// that Refresh or a provider event has already set it.
	/// </summary>
	public StateProviderBase Current()
	{
		return this._connection;
	}

	/// <summary>
	/// Like the other one-line queries, this forwards to the current provider without taking _lock,
	/// so during a concurrent selection it can answer from either the old or the new provider.
	/// </summary>
	public short MajorVersion()
	{
		return this._connection.GetUsedBudget();
	}

	public short MinorVersion()
	{
		return this._connection.GetPrimaryUsed();
	}

	public short BuildNumber()
	{
		return this._connection.GetSecondaryUsed();
	}

	public ReadOnlyCollectionWrapper Collection()
	{
		return this._metrics;
	}

	public DateTime IssueDate()
	{
		return this._connection.GetIssueDate();
	}

	public DateTime LastCheckDate()
	{
		return this._connection.GetLastCheckDate();
	}

	public DateTime ExpiryDate()
	{
		return this._connection.GetCreated();
	}

	public string Key()
	{
		// The text form of the provider's GetInfo result. GetScope falls back to the same object
		// when no fixed entry was given.
		return this._connection.GetInfo().ToString();
	}

	public bool IsActivated()
	{
		return this._connection.HasDeadline();
	}

	public bool IsPerpetual()
	{
		return this._connection.IsPerpetual();
	}

	public bool IsFloating()
	{
		return this._connection.IsWritableNow();
	}

	public bool IsDemo()
	{
		return this._connection.HasRemainingBudget();
	}

	public bool IsNetworked()
	{
		return this._connection.IsOverBudget();
	}

	public bool IsOffline()
	{
		return this._connection.HasPrimaryCapacity();
	}

	public bool IsHardwareBound()
	{
		return this._connection.HasSecondaryCapacity();
	}

	public bool IsTrial()
	{
		return this._connection.HasExpiry();
	}

	public long RemainingTicks()
	{
		return this._connection.GetLength();
	}

	public bool IsRevoked()
	{
		return this._connection.IsReadable();
	}

	public bool IsExpired()
	{
		return this._connection.IsSecondaryAvailable();
	}

	public bool IsValid()
	{
		// True only when the provider reports IsUnflagged, IsExpired is false and no trial expiry
		// applies. A licensed, unexpired provider whose trial has run out still gives false.
		return this.IsLicensed() && !this.IsExpired() && !this.IsTrialExpired();
	}

	public bool IsActive()
	{
		return this._connection.IsActive();
	}

	public bool IsTrialExpired()
	{
		// Without build info, or for a provider that does not report IsTrial, trial expiry is
		// never reported.
		if (this._domain is null || !this.IsTrial())
		{
			return false;
		}

		DateTime? date = this._domain.GetTimestamp();

		// A trial whose build info carries no timestamp counts as expired.
		if (date is null)
		{
			return true;
		}

		// Compares calendar dates only. If the server date falls the day before the timestamp's
		// date the result is true; on the same day or later it is false, whatever the time of day.
		return this.ServerDate().Date < date.Value.Date;
	}

	public bool IsLicensed()
	{
		return this._connection.IsUnflagged();
	}

	public LicenseKind Plan()
	{
		return this._connection.GetEndpointType();
	}

	public short MaxUsers()
	{
		return this._connection.GetRemainingBudget();
	}

	public short Priority()
	{
		return this._connection.GetPrimaryCapacity();
	}

	public short Level()
	{
		return this._connection.GetSecondaryCapacity();
	}

	public IReadOnlyDictionary<string, object> Properties()
	{
		return this._connection.GetAttributes();
	}

	public string Owner()
	{
		return this._connection.GetDescription();
	}

	public IReadOnlyDictionary<string, object> Metadata()
	{
		return this._connection.GetAttributeMap();
	}

	public Assembly LicensedAssembly()
	{
		// Instances created without an assembly have no build info, so there is nothing to return.
		if (this._domain is null)
		{
			return null;
		}

		return this._domain.GetAssembly();
	}

	public short TrialDays()
	{
		return this._connection.GetRemainingBudgetOrMax();
	}

	public short GraceDays()
	{
		return this._connection.GetPrimaryRemaining();
	}

	public short WarningDays()
	{
		return this._connection.GetSecondaryRemaining();
	}

	public string Serial()
	{
		return this._connection.GetName();
	}

	public LicenseStatus Status()
	{
		// Starts from the provider's own flags.
		LicenseStatus result = this._connection.GetStatusFlags();
		if (this.IsTrialExpired())
		{
			// Adds TrialExpired whenever the manager's own trial check holds, even if the provider
			// did not set that flag.
			result |= LicenseStatus.TrialExpired;
		}

		return result;
	}

	public DateTime ServerDate()
	{
		// IsTrialExpired relies on this provider-supplied date, not on the local clock.
		return this._connection.GetServerDate();
	}

	/// <summary>
	/// Ottiene o imposta l'oggetto utilizzato per il marshalling delle notifiche.
	/// </summary>
	[Browsable(true)]
	[DefaultValue(null)]
	public ISynchronizeInvoke SynchronizingObject
	{
		get => _synchronizingObject;
		set => _synchronizingObject = value;
	}

	public bool IsStored()
	{
		return this._connection.IsPersistent();
	}

	public ProductInfo Origin()
	{
		return this._connection.GetConfigValues();
	}

	public int UsageCount()
	{
		return this._connection.GetWeight();
	}

	internal LicenseInfo GetLazy()
	{
		// Returns the same LicenseInfo instance every time; its Refresh runs after each selection.
		return this._orderedAreas;
	}

	internal LicenseEdition GetEdition()
	{
		return this._connection.GetMode();
	}

	internal LicenseEntry GetScope()
	{
		// A non-null fixed entry from the constructor always takes precedence over the provider's
		// own.
		return this._mode ?? this._connection.GetInfo();
	}

	public bool IsFeatureEnabled(int feature)
	{
		// Whether a feature is enabled depends entirely on the current provider's CanHandle.
		return this._connection.CanHandle(feature);
	}

	/// <summary>
	/// Forces a full re-evaluation: resets every provider, chooses the current one again and
	/// refreshes LicenseInfo. Unlike the event handlers, it raises no notification.
	/// </summary>
	public void Refresh()
	{
		lock (_lock)
		{
			for (int i = 0; i < _connections.Count; i++)
			{
				// Every provider is reset before the selection below, so the choice is made on
				// freshly reset state.
				_connections[i].Reset();
			}

			// LicenseInfo is refreshed right after the selection so it reflects the new current
			// provider.
			_connection = SelectCurrent();
			GetLazy().Refresh();
		}
	}

	public Exception Validate()
	{
		// Uses only the default check and the default exception factory.
		return this.Validate(
			new[] { ArgumentTag.CreateDefault() });
	}

	public Exception Validate(ArgumentTag[] restorators)
	{
		// Uses the given checks with CreateDefaultException as the factory.
		return this.Validate(CreateDefaultException, restorators);
	}

	public Exception Validate(ExceptionFactory faulting)
	{
		// The empty check array makes the full overload fall back to the default check.
		return this.Validate(faulting, Array.Empty<ArgumentTag>());
	}

	/// <summary>
	/// Returns null when every check passes, otherwise an exception for the first failing check. It
	/// returns the exception and never throws it.
	/// </summary>
	public Exception Validate(ExceptionFactory faulting, ArgumentTag[] restorators)
	{
		// Se non sono specificati controlli si utilizza quello predefinito.
		if (restorators is null || restorators.Length == 0)
		{
			restorators = new[] { ArgumentTag.CreateDefault() };
		}

		// I controlli vengono valutati in sequenza sino al primo esito negativo.
		CheckResult f = 0;
		// Keeps the check that failed, so its CreateException can serve as the fallback below.
		ArgumentTag fix = null;
		for (int i = 0; i < restorators.Length; i++)
		{
			fix = restorators[i];

			if (fix is null)
			{
				// Null entries are skipped. An array holding only nulls leaves f at zero, and
				// Validate returns null.
				continue;
			}

			f = fix.Check(this);

			// Zero means the check passed. The first non-zero result stops the loop, so later
			// checks never run.
			if (f != 0)
			{
				break;
			}
		}

		if (f == 0)
		{
			return null;
		}

		// The caller's factory gets the first chance. If it is absent or returns null, the failing
		// check builds the exception.
		Exception exception = faulting != null ? faulting(this, f) : null;
		if (exception is null)
		{
			exception = fix.CreateException(this, f);
		}

		return exception;
	}

	protected void OnLicenseChanged(EventArgs e)
	{
		// The chain is copied into a local, so a concurrent removal cannot change it between the
		// null test and the call.
		EventHandler handler = _connected;
		if (handler != null)
		{
			// Handlers may be marshalled to the synchronizing object's thread. Invoke is
			// synchronous, so this returns only after they have run.
			Stabilize(() => handler(this, e));
		}
	}

	protected void OnLicenseRefreshed(EventArgs e)
	{
		EventHandler handler = _disconnected;
		if (handler != null)
		{
			// Same marshalling as the change notification, applied to the refresh chain.
			Stabilize(() => handler(this, e));
		}
	}

	/// <summary>
	/// Folds expression over the providers that pass three filters, in list order, and returns the
	/// seed when none pass. Each flag switches off one filter: forEcsaped keeps providers reporting
	/// IsSecondaryAvailable, forWriteable keeps providers not reporting IsUnflagged, and
	/// forLuckiness turns on an ordering filter on last check dates.
	/// </summary>
	private T Aggregate<T>(Func<StateProviderBase, T, T> expression, T result, bool forLuckiness,
		bool forEcsaped, bool forWriteable)
	{
		T value = result;
		DateTime lastUpdate = DateTime.MinValue;
		lock (_lock)
		{
			for (int i = 0; i < _connections.Count; i++)
			{
				StateProviderBase connection = _connections[i];
				// Providers that report IsSecondaryAvailable are left out unless forEcsaped is
				// true.
				bool connected = !connection.IsSecondaryAvailable() || forEcsaped;
				if (connected)
				{
					// With forLuckiness set, a provider counts only if its last check date is
					// later than the latest one accepted so far. For check dates on days 3, 5 and
					// 4 in list order, the first two are folded and the third is skipped.
					connected = lastUpdate < connection.GetLastCheckDate() || !forLuckiness;
				}

				if (connected)
				{
					// Providers that do not report IsUnflagged are left out unless forWriteable is
					// true. The non-short-circuit | calls IsUnflagged either way.
					connected = connection.IsUnflagged() | forWriteable;
				}

				if (connected)
				{
					if (forLuckiness)
					{
						// Raises the bar, so only providers with a later check date are folded
						// after this one.
						lastUpdate = connection.GetLastCheckDate();
					}

					value = expression(connection, value);
				}
			}

			return value;
		}
	}

	/// <summary>
	/// Runs when any provider's state changes. It chooses the current provider again before
	/// notifying, so handlers see the updated state.
	/// </summary>
	private void HandleStateChanged(object sender, EventArgs e)
	{
		lock (_lock)
		{
			_connection = SelectCurrent();
			GetLazy().Refresh();
		}
		// Raised after _lock is released, so a marshalled handler doesn't hold the lock while
		// the synchronizing thread waits for it.
		OnLicenseChanged(e);
	}

	/// <summary>
	/// Does the same selection as HandleStateChanged, but notifies the refresh chain.
	/// </summary>
	private void HandleRefreshed(object sender, EventArgs e)
	{
		lock (_lock)
		{
			_connection = SelectCurrent();
			GetLazy().Refresh();
		}
		OnLicenseRefreshed(e);
	}

	/// <summary>
	/// Runs the action on the synchronizing object's thread when that object says marshalling is
	/// needed, and directly otherwise.
	/// </summary>
	private void Stabilize(Action action)
	{
		// When there is no synchronizing object, or it reports that no marshalling is needed, the
		// action runs on the calling thread.
		if (_synchronizingObject?.InvokeRequired ?? false)
		{
			// Invoke blocks until the action has run on the object's thread.
			_synchronizingObject.Invoke(action, null);
		}
		else
		{
			action();
		}
	}
}


/// <summary>
/// Rappresenta i metodi nativi per la gestione delle finestre.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal static class NativeMethods
{
	#region Metodi esterni

	/// <summary>
	/// Raw user32 entry points. Every import sets SetLastError, so after a failed call the Win32
	/// error code can be read with Marshal.GetLastWin32Error.
	/// </summary>
	internal static class User32Imports
	{
		/// <summary>
		/// The CallNextHookEx function passes the hook information to the next hook procedure in the current hook chain.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "CallNextHookEx", SetLastError = true)]
		public static extern IntPtr CallNextHookEx(IntPtr __hook, int __code, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Retrieves the dimensions of the bounding rectangle of the specified window. The dimensions are given in screen coordinates that are relative to the upper-left corner of the screen.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
		public static extern bool GetWindowRect(IntPtr __hWnd, ref Rectangle __lpRect);
		/// <summary>
		/// Changes the position and dimensions of the specified window. For a top-level window, the position and dimensions are relative to the upper-left corner of the screen. For a child window, they are relative to the upper-left corner of the parent window's client area.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
		public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight,
			bool bRepaint);
		/// <summary>
		/// Sends the specified message to a window or windows. The SendMessage function calls the window procedure for the specified window and does not return until the window procedure has processed the message.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam,
			IntPtr lParam);
		/// <summary>
		/// Installs an application-defined hook procedure into a hook chain. You would install a hook procedure to monitor the system for certain types of events. These events are associated either with a specific thread or with all threads in the same desktop as the calling thread.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", SetLastError = true)]
		public static extern IntPtr SetWindowsHookEx(HookType idHook,
			NativeFunction lpfn, IntPtr hMod, uint dwThreadId);
		/// <summary>
		/// Removes a hook procedure installed in a hook chain by the SetWindowsHookEx function.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", SetLastError = true)]
		public static extern bool UnhookWindowsHookEx(IntPtr __hook);
	}
	#endregion

	#region Metodi statici pubblici

	/// <summary>
	/// Retrieves the dimensions of the bounding rectangle of the specified window. The dimensions are given in screen coordinates that are relative to the upper-left corner of the screen.
	/// </summary>
	/// <param name="handle"></param>
	/// <param name="outsideArea"></param>
	/// <returns></returns>
	public static bool GetWindowRect(IntPtr handle, ref Rectangle outsideArea)
	{
		// Fills outsideArea in place through the ref parameter. It returns false when the native
		// call fails.
		bool result = User32Imports.GetWindowRect(handle, ref outsideArea);
		if (result)
		{
			// The native call writes right and bottom where Width and Height are stored.
			outsideArea.Width -= outsideArea.X;
			outsideArea.Height -= outsideArea.Y;
		}

		return result;
	}

	/// <summary>
	/// Changes the position and dimensions of the specified window. For a top-level window, the position and dimensions are relative to the upper-left corner of the screen. For a child window, they are relative to the upper-left corner of the parent window's client area.
	/// </summary>
	/// <param name="handle"></param>
	/// <param name="putTo"></param>
	/// <param name="needRepaint"></param>
	/// <returns></returns>
	public static bool MoveWindow(IntPtr handle, Rectangle putTo, bool needRepaint)
	{
		// Unpacks the rectangle into the separate position and size arguments that the native
		// MoveWindow expects.
		return User32Imports.MoveWindow(handle, putTo.X, putTo.Y, putTo.Width, putTo.Height, needRepaint);
	}

	/// <summary>
	/// Sends the specified message to a window.
	/// </summary>
	/// <param name="handle"></param>
	/// <param name="nCode"></param>
	/// <param name="wParam"></param>
	/// <param name="lParam"></param>
	/// <returns></returns>
	public static IntPtr SendMessage(IntPtr handle, int nCode, IntPtr wParam, IntPtr lParam)
	{
		// The message id is passed on as uint. The call returns only after the target window
		// procedure has handled the message.
		return User32Imports.SendMessage(handle, (uint)nCode, wParam, lParam);
	}

	#endregion
}


/// <summary>
/// Restituisce le informazioni relativa all'applicazione corrente.
/// </summary>
internal sealed class AppInfo
{
	/// <summary>
	/// Every value below is exposed through a pair of overloaded methods, one that reads it and one
	/// that writes it, and none of them is validated.
	/// </summary>
	private object _tag;
	private LicenseManager _connection;
	private string _product;
	/// <summary>
	/// Read and written by the Title methods.
	/// </summary>
	private string _company;
	/// <summary>
	/// Read and written by the Edition methods.
	/// </summary>
	private LicenseEdition _protocol;

	/// <summary>
	/// Read and written by the HomePage methods.
	/// </summary>
	private Uri _endpoint;
	/// <summary>
	/// Read and written by the SupportUrl methods.
	/// </summary>
	private Uri _calibratorAssembly;
	private Version _productVersion;

	/// <summary>
	/// Inizializza la nuova configurazione.
	/// </summary>
	public AppInfo()
	{
	}

	/// <summary>
	/// Ottiene l'oggetto utilizzato per il contenimento delle informazioni relative all'applicazione.
	/// </summary>
	public object Tag()
	{
		return _tag;
	}

	/// <summary>
	/// Imposta l'oggetto utilizzato per il contenimento delle informazioni relative all'applicazione.
	/// </summary>
	public void Tag(object value)
	{
		_tag = value;
	}

	/// <summary>
	/// Ottiene la gestione della licenza per l'applicazione corrente.
	/// </summary>
	public LicenseManager License()
	{
		return _connection;
	}

	/// <summary>
	/// Configura la gestione della licenza per l'applicazione corrente.
	/// </summary>
	public void License(LicenseManager value)
	{
		_connection = value;
	}

	/// <summary>
	/// Ottiene il nome dell'applicazione.
	/// </summary>
	public string Product()
	{
		return _product;
	}

	/// <summary>
	/// Configura il nome dell'applicazione.
	/// </summary>
	public void Product(string value)
	{
		_product = value;
	}

	/// <summary>
	/// Ottiene il titolo dell'applicazione.
	/// </summary>
	public string Title()
	{
		return _company;
	}

	/// <summary>
	/// Configura il titolo dell'applicazione.
	/// </summary>
	public void Title(string value)
	{
		_company = value;
	}

	/// <summary>
	/// Ottiene l'edizione della licenza.
	/// </summary>
	public LicenseEdition Edition()
	{
		return _protocol;
	}

	/// <summary>
	/// Configura l'edizione della licenza.
	/// </summary>
	public void Edition(LicenseEdition value)
	{
		_protocol = value;
	}

	/// <summary>
	/// Ottiene l'indirizzo della pagina principale.
	/// </summary>
	public Uri HomePage()
	{
		return _endpoint;
	}

	/// <summary>
	/// Configura l'indirizzo della pagina principale.
	/// </summary>
	public void HomePage(Uri value)
	{
		_endpoint = value;
	}

	/// <summary>
	/// Ottiene l'indirizzo del supporto.
	/// </summary>
	public Uri SupportUrl()
	{
		return _calibratorAssembly;
	}

	/// <summary>
	/// Configura l'indirizzo del supporto.
	/// </summary>
	public void SupportUrl(Uri value)
	{
		_calibratorAssembly = value;
	}

	/// <summary>
	/// Ottiene la versione dell'applicazione.
	/// </summary>
	/// <returns>Versione dell'applicazione.</returns>
	public Version Version()
	{
		return _productVersion;
	}

	/// <summary>
	/// Configura la versione dell'applicazione.
	/// </summary>
	/// <param name="value"></param>
	public void Version(Version value)
	{
		_productVersion = value;
	}

	/// <summary>
	/// Istanzia un oggetto che utilizza le informazioni relative all'assembly di esecuzione.
	/// </summary>
	/// <returns>Oggetto con le proprietà ricavate dall'assembly di esecuzione.</returns>
	public static AppInfo CreateFromAssembly()
	{
		AppInfo info = new AppInfo();
		// GetEntryAssembly can return null, for example when the code is called from an unmanaged
		// host; in that case the assembly that holds AppInfo is used.
		Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly;
		AssemblyProductAttribute prod = assembly.GetCustomAttribute<AssemblyProductAttribute>();
		// Without an AssemblyProductAttribute, the product keeps its current value, which is null
		// on a fresh instance.
		info.Product(prod?.Product ?? info.Product());
		AssemblyFileVersionAttribute version = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
		// A missing or empty file version leaves Version null. A non-empty string that Version
		// cannot parse throws.
		if (version != null && !string.IsNullOrEmpty(version.Version))
		{
			info.Version(new Version(version.Version));
		}

		return info;
	}
}

