/*
 * Queues byte messages, each with an optional completion callback, and hands them to a background
 * run task that writes them to a FramedStream. Producers call Enqueue under _syncRoot, which adds
 * a QueuedMessage to a ConcurrentQueue and releases one SemaphoreSlim permit per item. Start
 * builds fresh queue, semaphore and cancellation state and launches RunAsync. StopAsync cancels
 * the current CancelScope and returns a task that clears that state once the run task ends.
 * FlushPending swaps in a new CancelScope, and Complete enqueues a terminal message after which no
 * further sends are accepted.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

internal partial class MessageSender : IDisposable
{
	/// <summary>
	/// One queue entry, of one of three kinds: a payload with a callback, a flush marker with no
	/// payload or callback, or a terminal marker carrying only a callback.
	/// </summary>
	private readonly struct QueuedMessage
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ReadOnlyMemory<byte> _payload;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool _shouldCopy;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<Exception, ValueTask> _callback;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool _isTerminal;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool _isFlushOnly;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Func<Exception, ValueTask> Callback => _callback;

		public QueuedMessage(ReadOnlyMemory<byte> payload, bool shouldCopy, Func<Exception, ValueTask> callback)
		{
			_payload = payload;
			_shouldCopy = shouldCopy;
			_callback = callback;
			_isTerminal = false;
			_isFlushOnly = false;
		}

		private QueuedMessage(bool isTerminal, bool isFlushOnly, Func<Exception, ValueTask> callback)
		{
			// Zeroes every field first, so marker entries have an empty payload and _shouldCopy
			// false before the three given values are set.
			this = default(QueuedMessage);
			_isTerminal = isTerminal;
			_isFlushOnly = isFlushOnly;
			_callback = callback;
		}

		public static QueuedMessage CreateFlushMarker()
		{
			return new QueuedMessage(isTerminal: false, isFlushOnly: true, null);
		}

		public ReadOnlyMemory<byte> GetPayload()
		{
			return _payload;
		}

		public bool ShouldCopy()
		{
			return _shouldCopy;
		}

		public static QueuedMessage CreateTerminal(Func<Exception, ValueTask> callback)
		{
			return new QueuedMessage(isTerminal: true, isFlushOnly: false, callback);
		}

		public bool IsTerminal()
		{
			return _isTerminal;
		}

		public bool IsFlushOnly()
		{
			return _isFlushOnly;
		}
	}

	/// <summary>
	/// Wraps a CancellationTokenSource so that cancelling and releasing it can race without the
	/// source being disposed while it is still cancelling.
	/// </summary>
	private sealed class CancelScope
	{
		private readonly CancellationTokenSource _source;

		private readonly CancellationToken _token;

		private readonly object _sync = new object();

		private bool _cancelling;

		private bool _releaseRequested;

		private bool _released;

		public CancellationToken GetToken()
		{
			return _token;
		}

		public CancelScope()
		{
			_source = new CancellationTokenSource();
			_token = _source.Token;
		}

		/// <summary>
		/// Does nothing if the scope is already cancelling or its release was requested or done, so
		/// the source is cancelled at most once at a time and never after disposal.
		/// </summary>
		public void Cancel()
		{
			lock (_sync)
			{
				if (_released || _releaseRequested || _cancelling)
				{
					return;
				}
				_cancelling = true;
			}
			try
			{
				CancellationExtensions.CancelQuietly(_source);
			}
			finally
			{
				lock (_sync)
				{
					_cancelling = false;
					// If Release arrived while the source was cancelling, the disposal it deferred
					// happens here, once cancelling has finished.
					if (_releaseRequested)
					{
						DisposeSource();
					}
				}
			}
		}

		/// <summary>
		/// While a Cancel is running, disposal is only recorded and left to that Cancel's finally
		/// block, otherwise the source is disposed at once.
		/// </summary>
		public void Release()
		{
			lock (_sync)
			{
				if (_cancelling)
				{
					_releaseRequested = true;
				}
				else
				{
					DisposeSource();
				}
			}
		}

		private void DisposeSource()
		{
			if (!_released)
			{
				_released = true;
				_source.Dispose();
			}
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object _syncRoot;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile int _maxBufferSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FramedStream _transport;

	/// <summary>
	/// When true, the transport is left undisposed by Dispose and DisposeAsync.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool _leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<CancellationToken, ValueTask> _connectCallback;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<CancellationToken, ValueTask> _initializer;

	/// <summary>
	/// StopAsync clears this at once, while _runTask stays set until CleanUpAsync has awaited the
	/// run task.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _running;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _hasStarted;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _disposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Task _runTask;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CancelScope _cancelScope;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _cancelPending;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Task _stopTask;

	/// <summary>
	/// Cleared by a terminal message, with _completed set, so Enqueue can report which case
	/// rejected a send.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _accepting;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _completed;

	/// <summary>
	/// The semaphore count tracks the queued entries, because each Enqueue releases exactly one
	/// permit.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ConcurrentQueue<QueuedMessage> _queue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SemaphoreSlim _signal;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AsyncEventHandler<MessageSender> _readHook;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AsyncDataHandler<MessageSender> _writeHook;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AsyncErrorHandler<MessageSender> _errorHook;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public AsyncEventHandler<MessageSender> ReadHook
	{
		get
		{
			return _readHook;
		}
		set
		{
			_readHook = value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public AsyncDataHandler<MessageSender> WriteHook
	{
		get
		{
			return _writeHook;
		}
		set
		{
			_writeHook = value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public AsyncErrorHandler<MessageSender> ErrorHook
	{
		get
		{
			return _errorHook;
		}
		set
		{
			_errorHook = value;
		}
	}

	public MessageSender(FramedStream transport, ChannelOptions options = null)
		: this()
	{
		ArgumentGuard.ValidateNotNull(transport, StringTable.aqh(1156715202), false);
		// The transport must report a maximum frame size; otherwise construction fails.
		if (!transport.GetMaxFrameSize().HasValue)
		{
			throw new InvalidOperationException(StringTable.aqh(1156715213));
		}
		_transport = transport;
		_leaveOpen = options?.LeaveOpen() ?? false;
		_initializer = options?.Initializer();
	}

	internal MessageSender(FramedStream transport, Func<CancellationToken, ValueTask> connectCallback)
		: this()
	{
		ArgumentGuard.ValidateNotNull(transport, StringTable.aqh(1156715202), false);
		ArgumentGuard.ValidateNotNull(connectCallback, StringTable.aqh(1156715158), false);
		_transport = transport;
		_leaveOpen = false;
		_connectCallback = connectCallback;
	}

	private protected MessageSender()
	{
		_syncRoot = new object();
		_stopTask = Task.CompletedTask;
		// 20971520 is 20 × 1024 × 1024, the default until SetMaxBufferSize changes it.
		_maxBufferSize = 20971520;
	}

	/// <summary>
	/// Grows a pooled array so it holds at least required items, keeping its first count items. For
	/// example, length 16, count 10 and required 20 rents Math.Max(20, 32) = 32 (or more from the
	/// pool), copies 10 items and returns the old array cleared.
	/// </summary>
	private static void EnsureCapacity<T>(ArrayPool<T> pool, ref T[] buffer, int count, int required)
	{
		if (buffer == null || buffer.Length < required)
		{
			T[] array = pool.Rent(Math.Max(required, (buffer?.Length ?? 0) * 2));
			if (buffer != null)
			{
				Span<T> span = buffer.AsSpan();
				span.Slice(0, count).CopyTo(array);
				pool.Return(buffer, true);
			}
			buffer = array;
		}
	}

	/// <summary>
	/// Completes leftover entries with the given error. Each round takes one permit without waiting
	/// and then one item, and it stops when either is missing. Exceptions from a callback that pass
	/// the filter are swallowed, so the remaining callbacks still run.
	/// </summary>
	private static async ValueTask DrainQueueAsync(ConcurrentQueue<QueuedMessage> queue, SemaphoreSlim signal, Exception error)
	{
		while (signal.Wait(0) && queue.TryDequeue(out QueuedMessage message))
		{
			try
			{
				if (message.Callback != null)
				{
					await message.Callback(error).ConfigureAwait(false);
				}
			}
			catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
			{
			}
		}
	}

	public int GetMaxBufferSize()
	{
		return _maxBufferSize;
	}

	public void SetMaxBufferSize(int value)
	{
		// Accepts 1 through int.MaxValue, so zero and negative sizes are rejected.
		ArgumentGuard.ValidateInRange(value, StringTable.aqh(1156718909), 1, int.MaxValue);
		_maxBufferSize = value;
	}

	public void Start()
	{
		// Each catch filter in this class calls ExceptionFilters.FailFastIfOutOfMemory and then
		// yields false, so the catch block never runs and the exception propagates.
		try
		{
			OnStarting();
			if (_connectCallback == null)
			{
				Sink.Consume(this);
			}
			lock (_syncRoot)
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(GetType().FullName);
				}
				// A second Start while running, or before the previous stop's cleanup has cleared
				// _runTask, is refused.
				if (_running || _runTask != null)
				{
					throw new InvalidOperationException();
				}
				// With a transport, a sender can be started only once in its lifetime, even after
				// it has been stopped.
				if (_transport != null && _hasStarted)
				{
					throw new InvalidOperationException(StringTable.aqh(1156715150));
				}
				// Without a transport, Enqueue rejects every message, because _accepting stays
				// false.
				_accepting = _transport != null;
				_completed = false;
				_queue = new ConcurrentQueue<QueuedMessage>();
				_signal = new SemaphoreSlim(0);
				_cancelScope = new CancelScope();
				_cancelPending = false;
				_runTask = AsyncHelper.StartOnThreadPool(RunAsync);
				_running = true;
				_hasStarted = true;
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public Task StopAsync()
	{
		try
		{
			CancelScope scope;
			Task task;
			lock (_syncRoot)
			{
				if (!_running)
				{
					// Repeated stops return the same task, which is Task.CompletedTask if the
					// sender was never started.
					return _stopTask;
				}
				_running = false;
				scope = _cancelScope;
				task = _stopTask = CleanUpAsync(_runTask);
			}
			// Cancelled outside the lock, so CancelScope's own locking never runs while _syncRoot
			// is held.
			scope.Cancel();
			return task;
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public void Dispose()
	{
		lock (_syncRoot)
		{
			_disposed = true;
		}
		// Blocks until StopAsync's cleanup finishes, then disposes the transport unless _leaveOpen
		// is set.
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	public async ValueTask DisposeAsync()
	{
		lock (_syncRoot)
		{
			_disposed = true;
		}
		// ShutdownAsync stops and disposes asynchronously, and ReleaseResources(false) then does
		// nothing in this class.
		await ShutdownAsync().ConfigureAwait(false);
		ReleaseResources(false);
		GC.SuppressFinalize(this);
	}

	public void FlushPending()
	{
		try
		{
			CancelScope scope;
			lock (_syncRoot)
			{
				// Throws before the first Start and after cleanup has finished.
				if (_runTask == null)
				{
					throw new InvalidOperationException();
				}
				// Acts only while running and only when _cancelPending has been set; otherwise it
				// returns without a flush.
				if (!_running || !_cancelPending)
				{
					return;
				}
				scope = _cancelScope;
				_cancelPending = false;
				// The fresh scope is stored under the lock before the old one is cancelled, so
				// later reads of _cancelScope get an uncancelled token.
				_cancelScope = new CancelScope();
			}
			scope.Cancel();
			scope.Release();
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public void Send(ReadOnlyMemory<byte> buffer, Func<Exception, ValueTask> callback)
	{
		try
		{
			// Messages from Send are queued with shouldCopy true.
			Enqueue(buffer, callback, throwIfRejected: true);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public bool TrySend(ReadOnlyMemory<byte> buffer, Func<Exception, ValueTask> callback)
	{
		try
		{
			return Enqueue(buffer, callback, throwIfRejected: false);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public Task SendAsync(ReadOnlyMemory<byte> buffer)
	{
		try
		{
			// RunContinuationsAsynchronously keeps awaiting code from running inline inside the
			// callback. The task completes with a null result when the callback receives no
			// exception, and faults with the exception it receives otherwise.
			TaskCompletionSource<object> completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
			Send(buffer, error =>
			{
				if (error != null)
				{
					completion.SetException(error);
				}
				else
				{
					completion.SetResult(null);
				}
				return default(ValueTask);
			});
			return completion.Task;
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	public void Complete(Func<Exception, ValueTask> callback)
	{
		try
		{
			// After this succeeds, Enqueue rejects every later message as completed.
			Enqueue(QueuedMessage.CreateTerminal(callback), true);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	protected virtual void ReleaseResources(bool disposing)
	{
		if (disposing)
		{
			StopAsync().GetAwaiter().GetResult();
			if (!_leaveOpen)
			{
				_transport?.Dispose();
			}
		}
	}

	protected virtual async ValueTask ShutdownAsync()
	{
		await StopAsync().ConfigureAwait(false);
		if (!_leaveOpen && _transport != null)
		{
			await _transport.DisposeAsync().ConfigureAwait(false);
		}
	}

	private protected virtual void OnStarting()
	{
	}

	private protected virtual void OnStopped()
	{
	}

	private protected virtual ValueTask<FramedStream> ConnectAsync(CancellationToken cancellationToken)
	{
		return default(ValueTask<FramedStream>);
	}

	private protected virtual ValueTask OnError(Exception error)
	{
		return default(ValueTask);
	}

	private protected virtual ValueTask InitializeAsync(CancellationToken cancellationToken)
	{
		// With no initializer from ChannelOptions, this returns an already completed ValueTask.
		return _initializer?.Invoke(cancellationToken) ?? default(ValueTask);
	}

	private bool Enqueue(ReadOnlyMemory<byte> buffer, Func<Exception, ValueTask> callback, bool throwIfRejected)
	{
		return Enqueue(new QueuedMessage(buffer, true, callback), throwIfRejected);
	}

	/// <summary>
	/// Takes _syncRoot so that the accept check, the enqueue and the permit release happen as one
	/// step against Start, Complete and CleanUpAsync.
	/// </summary>
	private bool Enqueue(QueuedMessage message, bool throwIfRejected)
	{
		lock (_syncRoot)
		{
			if (_runTask == null)
			{
				if (throwIfRejected)
				{
					throw new InvalidOperationException();
				}
				return false;
			}
			if (!_accepting)
			{
				if (throwIfRejected)
				{
					throw new InvalidOperationException(_completed ? StringTable.aqh(1156715057) : StringTable.aqh(1156715127));
				}
				return false;
			}
			_queue.Enqueue(message);
			// One permit per entry lets the consumer wait on the semaphore for each message.
			_signal.Release();
			if (message.IsTerminal())
			{
				_accepting = false;
				_completed = true;
			}
			return true;
		}
	}

	private async Task CleanUpAsync(Task runTask)
	{
		try
		{
			// If the run task throws, the exception surfaces through the stop task and the reset
			// below does not run.
			await runTask.ConfigureAwait(false);
			lock (_syncRoot)
			{
				_queue = null;
				_signal.Dispose();
				_signal = null;
				_runTask = null;
				// If a Cancel is still in progress on this scope, disposing its source waits until
				// that Cancel finishes.
				_cancelScope.Release();
				_cancelScope = null;
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}
}
