/*
 * Tracks the status of a device connection and models a device array of unsigned 32-bit values.
 * PlcStatus holds a status code, a socket error code, an exception and a data type. It turns them
 * into message text and a cached PlcException, and notifies subscribers only when a value really
 * changes. Between BeginInit and EndInit its setters only stage pending values, which the
 * Effective getters expose and EndInit commits with one change notice. PlcDWordArray reads and
 * writes whole arrays through a PlcDeviceConnection, mirroring the results into its own Value
 * buffer.
 */
using System;
using System.Threading;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class PlcStatus : IDescribable, global::System.ComponentModel.ISupportInitialize
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcStatusCode code;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcException exception;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool hasPending;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private int initCount;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool isInitializing;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.Exception error;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcStatusCode pendingCode;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.Exception pendingError;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private int pendingErrorCode;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcType pendingType;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private int errorCode;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private DateTime timestamp;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcType type;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private EventHandler changed;

		public PlcStatus()
		{
		}

		/// <summary>
		/// Combines the handler in a compare-and-swap loop. If another thread replaced the list
		/// after it was read, CompareExchange returns that newer list and the combine is retried on
		/// it, so no concurrent subscription is lost.
		/// </summary>
		public void AddChanged(EventHandler value)
		{
			EventHandler current = this.changed;
			EventHandler original;
			do
			{
				original = current;
				EventHandler combined = (EventHandler)global::System.Delegate.Combine(original, value);
				current = global::System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changed, combined, original);

			} while ((object)current != (object)original);
		}

		/// <summary>
		/// Uses the same retry loop as AddChanged. Removing a handler that is not subscribed
		/// returns the same list, so the swap succeeds and the loop ends after one pass.
		/// </summary>
		public void RemoveChanged(EventHandler value)
		{
			EventHandler current = this.changed;
			EventHandler original;
			do
			{
				original = current;
				EventHandler remaining = (EventHandler)global::System.Delegate.Remove(original, value);
				current = global::System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changed, remaining, original);

			} while ((object)current != (object)original);
		}

		public PlcStatusCode GetCode()
		{
			return this.code;
		}

		/// <summary>
		/// Builds the exception once and returns the cached object until the next committed change.
		/// </summary>
		public PlcException GetException()
		{
			if (this.exception == null)
			{
				int socketErrorCode = this.errorCode;
				global::System.Exception innerException = this.error;
				global::System.Net.Sockets.SocketException socketException = innerException as global::System.Net.Sockets.SocketException;
				// Reconciles the code with the stored error. A SocketException supplies the code
				// when none is set. A non-zero code with no SocketException becomes a new
				// SocketException that replaces the stored error as the inner exception: for
				// example, errorCode 5 with an IOException gives an inner SocketException(5).
				if (socketException != null && socketErrorCode == 0)
				{
					socketErrorCode = socketException.ErrorCode;
				}
				else if (socketException == null && socketErrorCode != 0)
				{
					innerException = new global::System.Net.Sockets.SocketException(socketErrorCode);
				}
				this.exception = new PlcException(this.code, socketErrorCode, innerException, this.type);
			}
			return this.exception;
		}

		public global::System.Exception GetError()
		{
			return this.error;
		}

		public int GetErrorCode()
		{
			return this.errorCode;
		}

		public string GetText()
		{
			string text = global::PlcAccess.PlcStatus.GetText(this.code, this.errorCode, this.type);
			if (this.error != null)
			{
				// Appends the stored error's message after the status text.
				text = text + StringResources.GetString(-1445224072) + this.error.Message;
			}
			return text;
		}

		global::PlcAccess.PlcStatus IDescribable.Status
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

		public PlcType GetPlcType()
		{
			return this.type;
		}

		/// <summary>
		/// The Effective getters return the staged value during initialization and the committed
		/// one otherwise, so code inside a BeginInit/EndInit block sees its own writes.
		/// </summary>
		internal PlcStatusCode GetEffectiveCode()
		{
			if (this.hasPending)
			{
				return this.pendingCode;
			}
			return this.code;
		}

		internal void SetCode(PlcStatusCode value)
		{
			// While initializing, the value is only staged. SavePending first fills every pending
			// field from the current effective state, so fields not set in this block keep their
			// values at EndInit.
			if (this.isInitializing)
			{
				this.SavePending();
				this.pendingCode = value;
				this.hasPending = true;
				return;
			}
			// Outside initialization, setting an equal value raises no notice.
			if (this.code != value)
			{
				this.code = value;
				this.RaiseChanged();
			}
		}

		/// <summary>
		/// Unlike GetException, this builds a new, uncached exception on every call from the
		/// effective values, applying the same socket code reconciliation.
		/// </summary>
		internal PlcException GetEffectiveException()
		{
			int socketErrorCode = this.errorCode;
			global::System.Exception innerException = this.error;
			if (this.hasPending)
			{
				socketErrorCode = this.pendingErrorCode;
				innerException = this.pendingError;
			}
			global::System.Net.Sockets.SocketException socketException = innerException as global::System.Net.Sockets.SocketException;
			if (socketException != null && socketErrorCode == 0)
			{
				socketErrorCode = socketException.ErrorCode;
			}
			else if (socketException == null && socketErrorCode != 0)
			{
				innerException = new global::System.Net.Sockets.SocketException(socketErrorCode);
			}
			PlcStatusCode statusCode = this.code;
			PlcType plcType = this.type;
			if (this.hasPending)
			{
				statusCode = this.pendingCode;
				plcType = this.pendingType;
			}
			return new PlcException(statusCode, socketErrorCode, innerException, plcType);
		}

		internal global::System.Exception GetEffectiveError()
		{
			if (this.hasPending)
			{
				return this.pendingError;
			}
			return this.error;
		}

		internal void SetError(global::System.Exception value)
		{
			if (this.isInitializing)
			{
				this.SavePending();
				this.pendingError = value;
				this.hasPending = true;
				return;
			}
			// Compared by reference, so an equal but distinct exception object still counts as a
			// change.
			if ((object)this.error != (object)value)
			{
				this.error = value;
				this.RaiseChanged();
			}
		}

		internal int GetEffectiveErrorCode()
		{
			if (this.hasPending)
			{
				return this.pendingErrorCode;
			}
			return this.errorCode;
		}

		internal void SetErrorCode(int value)
		{
			if (this.isInitializing)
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

		internal string GetEffectiveText()
		{
			PlcStatusCode statusCode = this.code;
			int socketErrorCode = this.errorCode;
			PlcType plcType = this.type;
			if (this.hasPending)
			{
				statusCode = this.pendingCode;
				socketErrorCode = this.pendingErrorCode;
				plcType = this.pendingType;
			}
			return global::PlcAccess.PlcStatus.GetText(statusCode, socketErrorCode, plcType);
		}

		internal PlcType GetEffectivePlcType()
		{
			if (this.hasPending)
			{
				return this.pendingType;
			}
			return this.type;
		}

		internal void SetPlcType(PlcType value)
		{
			if (this.isInitializing)
			{
				this.SavePending();
				this.pendingType = value;
				this.hasPending = true;
				return;
			}
			// PlcType values are compared by reference here as well.
			if ((object)this.type != (object)value)
			{
				this.type = value;
				this.RaiseChanged();
			}
		}

		/// <summary>
		/// These overloads pass 0 as the error code and null as the type.
		/// </summary>
		public static string GetText(PlcStatusCode code)
		{
			return global::PlcAccess.PlcStatus.GetText(code, 0);
		}

		public static string GetText(PlcStatusCode code, int errorCode)
		{
			return global::PlcAccess.PlcStatus.GetText(code, errorCode, null);
		}

		/// <summary>
		/// Maps each known status code to a fixed resource text. The checks run in order and the
		/// first match wins.
		/// </summary>
		public static string GetText(PlcStatusCode code, int errorCode, PlcType type)
		{
			if (code == PlcStatusCode.AccessMode)
			{
				return StringResources.GetString(-1445224064);
			}
			if (code == PlcStatusCode.AlreadyOpened)
			{
				return StringResources.GetString(-1445223996);
			}
			if (code == PlcStatusCode.BadDataCount)
			{
				return StringResources.GetString(-1445223932);
			}
			if (code == PlcStatusCode.BadDataType)
			{
				return StringResources.GetString(-1445223891);
			}
			if (code == PlcStatusCode.BlockNotFound)
			{
				return StringResources.GetString(-1445223840);
			}
			if (code == PlcStatusCode.CpuNotFound)
			{
				return StringResources.GetString(-1445223790);
			}
			if (code == PlcStatusCode.DemoOver)
			{
				return StringResources.GetString(-1445223738);
			}
			if (code == PlcStatusCode.General)
			{
				return StringResources.GetString(-1445223691);
			}
			if (code == PlcStatusCode.MemoryError)
			{
				return StringResources.GetString(-1445223670);
			}
			if (code == PlcStatusCode.NoData)
			{
				// With a type, the text names the type's start and end address.
				if (type == null)
				{
					return StringResources.GetString(-1445223617);
				}
				return string.Format(StringResources.GetString(-1445223571), type.Address, type.EndAddress);
			}
			else
			{
				// A code of zero is treated the same as Success.
				if ((int)code == 0 || code == PlcStatusCode.Success)
				{
					return StringResources.GetString(-1445223513);
				}
				if (code == PlcStatusCode.NoResource)
				{
					return StringResources.GetString(-1445223477);
				}
				if (code == PlcStatusCode.NotYetProcessed)
				{
					return StringResources.GetString(-1445221356);
				}
				if (code == PlcStatusCode.PcBufferSize)
				{
					return StringResources.GetString(-1445221315);
				}
				if (code == PlcStatusCode.PcS7DataTypeBadRelation)
				{
					return StringResources.GetString(-1445221233);
				}
				if (code == PlcStatusCode.RangeError)
				{
					return StringResources.GetString(-1445221146);
				}
				if (code == PlcStatusCode.ReferenceNotOpen)
				{
					return StringResources.GetString(-1445221091);
				}
				if (code == PlcStatusCode.SocketError)
				{
					// Includes the numeric error code and the system message of a SocketException
					// built from that code.
					return string.Format(StringResources.GetString(-1445221021), errorCode, new global::System.Net.Sockets.SocketException(errorCode).Message);
				}
				if (code == PlcStatusCode.NoBitArraySupport)
				{
					return StringResources.GetString(-1445220959);
				}
				if (code == PlcStatusCode.Timeout)
				{
					return StringResources.GetString(-1445220900);
				}
				if (code == PlcStatusCode.TypeNotSupported)
				{
					return StringResources.GetString(-1445220871);
				}
				if (code == PlcStatusCode.BadReference)
				{
					return StringResources.GetString(-1445220803);
				}
				// Any other code gets a generic text that carries its numeric value.
				return string.Format(StringResources.GetString(-1445220742), (int)code);
			}
		}

		/// <summary>
		/// Calls may nest, and each one needs a matching EndInit.
		/// </summary>
		void global::System.ComponentModel.ISupportInitialize.BeginInit()
		{
			this.isInitializing = true;
			global::System.Threading.Interlocked.Increment(ref this.initCount);
		}

		void global::System.ComponentModel.ISupportInitialize.EndInit()
		{
			// Only the outermost EndInit commits. The finally block clears the flags even if a
			// Changed handler throws, so later setters are applied directly again.
			if (global::System.Threading.Interlocked.Decrement(ref this.initCount) == 0)
			{
				try
				{
					// The staged values replace the committed ones in one step and raise a single
					// change notice, even when they equal the old values.
					if (this.hasPending)
					{
						this.code = this.pendingCode;
						this.error = this.pendingError;
						this.errorCode = this.pendingErrorCode;
						this.type = this.pendingType;
						this.exception = null;
						this.RaiseChanged();
					}
				}
				finally
				{
					this.hasPending = false;
					this.isInitializing = false;
				}
			}
		}

		/// <summary>
		/// The type is included in the text only when one is set.
		/// </summary>
		public override string ToString()
		{
			if (this.type != null)
			{
				return string.Format(StringResources.GetString(-1445220669), (int)this.code, this.GetText(), this.type);
			}
			return string.Format(StringResources.GetString(-1445220630), (int)this.code, this.GetText());
		}

		/// <summary>
		/// Copies the values and pending state but not the subscribers or the initialization depth,
		/// so the copy notifies none of the original's handlers and is not inside an init block.
		/// </summary>
		internal global::PlcAccess.PlcStatus Clone()
		{
			return new global::PlcAccess.PlcStatus
			{
				hasPending = this.hasPending,
				timestamp = this.timestamp,
				exception = this.exception,
				code = this.code,
				pendingCode = this.pendingCode,
				error = this.error,
				pendingError = this.pendingError,
				errorCode = this.errorCode,
				pendingErrorCode = this.pendingErrorCode,
				type = this.type,
				pendingType = this.pendingType
			};
		}

		/// <summary>
		/// Overwrites all values from the other status without raising Changed; this instance's
		/// subscribers and initialization depth stay as they are.
		/// </summary>
		internal void CopyFrom(global::PlcAccess.PlcStatus other)
		{
			Guard2.EnsureNotNull(other, StringResources.GetString(-1445223118), false);
			this.hasPending = other.hasPending;
			this.timestamp = other.timestamp;
			this.exception = other.exception;
			this.code = other.code;
			this.pendingCode = other.pendingCode;
			this.error = other.error;
			this.pendingError = other.pendingError;
			this.errorCode = other.errorCode;
			this.pendingErrorCode = other.pendingErrorCode;
			this.type = other.type;
			this.pendingType = other.pendingType;
		}

		protected void OnChanged(global::System.EventArgs e)
		{
			// Reads the list once into a local, so a concurrent removal cannot empty it between
			// the null check and the call.
			EventHandler handler = this.changed;
			if (handler == null)
			{
				return;
			}
			handler(this, e);
		}

		/// <summary>
		/// When nothing is staged yet, this copies the committed values. Once something is staged,
		/// each getter returns the pending value, so the call changes nothing.
		/// </summary>
		private void SavePending()
		{
			this.pendingCode = this.GetEffectiveCode();
			this.pendingErrorCode = this.GetEffectiveErrorCode();
			this.pendingType = this.GetEffectivePlcType();
			this.pendingError = this.GetEffectiveError();
		}

		/// <summary>
		/// Drops the cached exception so that GetException reflects the new values, then stamps the
		/// local time before notifying.
		/// </summary>
		private void RaiseChanged()
		{
			this.exception = null;
			this.timestamp = DateTime.Now;
			this.OnChanged(EventArgs.Empty);
		}
	}

				internal sealed class PlcDWordArray : PlcArray<uint, PlcUInt32Tag>
				{
					public PlcDWordArray(PlcUInt32ArrayType type)
						: base(type, Array.Empty<uint>())
					{
					}
	
					/// <summary>
					/// Builds the device type from the target and the element count.
					/// </summary>
					public PlcDWordArray(PlcTarget target, int length)
						: this(WelveTia.Advanced.PlcUInt32ArrayType.Of(target, length))
					{
					}
	
					/// <summary>
					/// The length comes from the given values, so three values give a three-element
					/// type.
					/// </summary>
					public PlcDWordArray(PlcTarget target, params uint[] values)
						: this(WelveTia.Advanced.PlcUInt32ArrayType.Of(target, values.Length), values)
					{
					}
	
					public PlcDWordArray(PlcUInt32ArrayType type, params uint[] values)
						: base(type, values)
					{
					}
	
					/// <summary>
					/// Starts with an empty value array while the type spans length elements.
					/// </summary>
					public PlcDWordArray(PlcTarget target, PlcIdentifier name, int length)
						: base(WelveTia.Advanced.PlcUInt32ArrayType.Of(target, length), name, Array.Empty<uint>())
					{
					}
	
					public PlcDWordArray(PlcTarget target, PlcIdentifier name, params uint[] values)
						: base(WelveTia.Advanced.PlcUInt32ArrayType.Of(target, values.Length), name, values)
					{
					}
	
					public PlcDWordArray(PlcUInt32ArrayType type, PlcIdentifier name, params uint[] values)
						: base(type, name, values)
					{
					}
	
					protected override PlcUInt32Tag CreateElement(int index)
					{
						// Each element tag gets its own element type from the array type, a name
						// formatted from the array name and index, and the current value at that
						// index.
						PlcUInt32Type elementType = (global::WelveTia.Advanced.PlcUInt32Type)Type.GetElementType(index);
						string elementName = string.Format(StringResources.GetString(-1445216959), Name, index);
						return new PlcUInt32Tag(elementType, (PlcIdentifier)elementName, this[index]);
					}
	
					protected override global::System.UInt32[] ReadFromDevice(global::WelveTia.Advanced.PlcDeviceConnection connection)
					{
						// Copies only as many values as both arrays hold into the existing Value
						// buffer. A device result of 5 into a buffer of 3 keeps the first 3, and
						// buffer slots beyond a shorter result keep their old values. The method
						// returns the buffer, not the array that was read.
						global::System.UInt32[] values = connection.ReadUInt32((PlcUInt32ArrayType)Type);
						global::System.UInt32[] target = Value;
						global::System.Array.Copy(values, target, global::System.Math.Min(values.Length, target.Length));
						return Value;
					}
	
					protected override IPlcValue CreateRelocated(global::WelveTia.Advanced.PlcAddress address)
					{
						// The relocated copy keeps the name and length but starts at the new
						// address; values are not carried over.
						return new PlcDWordArray((PlcTarget)address, Name, this.GetLength());
					}
	
					protected override void WriteToDevice(global::WelveTia.Advanced.PlcDeviceConnection connection, global::System.UInt32[] values)
					{
						// Writes all the given values, then mirrors them into Value the same way
						// ReadFromDevice does, so the local buffer matches what was sent.
						connection.WriteUInt32((PlcUInt32ArrayType)Type, values);
						global::System.UInt32[] target = Value;
						global::System.Array.Copy(values, target, global::System.Math.Min(values.Length, target.Length));
					}
				}
}
