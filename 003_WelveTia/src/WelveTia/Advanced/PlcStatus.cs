using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Represents the runtime status of a <see cref="PlcDevice"/> object.
	/// </summary>
	public class PlcStatus : IPlcStatusProvider, ISupportInitialize
	{
		/// <summary>
		/// Occurs when one or more values of the current <see cref="PlcStatus"/> object change.
		/// </summary>
		public event EventHandler Changed
		{
			// Lock-free subscribe: the combined delegate is published only if the field still
			// holds the value last read. Otherwise the loop retries with the newer value, so a
			// concurrent add or remove is never lost.
			add {
				EventHandler current = this.changed;
				EventHandler assumed;
				do {
					assumed = current;
					EventHandler combined = (EventHandler)System.Delegate.Combine(assumed, value);
					current = Interlocked.CompareExchange(ref this.changed, combined, assumed);
				}while (current != assumed);
			}
			// Same compare-and-swap loop as add. Removing a handler that was never added leaves
			// the delegate unchanged, and the loop ends on the first pass.
			remove {
				EventHandler current = this.changed;
				EventHandler assumed;
				do {
					assumed = current;
					EventHandler removed = (EventHandler)System.Delegate.Remove(assumed, value);
					current = Interlocked.CompareExchange(ref this.changed, removed, assumed);
				}while (current != assumed);
			}
		}
		
		/// <summary>
		/// Gets the status code indicating the status of a <see cref="PlcDevice"/> instance.
		/// </summary>
		public PlcStatusCode Code {
			// Returns the committed value. Between BeginInit and EndInit, staged values live in
			// the update fields and show only through the internal Get methods.
			get {
				return this.code;
			}
		}
		
		/// <summary>
		/// Gets a complete description of the <see cref="PlcException"/> object related 
		/// to the current status, if available.
		/// </summary>
		public PlcException Exception {
			get {
				// The exception is built once and cached. PostUpdate and EndInit clear the cache
				// so that the next read reflects the new values.
				if (this.exception == null) {
					int socketCode = this.socketCode;
					Exception innerException = this.innerException;
					SocketException innerExceptionAsSocketException = innerException as SocketException;

					// A SocketException supplies the code when none is set. A nonzero code with no
					// SocketException gets a new SocketException for that code, which replaces any
					// other inner exception in the result.
					if (innerExceptionAsSocketException != null && socketCode == 0) {
						socketCode = innerExceptionAsSocketException.ErrorCode;
					}else if (innerExceptionAsSocketException == null && socketCode != 0) {
						innerException = new SocketException(socketCode);
					}

					this.exception = new PlcException(this.code, socketCode, innerException, this.type);
				}

				return this.exception;
			}
		}
		
		/// <summary>
		/// Gets the description of the inner exception of the current object. 
		/// This property is read-only.
		/// </summary>
		public Exception InnerException {
			get {
				return this.innerException;
			}
		}
		
		/// <summary>
		/// Gets the socket error code of the exception, if any, related to 
		/// the current <see cref="PlcStatus"/> instance.
		/// </summary>
		public int SocketCode {
			get {
				return this.socketCode;
			}
		}
		
		/// <summary>
		/// Gets a description of the status of a <see cref="PlcDevice"/> object.
		/// </summary>
		public string Text {
			get {
				// When there is an inner exception, its message follows the code text after one
				// space.
				string text = PlcStatus.GetText(this.code, this.socketCode, this.type);

				if (this.innerException != null) {
					text += " " + this.innerException.Message;
				}

				return text;
			}
		}
		
		/// <summary>
		/// Gets the current <see cref="PlcStatus"/> value from an 
		/// <see cref="IPlcStatusProvider"/> object.
		/// </summary>
		PlcStatus IPlcStatusProvider.Status {
			// Returns this instance, not a copy, so holders see later changes.
			get {
				return this;
			}
		}

        /// <summary>
        /// Gets the datetime of the last status update.
        /// </summary>
        public DateTime TimeStamp {
            // Set when a change is committed (in local time) or copied in. It stays
            // default(DateTime) until then.
            get {
                return this.timeStamp;
            }
		}

        /// <summary>
        /// Gets the data type of the item whose status is being returned, 
        /// if available.
        /// </summary>
        public PlcType Type {
            get {
                return this.type;
            }
		}

        /// <summary>
        /// Between BeginInit and EndInit this returns the staged value, so code running during
        /// initialization sees its own pending changes.
        /// </summary>
        internal PlcStatusCode GetCurrentCode() {
			if (this.isUpdating) {
				return this.updateCode;
			}else {
				return this.code;
			}
		}
		
		internal void SetCode(PlcStatusCode value) {
			// PreInitializeUpdate must run before the assignment, and isUpdating is set only
			// afterwards. As a result, the first call copies every committed value into the update
			// fields, and later calls keep the values staged earlier.
			if (this.isInitializing) {
				this.PreInitializeUpdate();
				this.updateCode = value;
				this.isUpdating = true;
			}else if (this.code != value) {
				this.code = value;
				this.PostUpdate();
			}
		}
		
		/// <summary>
		/// Unlike the Exception property, this builds a new exception on every call and never
		/// caches it. While updating, it uses the staged values.
		/// </summary>
		internal PlcException CreateException() {
			int socketCode = this.socketCode;
			Exception innerException = this.innerException;

			if (this.isUpdating) {
				socketCode = this.updateSocketCode;
				innerException = this.updateInnerException;
			}

			SocketException innerExceptionAsSocketException = innerException as SocketException;

			if (innerExceptionAsSocketException != null && socketCode == 0) {
				socketCode = innerExceptionAsSocketException.ErrorCode;
			}else if (innerExceptionAsSocketException == null && socketCode != 0) {
				innerException = new SocketException(socketCode);
			}

			PlcStatusCode code = this.code;
			PlcType type = this.type;

			if (this.isUpdating) {
				code = this.updateCode;
				type = this.updateType;
			}

			return new PlcException(code, socketCode, innerException, type);
		}

		internal Exception GetInnerException() {
			if (this.isUpdating) {
				return this.updateInnerException;
			}else {
				return this.innerException;
			}
		}
		
		internal void SetInnerException(Exception value) {
			if (this.isInitializing) {
				this.PreInitializeUpdate();
				this.updateInnerException = value;
				this.isUpdating = true;
			}else if (!object.ReferenceEquals(this.innerException, value)) {
				this.innerException = value;
				this.PostUpdate();
			}
		}
		
		internal int GetSocketCode() {
			if (this.isUpdating) {
				return this.updateSocketCode;
			}else {
				return this.socketCode;
			}
		}
		
		internal void SetSocketCode(int value) {
			if (this.isInitializing) {
				this.PreInitializeUpdate();

				this.updateSocketCode = value;
				this.isUpdating = true;
			}else if (this.socketCode != value) {
				this.socketCode = value;
				this.PostUpdate();
			}
		}
		
		/// <summary>
		/// Unlike Text, this leaves out the inner exception's message.
		/// </summary>
		internal string GetCurrentText() {
			PlcStatusCode code = this.code;
			int socketCode = this.socketCode;
			PlcType type = this.type;

			if (this.isUpdating) {
				code = this.updateCode;
				socketCode = this.updateSocketCode;
				type = this.updateType;
			}

			return PlcStatus.GetText(code, socketCode, type);
		}
		
		internal PlcType GetCurrentType() {
			if (this.isUpdating) {
				return this.updateType;
			}else {
				return this.type;
			}
		}
		
		internal void SetType(PlcType value) {
			if (this.isInitializing) {
				this.PreInitializeUpdate();
				this.updateType = value;
				this.isUpdating = true;
			}else if (!object.ReferenceEquals(this.type, value)) {
				this.type = value;
				this.PostUpdate();
			}
		}
		
		/// <summary>
		/// Returns a system-defined description of the <see cref="PlcStatusCode"/> value
		/// provided, in the default language of the system.
		/// </summary>
		/// <param name="code">The value of the <see cref="PlcStatusCode"/> enumeration for which to 
		/// return a description.</param>
		/// <returns>A message of the <see cref="PlcStatusCode"/> value specified, or an 
		/// empty string, if the specified value has no corresponding status message.</returns>
		public static string GetText(PlcStatusCode code) {
			return PlcStatus.GetText(code, 0);
		}
		
		/// <summary>
		/// Returns a system-defined description of the <see cref="PlcStatusCode"/> value
		/// provided, in the default language of the system.
		/// </summary>
		/// <param name="code">The value of the <see cref="PlcStatusCode"/> enumeration for which to 
		/// return a description.</param>
		/// <param name="socketCode">The socket error code associated with the <paramref name="code"/> value.</param>
		/// <returns>A message of the <see cref="PlcStatusCode"/> value specified, or an 
		/// empty string, if the specified value has no corresponding status message.</returns>
		public static string GetText(PlcStatusCode code, int socketCode) {
			return PlcStatus.GetText(code, socketCode, null);
		}
		
		/// <summary>
		/// Returns a system-defined description of the <see cref="PlcStatusCode"/> value
		/// provided, in the default language of the system.
		/// </summary>
		/// <param name="code">The value of the <see cref="PlcStatusCode"/> enumeration for which to 
		/// return a description.</param>
		/// <param name="socketCode">The socket error code associated with the <paramref name="code"/> value.</param>
		/// <param name="type">The data type associated with the <paramref name="code"/> value.</param>
		/// <returns>A message of the <see cref="PlcStatusCode"/> value specified, or an 
		/// empty string, if the specified value has no corresponding status message.</returns>
		public static string GetText(PlcStatusCode code, int socketCode, PlcType type) {
			// Codes without a case fall to the default message, which shows the raw code.
			switch (code) {
				case PlcStatusCode.AccessMode:
					return "The requested communication is not possible in the operating mode of the module (e.g. " +
						"no functional test PG run).";
				case PlcStatusCode.AlreadyOpened:
					return "An attempt has been made to open a connection with the same local TSAP and remote TSAP " +
						"that already had a connection.";
				case PlcStatusCode.BadDataCount:
					return "The requested number of data values is 0 or is not permitted. The maximum length depends " +
						"on the requested service (read / write system status list = 100 bytes, block loading = 240 bytes).";
				case PlcStatusCode.BadDataType:
					return "The requested transport size for data access is not permitted.";
				case PlcStatusCode.BlockNotFound:
					return "The requested block is not present in the CPU.";
				case PlcStatusCode.CpuNotFound:
					return "The mandatory 48.9 mm x 41 mm CP 343-1 module (order number 6GK7 343-1EX11-0XE0), must be " +
						"installed at slot 2 or 3. Either the cable is pulled, or the CPU at X1 (PN IO) is not found.";
				case PlcStatusCode.DemoOver:
					return "The 2-hour trial DEMO version of the software cannot run. The library operations " +
						"will not work unless a full version is installed.";
				case PlcStatusCode.General:
					return "Cannot connect to the CPU. Either the IP address is wrong or firewall is taking effect.";
				case PlcStatusCode.MemoryError:
					return "The operating memory of the communication module CP 343-1 (5 KByte) is insufficient to " +
						"process the job.";
				case PlcStatusCode.NoData:
					// With a type, the message names that type's Address..EndAddress range.
					// Without one, the generic text below is returned.
					if (type != null) {
						return string.Format("Error when accessing the {0}..{1} range. Consider the various variants:\n" +
							" (0) - Ok.\n" +
							" (1) - Address error: If there is an incorrect address in the memory area (data block does " +
							"not exist, incorrect absolute address in the memory area) or if you violate the rules of " +
							"use or alignment.\n" +
							" (2) - Address error exceeded: If you use a variable with an access length of 1, 2, 4 (L " +
							"1x x.x or L 2x) at a bit address offset. Solution: use IW, and MW, or other bit offset.\n" +
							" (3) - Invalid data type: When accessing the PG/OP communication, if the specified data " +
							"type is invalid.\n" +
							" (4) - Unrecognized JAR: If the job was sent to the PG/OP communication but the function " +
							"code is not known (invalid).\n" +
							" (5) - Invalid size: When accessing PG/OP communication or S7 basic communication, in the " +
							"present case, the length used in the access to the input / output module / direct peripheral " +
							"access is invalid (1,2 or 4). For example, an access to the ID 3.DBX 0.7 should use ID 3.DBB 0.",
							type.Address, type.EndAddress);
					}

					return "Error while accessing data. Consider the various variants:\n" +
						" (0) - Ok.\n" +
						" (1) - Address error: If there is an incorrect address in the memory area (data block does " +
						"not exist, incorrect absolute address in the memory area) or if you violate the rules of " +
						"use or alignment.\n" +
						" (2) - Address error exceeded: If you use a variable with an access length of 1, 2, 4 (L " +
						"1x x.x or L 2x) at a bit address offset. Solution: use IW, and MW, or other bit offset.\n" +
						" (3) - Invalid data type: When accessing the PG/OP communication, if the specified data " +
						"type is invalid.\n" +
						" (4) - Unrecognized JAR: If the job was sent to the PG/OP communication but the function " +
						"code is not known (invalid).\n" +
						" (5) - Invalid size: When accessing PG/OP communication or S7 basic communication, in the " +
						"present case, the length used in the access to the input / output module / direct peripheral " +
						"access is invalid (1,2 or 4). For example, an access to the ID 3.DBX 0.7 should use ID 3.DBB 0.";
				// Success cannot also be zero, because duplicate case labels would not compile. A
				// zero code therefore gets its own label with the same text.
				case 0:
				case PlcStatusCode.Success:
					return "No error.";
				case PlcStatusCode.NoResource:
					return "Too many variables defined. This error occurs when the PC requests more than 32, " +
						"and PG more than 24 connections, to another station PLC.";
				case PlcStatusCode.NotYetProcessed:
					return "Do not interrupt communication sessions after confirmation of a data transfer service " +
						"over the network.";
				case PlcStatusCode.PcBufferSize:
					return "The module CP 343-1 (5 KByte) buffer size of WELRATOR .NET exceeded. Divide read process " +
						"in smaller packets.";
				case PlcStatusCode.PcS7DataTypeBadRelation:
					return "BIT access not allowed in PC / S7 communication and block call FC5. Use READ / WRITE " +
						"preferably.";
				case PlcStatusCode.RangeError:
					return "NWhen loading during block overlap in the DB / FC or CPU memory .";
				case PlcStatusCode.ReferenceNotOpen:
					return "Share one Libnoptlinkcon (2#)_nico object between 2 communication objects: Libnoptlinkcon " +
						"(2#) _nico and Libnoptlinkslave (2#) _nico.";
				// The socket code is shown in decimal beside the system message for it. A zero
				// code still goes through SocketException.
				case PlcStatusCode.SocketError:
					return string.Format("An error ({0}) occurred in the underlying socket. \n{1}", socketCode, 
						new SocketException(socketCode).Message);
				case PlcStatusCode.NoBitArraySupport:
					return "The library will not allow multiple bit elements to be accessed simultaneously.";
				case PlcStatusCode.Timeout:
					return "Timeout data exchange.";
				case PlcStatusCode.TypeNotSupported:
					return "PLC CPU does not support the requested data type or size.";
				case PlcStatusCode.BadReference:
					return "Library was not initialized correctly.";
				// The code is shown as eight hex digits of its int value, e.g. 42 as 0x0000002A
				// and -1 as 0xFFFFFFFF.
				default:
					return string.Format("An unknown error has occurred — code 0x{0:X08}. Please report this so the " +
						"issue can be fixed in the next version of the library.", (int) code);
			}
		}
		
		/// <summary>
		/// BeginInit calls nest, and the counter keeps initialization open until the outermost
		/// EndInit.
		/// </summary>
		void ISupportInitialize.BeginInit() {
			this.isInitializing = true;
			Interlocked.Increment(ref this.changedSuspensionCount);
		}
		
		void ISupportInitialize.EndInit() {
			// Only the EndInit that brings the counter back to zero commits. All staged values are
			// applied together and Changed fires once, even if several setters ran or nothing
			// actually differs.
			if (Interlocked.Decrement(ref this.changedSuspensionCount) == 0) {
				try {
					if (this.isUpdating) {
						this.code = this.updateCode;
						this.innerException = this.updateInnerException;
						this.socketCode = this.updateSocketCode;
						this.type = this.updateType;

						this.exception = null;

						this.PostUpdate();
					}
				}finally {
					// The flags are cleared even when a Changed handler throws, so later setters
					// commit directly again.
					this.isUpdating = false;
					this.isInitializing = false;
				}
			}
		}
		
		/// <summary>
		/// Returns a string that represents the current <see cref="PlcStatus"/> object.
		/// </summary>
		/// <returns>A string that represents the current <see cref="PlcStatus"/> object.</returns>
		public override string ToString() {
			if (this.type != null) {
				return string.Format("0x{0:X08}: {1} ({2})", (int) this.code, this.Text, this.type);
			}else {
				return string.Format("0x{0:X08}: {1}", (int) this.code, this.Text);
			}
		}
		
		/// <summary>
		/// Copies committed and staged values, the timestamp and the cached exception. It does not
		/// copy isInitializing, the nesting counter or Changed subscribers, so a clone taken
		/// mid-initialization reads staged values while its setters commit directly.
		/// </summary>
		internal PlcStatus Clone() {
			PlcStatus status = new PlcStatus {
				isUpdating = this.isUpdating,
				timeStamp = this.timeStamp
			};

			status.exception = this.exception;
			status.code = this.code;
			status.updateCode = this.updateCode;
			status.innerException = this.innerException;
			status.updateInnerException = this.updateInnerException;
			status.socketCode = this.socketCode;
			status.updateSocketCode = this.updateSocketCode;
			status.type = this.type;
			status.updateType = this.updateType;

			return status;
		}
		
		internal void CopyFrom(PlcStatus value) {
			// Overwrites the same fields as Clone. This object keeps its own subscribers and
			// initialization state, and no Changed event is raised.
			ArgumentGuard.ValidateNotNull(value, "value", false);

			this.isUpdating = value.isUpdating;
			this.timeStamp = value.timeStamp;

			this.exception = value.exception;

			this.code = value.code;
			this.updateCode = value.updateCode;

			this.innerException = value.innerException;
			this.updateInnerException = value.updateInnerException;

			this.socketCode = value.socketCode;
			this.updateSocketCode = value.updateSocketCode;

			this.type = value.type;
			this.updateType = value.updateType;
		}

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnChanged(EventArgs e) {
			// The field is read once, so a handler removed on another thread between the check and
			// the call cannot cause a null reference.
			this.changed ?. Invoke(this, e);
		}

		/// <summary>
		/// Takes a snapshot of the effective values. While already updating, each getter returns
		/// the staged value, so repeated calls change nothing.
		/// </summary>
		private void PreInitializeUpdate() {
			this.updateCode = this.GetCurrentCode();
			this.updateSocketCode = this.GetSocketCode();
			this.updateType = this.GetCurrentType();
			this.updateInnerException = this.GetInnerException();
		}
		
		private void PostUpdate() {
			// Clearing the cached exception makes the Exception property rebuild from the new
			// values on its next read.
			this.exception = null;
			this.timeStamp = DateTime.Now;
			this.OnChanged(EventArgs.Empty);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcStatusCode code;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcException exception;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isUpdating;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int changedSuspensionCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isInitializing;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Exception innerException;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcStatusCode updateCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Exception updateInnerException;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int updateSocketCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcType updateType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int socketCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime timeStamp;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcType type;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler changed;
	}
}
