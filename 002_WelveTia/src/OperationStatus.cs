/*
 * Records the outcome of an operation: a result code, a numeric error code, an exception and a
 * data type. Each setter raises Changed and stamps the time, but only when the value really
 * changes. Between BeginInit and EndInit the setters write to pending fields instead. The pending
 * getters and BuildResult read those fields, and the outermost EndInit commits them all with one
 * Changed event. ToPlcError builds a CommunicationException from the committed state and caches it
 * until the next change.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using Welrator.Advanced;
internal sealed class OperationStatus : IHasStatus, global::System.ComponentModel.ISupportInitialize
{
	public OperationStatus()
	{
	}

	/// <summary>
	/// A lock-free add: the compare-exchange repeats until no other thread has replaced the handler
	/// between the read and the swap.
	/// </summary>
	public void AddChangedHandler(EventHandler handler)
	{
		EventHandler eventHandler = this.changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// The same compare-and-retry loop as the add, using Delegate.Remove.
	/// </summary>
	public void RemoveChangedHandler(EventHandler handler)
	{
		EventHandler eventHandler = this.changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public ErrorCode2 GetResult()
	{
		return this.code;
	}

	public CommunicationException ToPlcError()
	{
		// The cached exception is cleared by RaiseChanged and by EndInit, so it always reflects
		// the latest committed values.
		if (this.plcError == null)
		{
			int num = this.errorCode;
			Exception exception = this.error;
			SocketException ex = exception as SocketException;
			// A SocketException supplies the code when errorCode is 0. A nonzero code without a
			// SocketException is wrapped in a new SocketException with that code. When both are
			// present, both are kept as they are.
			if (ex != null && num == 0)
			{
				num = ex.ErrorCode;
			}
			else if (ex == null && num != 0)
			{
				exception = new SocketException(num);
			}
			this.plcError = new CommunicationException(this.code, num, exception, this.dataType);
		}
		return this.plcError;
	}

	public Exception GetException()
	{
		return this.error;
	}

	public int GetErrorCode()
	{
		return this.errorCode;
	}

	public string GetMessage()
	{
		// Uses the committed values only, and adds the exception message after a separator.
		string text = OperationStatus.DescribeResult(this.code, this.errorCode, this.dataType);
		if (this.error != null)
		{
			text = text + StringTable.Get(1156723768) + this.error.Message;
		}
		return text;
	}

	OperationStatus IHasStatus.Status
	{
		get
		{
			return this;
		}
	}

	public DateTime GetTimestamp()
	{
		return this.timestamp;
	}

	public PlcTag GetDataType()
	{
		return this.dataType;
	}

	/// <summary>
	/// Returns the pending result while a batch is open, and otherwise the committed one; the other
	/// pending getters work the same way.
	/// </summary>
	internal ErrorCode2 GetEffectiveResult()
	{
		if (this.hasPending)
		{
			return this.pendingCode;
		}
		return this.code;
	}

	internal void SetResult(ErrorCode2 value)
	{
		// SavePending runs first so that the other pending fields start from their current
		// effective values before this one is overwritten. Inside a batch no event is raised.
		if (this.initializing)
		{
			this.SavePending();
			this.pendingCode = value;
			this.hasPending = true;
			return;
		}
		if (this.code != value)
		{
			this.code = value;
			this.RaiseChanged();
		}
	}

	/// <summary>
	/// Works like ToPlcError but prefers pending values and never caches the result.
	/// </summary>
	internal CommunicationException BuildResult()
	{
		int num = this.errorCode;
		Exception exception = this.error;
		if (this.hasPending)
		{
			num = this.pendingErrorCode;
			exception = this.pendingError;
		}
		SocketException ex = exception as SocketException;
		if (ex != null && num == 0)
		{
			num = ex.ErrorCode;
		}
		else if (ex == null && num != 0)
		{
			exception = new SocketException(num);
		}
		ErrorCode2 value = this.code;
		PlcTag tag = this.dataType;
		if (this.hasPending)
		{
			value = this.pendingCode;
			tag = this.pendingDataType;
		}
		return new CommunicationException(value, num, exception, tag);
	}

	internal Exception GetPendingException()
	{
		if (this.hasPending)
		{
			return this.pendingError;
		}
		return this.error;
	}

	internal void SetException(Exception value)
	{
		if (this.initializing)
		{
			this.SavePending();
			this.pendingError = value;
			this.hasPending = true;
			return;
		}
		if (this.error != value)
		{
			this.error = value;
			this.RaiseChanged();
		}
	}

	internal int GetPendingErrorCode()
	{
		if (this.hasPending)
		{
			return this.pendingErrorCode;
		}
		return this.errorCode;
	}

	internal void SetErrorCode(int value)
	{
		if (this.initializing)
		{
			this.SavePending();
			this.pendingErrorCode = value;
			this.hasPending = true;
			return;
		}
		if (this.errorCode != value)
		{
			this.errorCode = value;
			this.RaiseChanged();
		}
	}

	internal string GetMessageText()
	{
		ErrorCode2 value = this.code;
		int num = this.errorCode;
		PlcTag tag = this.dataType;
		if (this.hasPending)
		{
			value = this.pendingCode;
			num = this.pendingErrorCode;
			tag = this.pendingDataType;
		}
		return OperationStatus.DescribeResult(value, num, tag);
	}

	internal PlcTag GetPendingType()
	{
		if (this.hasPending)
		{
			return this.pendingDataType;
		}
		return this.dataType;
	}

	internal void SetDataType(PlcTag value)
	{
		if (this.initializing)
		{
			this.SavePending();
			this.pendingDataType = value;
			this.hasPending = true;
			return;
		}
		// Data types are compared by reference, so an equal but distinct instance still counts as
		// a change.
		if ((object)this.dataType != (object)value)
		{
			this.dataType = value;
			this.RaiseChanged();
		}
	}

	public static string Describe(ErrorCode2 value)
	{
		return OperationStatus.DescribeResult(value, 0);
	}

	public static string DescribeResult(ErrorCode2 value, int errorCode)
	{
		return OperationStatus.DescribeResult(value, errorCode, null);
	}

	/// <summary>
	/// Maps each result code to its message. InvalidTag includes the tag's address range when a tag
	/// is given. Success and Completed share one message. SocketError adds the system message for
	/// errorCode. Any unknown code is formatted with its integer value.
	/// </summary>
	public static string DescribeResult(ErrorCode2 value, int errorCode, PlcTag tag)
	{
		if (value == ErrorCode2.InvalidData)
		{
			return StringTable.Get(1156723744);
		}
		if (value == ErrorCode2.InvalidResponse)
		{
			return StringTable.Get(1156725756);
		}
		if (value == ErrorCode2.DeviceNotFound)
		{
			return StringTable.Get(1156725692);
		}
		if (value == ErrorCode2.DeviceError)
		{
			return StringTable.Get(1156725573);
		}
		if (value == ErrorCode2.NotSupported)
		{
			return StringTable.Get(1156725504);
		}
		if (value == ErrorCode2.ConnectionLost)
		{
			return StringTable.Get(1156725462);
		}
		if (value == ErrorCode2.InternalError)
		{
			return StringTable.Get(1156725474);
		}
		if (value == ErrorCode2.NotConnected)
		{
			return StringTable.Get(1156725389);
		}
		if (value == ErrorCode2.AccessDenied)
		{
			return StringTable.Get(1156725422);
		}
		if (value == ErrorCode2.InvalidTag)
		{
			if (tag == null)
			{
				return StringTable.Get(1156725371);
			}
			return string.Format(StringTable.Get(1156725253), tag.Create(), tag.GetLastRawData());
		}
		else
		{
			if (value == ErrorCode2.Success || value == ErrorCode2.Completed)
			{
				return StringTable.Get(1156725187);
			}
			if (value == ErrorCode2.Timeout)
			{
				return StringTable.Get(1156725231);
			}
			if (value == ErrorCode2.Aborted)
			{
				return StringTable.Get(1156725164);
			}
			if (value == ErrorCode2.ProtocolError)
			{
				return StringTable.Get(1156725109);
			}
			if (value == ErrorCode2.DeviceBusy)
			{
				return StringTable.Get(1156725035);
			}
			if (value == ErrorCode2.InvalidAddress)
			{
				return StringTable.Get(1156724866);
			}
			if (value == ErrorCode2.ConnectionRefused)
			{
				return StringTable.Get(1156724821);
			}
			if (value == ErrorCode2.SocketError)
			{
				return string.Format(StringTable.Get(1156724743), errorCode, new SocketException(errorCode).Message);
			}
			if (value == ErrorCode2.OutOfRange)
			{
				return StringTable.Get(1156726721);
			}
			if (value == ErrorCode2.Failed)
			{
				return StringTable.Get(1156726676);
			}
			if (value == ErrorCode2.InvalidArgument)
			{
				return StringTable.Get(1156726713);
			}
			if (value == ErrorCode2.Canceled)
			{
				return StringTable.Get(1156726645);
			}
			return string.Format(StringTable.Get(1156726590), (int)value);
		}
	}

	void global::System.ComponentModel.ISupportInitialize.BeginInit()
	{
		// Calls nest: each BeginInit raises the count, and only the matching last EndInit commits.
		this.initializing = true;
		Interlocked.Increment(ref this.initCount);
	}

	void global::System.ComponentModel.ISupportInitialize.EndInit()
	{
		// The outermost EndInit copies all four pending fields, which SavePending has filled, and
		// raises Changed once even if nothing differs. The finally block clears the batch flags
		// even when a handler throws.
		if (Interlocked.Decrement(ref this.initCount) == 0)
		{
			try
			{
				if (this.hasPending)
				{
					this.code = this.pendingCode;
					this.error = this.pendingError;
					this.errorCode = this.pendingErrorCode;
					this.dataType = this.pendingDataType;
					this.plcError = null;
					this.RaiseChanged();
				}
			}
			finally
			{
				this.hasPending = false;
				this.initializing = false;
			}
		}
	}

	/// <summary>
	/// The data type is added to the text only when one is set.
	/// </summary>
	public override string ToString()
	{
		if (this.dataType != null)
		{
			return string.Format(StringTable.Get(1156726503), (int)this.code, this.GetMessage(), this.dataType);
		}
		return string.Format(StringTable.Get(1156726414), (int)this.code, this.GetMessage());
	}

	/// <summary>
	/// Copies the committed and pending state, but not the Changed handlers or the batch counter
	/// and flag.
	/// </summary>
	internal OperationStatus Clone()
	{
		return new OperationStatus
		{
			hasPending = this.hasPending,
			timestamp = this.timestamp,
			plcError = this.plcError,
			code = this.code,
			pendingCode = this.pendingCode,
			error = this.error,
			pendingError = this.pendingError,
			errorCode = this.errorCode,
			pendingErrorCode = this.pendingErrorCode,
			dataType = this.dataType,
			pendingDataType = this.pendingDataType
		};
	}

	internal void CopyFrom(OperationStatus other)
	{
		// Overwrites every value field from the other status without raising Changed; handlers and
		// batch state stay as they were.
		ArgumentGuard.ValidateNotNull(other, StringTable.Get(1156722772), false);
		this.hasPending = other.hasPending;
		this.timestamp = other.timestamp;
		this.plcError = other.plcError;
		this.code = other.code;
		this.pendingCode = other.pendingCode;
		this.error = other.error;
		this.pendingError = other.pendingError;
		this.errorCode = other.errorCode;
		this.pendingErrorCode = other.pendingErrorCode;
		this.dataType = other.dataType;
		this.pendingDataType = other.pendingDataType;
	}

	protected void OnChanged(EventArgs e)
	{
		// A local copy stops a handler removed on another thread from becoming null between the
		// check and the call.
		EventHandler eventHandler = this.changed;
		if (eventHandler == null)
		{
			return;
		}
		eventHandler(this, e);
	}

	private void SavePending()
	{
		// The effective getters return pending values when a batch already holds them, so earlier
		// writes in the same batch are kept.
		this.pendingCode = this.GetEffectiveResult();
		this.pendingErrorCode = this.GetPendingErrorCode();
		this.pendingDataType = this.GetPendingType();
		this.pendingError = this.GetPendingException();
	}

	private void RaiseChanged()
	{
		// Every committed change drops the cached CommunicationException and records the local
		// time of the change.
		this.plcError = null;
		this.timestamp = DateTime.Now;
		this.OnChanged(EventArgs.Empty);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ErrorCode2 code;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CommunicationException plcError;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasPending;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int initCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool initializing;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Exception error;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ErrorCode2 pendingCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Exception pendingError;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int pendingErrorCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcTag pendingDataType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int errorCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime timestamp;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcTag dataType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EventHandler changed;
}
