/*
 * Opens TCP connections to a fixed endpoint, given by IP address or host name, applying a connect
 * timeout and, after the first connection, an optional delay before each reconnect. Settings live
 * in volatile fields so changes from other threads are seen by the next connect. hasConnected
 * separates the first connect from reconnects and is cleared again when the session stops, and
 * errors close the current socket, aborting it when an exception is given.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class TcpSession : MessageSender
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EndPoint endPoint;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RequestOptions requestOptions;
	/// <summary>
	/// Validated against the request options whenever it is set, including at construction.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile int bufferSize;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile bool autoReconnect;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile int reconnectDelay;
	/// <summary>
	/// Connect timeout in milliseconds; -1 disables the limit.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile int timeout;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile RetryOptions logger;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Socket socket;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasConnected;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AsyncSessionHandler codec;

	public ReadOnlyMemory<byte>? GetSendPayload()
	{
		return requestOptions.GetSendPayload();
	}

    public ReadOnlyMemory<byte>? GetReceivePayload()
    {
        return requestOptions.GetReceivePayload();
    }

    public int GetPayloadLimit()
    {
        return requestOptions.GetPayloadLimit();
    }

    public int GetBufferSize()
	{
		return bufferSize;
	}

	public void SetBufferSize(int value)
	{
        ValidateBufferSize(value);
        bufferSize = value;
	}

	public bool IsAutoReconnect()
	{
		return autoReconnect;
	}

	public void SetAutoReconnect(bool value)
	{
		autoReconnect = value;
	}

	public int GetReconnectDelay()
	{
		return reconnectDelay;
	}

	public void SetReconnectDelay(int value)
	{
		ArgumentGuard.ValidateInRange(value, StringTable.Get(1156718909), 0, int.MaxValue);
		reconnectDelay = value;
	}

	public int GetTimeout()
	{
		return timeout;
	}

	public void SetTimeout(int value)
	{
		ArgumentGuard.ValidateInRange(value, StringTable.Get(1156718909), -1, int.MaxValue);
		timeout = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public RetryOptions Logger
	{
		get { return logger; }
		set { logger = value; }
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public AsyncSessionHandler Codec
	{
		get { return codec; }
		set { codec = value; }
	}

	private void ValidateBufferSize(int size)
	{
		// Only the validation's possible exception matters here; both computed outputs are
		// discarded.
		FrameStream.ValidateRequest(size, requestOptions.GetSendPayload(), requestOptions.GetReceivePayload(), requestOptions.GetPayloadLimit(), out int _, out bool _);
	}

	public TcpSession(IPAddress address, int port, RequestOptions options = null)
		: this(new IPEndPoint(address, port), options)
	{
	}

	public TcpSession(string host, int port, RequestOptions options = null)
		: this(new DnsEndPoint(host, port), options)
	{
	}

	private TcpSession(EndPoint remoteEndPoint, RequestOptions options)
	{
		ArgumentGuard.ValidateNotNull(remoteEndPoint, StringTable.Get(1156722142), false);
        // Copies the caller's options into a new object, so later changes to that object do not
        // reach the session; without options the payload limit defaults to 1.
        RequestOptions val = new RequestOptions();
        val.SetSendPayload(options?.GetSendPayload());
        val.SetReceivePayload(options?.GetReceivePayload());
        val.SetPayloadLimit(options?.GetPayloadLimit() ?? 1);
        requestOptions = val;
        bufferSize = 8192;
		// The default buffer size of 8192 is checked against the copied options, so unsuitable
		// options fail in the constructor.
		ValidateBufferSize(bufferSize);
		endPoint = remoteEndPoint;
		autoReconnect = true;
		reconnectDelay = 2000;
		timeout = 5000;
	}

	private protected override async ValueTask<FramedStream> ConnectAsync(CancellationToken cancellationToken)
	{
		// The first connect after construction or a stop runs immediately; later ones wait
		// reconnectDelay milliseconds, 2000 by default, or return null when auto reconnect is off.
		if (hasConnected)
		{
			if (!autoReconnect)
			{
				return null;
			}

			await Task.Delay(reconnectDelay, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}

		hasConnected = true;
		int num = timeout;
		FramedStream stream;
		if (num == -1)
		{
			stream = await ConnectOnceAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}
		else
		{
			using CancellationTokenSource triggerCancellationTokenSource = new CancellationTokenSource(num);
			try
			{
				using CancellationTokenSource composedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, triggerCancellationTokenSource.Token);
				// The linked token fires on either the caller's cancellation or the timer, for
				// example after 5000 ms with the default timeout.
				stream = await ConnectOnceAsync(composedCancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (OperationCanceledException ex) when (triggerCancellationTokenSource.IsCancellationRequested)
			{
				// The filter turns only a timer cancellation into a TimeoutException with the
				// default message and the cancellation as inner exception; a cancellation by the
				// caller passes through unchanged.
				TimeoutException template = new TimeoutException();
				throw new TimeoutException(template.Message, ex);
			}
		}

		return stream;
	}

	private protected override ValueTask OnError(Exception error)
	{
		if (socket != null)
		{
			// Any non-null error closes the socket abortively; the field is cleared so a later
			// error does not close it twice.
			SocketCloser.Close(socket, error != null);
			socket = null;
		}

		return default(ValueTask);
	}

	private protected override ValueTask InitializeAsync(CancellationToken cancellationToken)
	{
		// Shuts down only the sending direction of the current socket, if there is one, leaving
		// receiving open.
		socket?.Shutdown(SocketShutdown.Send);
		return default(ValueTask);
	}

	private protected override void OnStopped()
	{
		hasConnected = false;
	}
}
