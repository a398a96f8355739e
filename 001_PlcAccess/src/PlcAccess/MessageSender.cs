/*
 * Serializes outgoing byte payloads for one Rfc1006Transport through a ConcurrentQueue paired with
 * a SemaphoreSlim: each accepted entry is enqueued and the semaphore released once, so the count
 * tracks entries available to the writer. Start builds the queue, semaphore and FlushSource under
 * the sync lock and runs RunWriterAsync on the thread pool. Enqueue, TryEnqueue, SendAsync and
 * EnqueueCompletion all end in EnqueueEntry, which checks the same lock's state. A completion
 * entry is the last one accepted before writes are refused. StopAsync cancels the current
 * FlushSource and returns a task that awaits the writer and then tears the per-run state down.
 * Dispose and CloseAsync stop first, then dispose the connection unless leaveOpen is set.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal partial class MessageSender: IDisposable
	{
		private const int DefaultMaxBufferSize = 20971520;

		/// <summary>
		/// Guards the lifecycle flags and the swapping or nulling of queue, semaphore, writerTask
		/// and flushSource; every state check and change in this class goes through it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly object sync;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Rfc1006Transport connection;

		/// <summary>
		/// When true, Dispose and CloseAsync stop the sender but leave the connection undisposed;
		/// the internal constructor always sets it false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool leaveOpen;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func< CancellationToken, ValueTask > initializer;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func< CancellationToken, ValueTask > reconnectHandler;

		/// <summary>
		/// Volatile so it can be read and written without the lock; it starts at
		/// DefaultMaxBufferSize.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private volatile int maxBufferSize;

		/// <summary>
		/// True from Start until StopAsync; while false, OnWriteComplete returns early and
		/// StopAsync returns the stored stopTask.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool running;

		/// <summary>
		/// Never reset once set, so a sender that has a connection can be started only once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool used;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool disposed;

		/// <summary>
		/// Non-null from Start until ShutdownAsync finishes; EnqueueEntry and OnWriteComplete read
		/// null as not started or fully shut down.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Task writerTask;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FlushSource flushSource;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool flushPending;

		/// <summary>
		/// Starts as a completed task so StopAsync on a never-started sender, or a repeated
		/// StopAsync, returns at once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Task stopTask;

		/// <summary>
		/// Set by Start only when a connection exists and cleared once a final entry is queued;
		/// EnqueueEntry refuses entries while it is false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool writesAllowed;

		/// <summary>
		/// Picks which refusal message EnqueueEntry throws: set once a final entry has closed the
		/// queue to writes.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool closeRequested;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConcurrentQueue< QueuedEntry > queue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SemaphoreSlim semaphore;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AsyncRequestHandler< MessageSender > sendHandlers;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ReadQueue< MessageSender > receiveHandlers;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CloseHandlerChain< MessageSender > closeHandlers;

		public MessageSender( Rfc1006Transport connection, AsyncCallbackSettings options = null )
			: this()
		{
			Guard2.EnsureNotNull( connection, StringResources.GetString( -1445231115 ), false );

			// The transport must already report a TPDU size; a null from GetTpduSize makes
			// construction fail.
			if ( !connection.GetTpduSize().HasValue )
				throw new InvalidOperationException( StringResources.GetString( -1445231112 ) );

			this.connection = connection;
			// With no options, leaveOpen is false and reconnectHandler is null, so ReconnectAsync
			// returns a completed default ValueTask.
			this.leaveOpen = options?.GetEnabled() ?? false;
			this.reconnectHandler = options?.GetAsyncHandler();
		}

		internal MessageSender( Rfc1006Transport connection, Func< CancellationToken, ValueTask > init )
			: this()
		{
			Guard2.EnsureNotNull( connection, StringResources.GetString( -1445231115 ), false );
			Guard2.EnsureNotNull( init, StringResources.GetString( -1445231071 ), false );

			this.connection = connection;
			// Fixed to false, so disposing a sender built this way always disposes its connection.
			this.leaveOpen = false;
			this.initializer = init;
		}

		private protected MessageSender()
		{
			this.sync = new object();
			this.stopTask = Task.CompletedTask;
			this.maxBufferSize = DefaultMaxBufferSize;
		}

		public int GetMaxBufferSize()
		{
			return this.maxBufferSize;
		}

		/// <summary>
		/// Checks the value against the range 1 to int.MaxValue through Guard2.EnsureInRange before
		/// storing it.
		/// </summary>
		public void SetMaxBufferSize( int value )
		{
			Guard2.EnsureInRange<int>( value, StringResources.GetString( -1445218812 ), 1, int.MaxValue );

			this.maxBufferSize = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public AsyncRequestHandler< MessageSender > SendHandlers
		{
			get
			{
				return this.sendHandlers;
			}

			set
			{
				this.sendHandlers = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ReadQueue< MessageSender > ReceiveHandlers
		{
			get
			{
				return this.receiveHandlers;
			}

			set
			{
				this.receiveHandlers = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public CloseHandlerChain< MessageSender > CloseHandlers
		{
			get
			{
				return this.closeHandlers;
			}

			set
			{
				this.closeHandlers = value;
			}
		}

		/// <summary>
		/// Ensures array holds at least required elements, renting from the pool when it is null or
		/// too short. The rent size is the larger of required and twice the old length: a
		/// 16-element array that must hold 20 rents at least 32, and Rent may return more. Only the
		/// first used elements are copied; the old array goes back to the pool cleared, so the
		/// caller must drop any other reference to it.
		/// </summary>
		private static void GrowBuffer< T >(
			ArrayPool< T > buff,
			ref T[] array,
			int used,
			int required )
		{
			if ( array == null || array.Length < required )
			{
				T[] newBuff = buff.Rent( Math.Max( required, ( array?.Length ?? 0 ) * 2 ) );

				if ( array != null )
				{
					var span = new Span< T >( array );
					span.Slice( 0, used ).CopyTo( newBuff );

					buff.Return( array, clearArray: true );
				}

				array = newBuff;
			}
		}

		private static async ValueTask DrainAsync(
			ConcurrentQueue< QueuedEntry > queue,
			SemaphoreSlim requests,
			Exception e )
		{
			// Each pass takes one semaphore count without waiting and then one entry, keeping
			// count and queue paired; the loop ends when either is exhausted, and every drained
			// handler receives e.
			while ( requests.Wait( 0 ) && queue.TryDequeue( out QueuedEntry tmp ) )
			{
				try
				{
					if ( tmp.Handler != null )
						await tmp.Handler( e ).ConfigureAwait( false );
				}
				catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
				{
					continue;
				}
			}
		}

		public void Start()
		{
			try
			{
				OnStarting();

				if ( this.initializer == null )
					Guard.Ignore( this );

				lock ( this.sync )
				{
					// Refuses a disposed sender, one still running or whose previous shutdown has
					// not cleared writerTask, and one whose connection was already used.
					if ( this.disposed )
						throw new ObjectDisposedException( GetType().FullName );
					else if ( this.running || this.writerTask != null )
						throw new InvalidOperationException();
					else if ( this.connection != null && this.used )
						throw new InvalidOperationException( StringResources.GetString( -1445231047 ) );

					// A sender without a connection starts with writes disallowed, so EnqueueEntry
					// refuses every entry.
					this.writesAllowed = this.connection != null;
					this.closeRequested = false;
					// A fresh queue, a semaphore at zero and a new FlushSource are needed each run
					// because ShutdownAsync disposes and nulls the previous ones.
					this.queue = new ConcurrentQueue< QueuedEntry >();
					this.semaphore = new SemaphoreSlim( 0 );
					this.flushSource = new FlushSource();
					this.flushPending = false;

					this.writerTask = AsyncUtil.RunOnThreadPool( this.RunWriterAsync );
					this.running = true;
					this.used = true;
				}
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public Task StopAsync()
		{
			try
			{
				FlushSource cts;
				Task result;

				lock ( this.sync )
				{
					// Repeated or early calls share the stored task instead of starting a second
					// shutdown.
					if ( !this.running )
						return this.stopTask;

					this.running = false;

					cts = this.flushSource;

					// The shutdown task is created and stored inside the lock, so concurrent
					// callers all get the same one.
					result = this.stopTask = this.ShutdownAsync( this.writerTask );
				}

				// cts was captured under the lock because OnWriteComplete and ShutdownAsync
				// replace or null the field; cancelling outside the lock keeps token callbacks
				// from running while sync is held.
				cts.Cancel();

				return result;
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public void Dispose()
		{
			// Setting disposed first makes a racing Start throw ObjectDisposedException.
			lock ( this.sync )
				this.disposed = true;

			this.Dispose2( true );

			GC.SuppressFinalize( this );
		}

		public async ValueTask CloseAsync()
		{
			lock ( this.sync )
				this.disposed = true;

			// Awaits StopAsync and the connection's DisposeAsync; the following Dispose2(false)
			// does nothing in this class.
			await this.DisposeAsyncCore()
				.ConfigureAwait( false );

			this.Dispose2( false );

			GC.SuppressFinalize( this );
		}

		public void OnWriteComplete()
		{
			try
			{
				FlushSource previousAct;

				lock( this.sync )
				{
					// Throws if never started or already shut down, and does nothing unless
					// running with a flush pending.
					if ( this.writerTask == null )
						throw new InvalidOperationException();
					else if ( !this.running )
						return;
					else if ( !this.flushPending )
						return;

					previousAct = this.flushSource;
					this.flushPending = false;

					// A new FlushSource is installed before the old one is cancelled outside the
					// lock, so code waiting on the old token is released while later waits get a
					// fresh token.
					this.flushSource = new FlushSource();
				}

				previousAct.Cancel();
				previousAct.Release();
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public void Enqueue( ReadOnlyMemory< byte > payload, Func< Exception, ValueTask > handler )
		{
			try
			{
				// Throws InvalidOperationException when the sender is not started, is shut down or
				// refuses writes; TryEnqueue returns false in those cases instead.
				this.EnqueueCore( payload, handler, true );
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public bool TryEnqueue( ReadOnlyMemory< byte > payload, Func< Exception, ValueTask > handler )
		{
			try
			{
				return this.EnqueueCore( payload, handler, false );
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public Task SendAsync( ReadOnlyMemory< byte > payload )
		{
			try
			{
				// RunContinuationsAsynchronously keeps code awaiting the returned task from
				// running inline on the thread that invokes the handler.
				var request = new TaskCompletionSource< object >( TaskCreationOptions.RunContinuationsAsynchronously );

				this.Enqueue( payload,
					e =>
					{
						// A null exception completes the task; any other exception faults it.
						if ( e == null )
							request.SetResult( null );
						else
							request.SetException( e );

						return default;
					} );

				return request.Task;
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		public void EnqueueCompletion( Func< Exception, ValueTask > handler )
		{
			try
			{
				// Queues a final entry with no payload; once accepted, EnqueueEntry refuses
				// further writes, so its handler comes after every earlier entry in queue order.
				this.EnqueueEntry( QueuedEntry.CreateCompletion( handler ), true );
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		protected virtual void Dispose2( bool disposing )
		{
			if ( disposing )
			{
				// Blocks the calling thread until the writer has finished and its state is torn
				// down.
				StopAsync()
				.GetAwaiter()
				.GetResult();

				if ( !this.leaveOpen && null != this.connection )
					this.connection.Dispose();
			}
		}

		protected virtual async ValueTask DisposeAsyncCore()
		{
			await this.StopAsync()
				.ConfigureAwait( false );

			if ( !this.leaveOpen && null != this.connection )
				await this.connection.DisposeAsync()
					.ConfigureAwait( false );
		}

		private protected virtual void OnStarting()
		{
		}

		private protected virtual void OnStarted()
		{
		}

		private protected virtual ValueTask< Rfc1006Transport > ConnectAsync( CancellationToken token )
		{
			return default;
		}

		private protected virtual ValueTask HandleErrorAsync( Exception error )
		{
			return default;
		}

		private protected virtual ValueTask ReconnectAsync( CancellationToken token )
		{
			// Falls back to a completed default ValueTask when no reconnect handler was supplied.
			return this.reconnectHandler?.Invoke( token ) ?? default;
		}

		private bool EnqueueCore( ReadOnlyMemory< byte > payload, Func< Exception, ValueTask > handler, bool throwOnFailure )
		{
			QueuedEntry tmp = new QueuedEntry( payload, true, handler );

			return this.EnqueueEntry( tmp, throwOnFailure );
		}

		private bool EnqueueEntry( QueuedEntry entry, bool throwOnFailure )
		{
			lock ( this.sync )
			{
				if ( this.writerTask == null )
				{
					if ( throwOnFailure )
						throw new InvalidOperationException();

					return false;
				}
				else if ( !this.writesAllowed )
				{
					if ( throwOnFailure )
						throw new InvalidOperationException( this.closeRequested ? StringResources.GetString( -1445230908 ) : StringResources.GetString( -1445230970 ) );

					return false;
				}

				// Enqueue and Release happen together under sync so the semaphore count never gets
				// ahead of the queue.
				this.queue.Enqueue( entry );

				this.semaphore.Release();

				// Checked after enqueuing, so the final entry itself is accepted and only later
				// entries are refused.
				if ( entry.IsFinalEntry() )
				{
					this.writesAllowed = false; //disallow writes
					this.closeRequested = true;
				}

				return true;
			}
		}

		private async Task ShutdownAsync( Task writer )
		{
			try
			{
				// Waits for the writer to finish before its queue, semaphore and FlushSource are
				// disposed or nulled.
				await writer.ConfigureAwait( false );

				lock ( this.sync )
				{
					this.queue = null;

					this.semaphore.Dispose();
					this.semaphore = null;
					// Clearing writerTask under the lock is what lets a later Start pass its
					// checks.
					this.writerTask = null;

					// Release defers disposing the token source if a Cancel is still in progress.
					this.flushSource.Release();
					this.flushSource = null;
				}
			}
			catch ( Exception ex ) when ( ExceptionExtensions.FailFastOnOutOfMemory( ex ) )
			{
				throw;
			}
		}

		/// <summary>
		/// One queue item: a payload with its callback, a final completion marker from
		/// CreateCompletion, or a flush marker from CreateFlushMarker; the marker constructor
		/// chains to this(), leaving the payload empty.
		/// </summary>
		private readonly struct QueuedEntry
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly ReadOnlyMemory< byte > payload;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly bool hasCopy;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly Func< Exception, ValueTask > handler;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly bool isFinal;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly bool isFlush;

			public QueuedEntry( ReadOnlyMemory< byte > payload, bool hasCopy, Func< Exception, ValueTask > handler )
			{
				this.payload = payload;
				this.hasCopy = hasCopy;
				this.handler = handler;
				this.isFinal = false;
				this.isFlush = false;
			}

			private QueuedEntry( bool isFinal, bool isFlush, Func< Exception, ValueTask > handler )
				: this()
			{
				this.isFinal = isFinal;
				this.isFlush = isFlush;
				this.handler = handler;
			}

			public static QueuedEntry CreateFlushMarker()
			{
				var tmp = new QueuedEntry( false, true, null );

				return tmp;
			}

			public ReadOnlyMemory< byte > GetPayload()
			{
				return this.payload;
			}

			public bool HasCopy()
			{
				return this.hasCopy;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Func< Exception, ValueTask > Handler
			{
				get
				{
					return this.handler;
				}
			}

			public bool IsFinalEntry()
			{
				return this.isFinal;
			}

			public bool IsFlushEntry()
			{
				return this.isFlush;
			}

			public static QueuedEntry CreateCompletion( Func< Exception, ValueTask > handler )
			{
				var tmp = new QueuedEntry( true, false, handler );

				return tmp;
			}
		}

		/// <summary>
		/// Wraps a CancellationTokenSource so Cancel and Release can race without disposing the
		/// source mid-cancel. Cancel sets cancelling under the lock and calls CancelSafely outside
		/// it; a Release arriving meanwhile only sets releaseRequested, and Cancel's finally block
		/// then disposes the source. After a release, or once one is requested, Cancel does
		/// nothing.
		/// </summary>
		private sealed class FlushSource
		{
			private readonly object sync = new object();

			private readonly CancellationTokenSource source;

			private readonly CancellationToken token;

			private bool cancelling;

			private bool releaseRequested;

			private bool released;

			public FlushSource()
			{
				this.source = new CancellationTokenSource();
				// The token is cached here so it can still be handed out after the source is
				// disposed, when reading source.Token would throw.
				this.token = this.source.Token;
			}

			public CancellationToken GetToken()
			{
				return this.token;
			}

			public void Cancel()
			{
				lock ( this.sync )
				{
					if ( this.released || this.releaseRequested || this.cancelling )
						return;

					this.cancelling = true;
				}

				try
				{
					CancellationExtensions.CancelSafely( this.source );
				}
				finally
				{
					lock ( this.sync )
					{
						this.cancelling = false;

						if ( this.releaseRequested )
							this.DisposeSource();
					}
				}
			}

			public void Release()
			{
				lock ( this.sync )
				{
					if ( this.cancelling )
					{
						this.releaseRequested = true;

						return;
					}

					this.DisposeSource();
				}
			}

			private void DisposeSource()
			{
				// Makes disposal happen once even if Release is called again.
				if ( !this.released )
				{
					this.released = true;

					this.source.Dispose();
				}
			}
		}
	}
}
