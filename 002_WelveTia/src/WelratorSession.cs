/*
 * Wraps a DeviceSession so that an automation runtime can connect to a controller and move typed
 * values between tag nodes and device memory. Every device call goes through Execute, which takes
 * the shared sync lock, runs a delegate against the one session field and turns the integer result
 * into an OperationStatus. Each public read or write builds a small state object that holds the
 * address, buffer and converter, binds one of its methods as that delegate, and afterwards
 * converts or copies the results into the node. The session field is created by ConnectCore and
 * cleared on dispose, so Execute reports Failed whenever no session exists yet.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Welrator.Advanced;

internal sealed partial class WelratorSession : PlcConnectionBase
{
	/// <summary>
	/// Holds the only device session. ConnectCore creates it once and reuses it after that,
	/// DisposeCore sets it to null, and Execute reads and uses it only inside the sync lock.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DeviceSession session;

	/// <summary>
	/// Channel, family and options are captured once in the constructor. They keep their default
	/// values when the connection's device is not a WelratorDevice.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ChannelKind channelType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PlcFamily deviceType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ConnectionOptions options;

	/// <summary>
	/// Copies channel, family and options from the device so that GetConnectionType and
	/// IsMatchingConnection can use them later without going back to the connection.
	/// </summary>
	public WelratorSession(WelratorDeviceConnection connection)
		: base(connection)
	{
		WelratorDevice welratorDevice = connection.Device as WelratorDevice;
		if (welratorDevice != null)
		{
			deviceType = welratorDevice.Type;
			channelType = welratorDevice.ChannelType;
			options = welratorDevice.Options;
		}
		TraceLog.TraceConstruction<WelratorSession>(Array.Empty<object>());
	}

	public ChannelKind GetChannelType()
	{
		return channelType;
	}

	public PlcFamily GetDeviceType()
	{
		return deviceType;
	}

	public ConnectionOptions GetDeviceOptions()
	{
		return options;
	}

	/// <summary>
	/// Returns true only when a session exists, CheckConnection returns exactly 1 and
	/// IsConnectedState also agrees. A disposed instance throws before anything is checked.
	/// </summary>
	public override bool IsOnline()
	{
		ThrowIfDisposed();
		if (session == null)
		{
			return false;
		}
		return session.CheckConnection() == 1 && session.IsConnectedState();
	}

	/// <summary>
	/// Runs the state object's ReadBlock through Execute and copies its result out. The value stays
	/// null when the session is missing, because the delegate is never invoked in that case.
	/// </summary>
	internal OperationStatus Read(BlockAddress address, out int? value)
	{
		WelratorSession.TimeoutReadState state = new WelratorSession.TimeoutReadState();
		state.address = address;
		this.ThrowIfDisposed();
		state.result = default(int?);

		OperationStatus status = this.Execute(new Func<DeviceSession, int>(state.ReadBlock));
		value = state.result;
		return status;
	}

	/// <summary>
	/// Runs ReadWords on the state object through Execute and hands back the count it recorded
	/// along with the status.
	/// </summary>
	internal OperationStatus ReadWordList(List<ushort> words, out int count)
	{
		WelratorSession.WordListState state = new WelratorSession.WordListState();
		state.words = words;
		this.ThrowIfDisposed();
		// The count starts at -1, so a caller sees -1 when Execute fails before the delegate runs,
		// for example when no session exists.
		state.count = -1;

		OperationStatus status = this.Execute(new Func<DeviceSession, int>(state.ReadWords));
		count = state.count;
		return status;
	}

	/// <summary>
	/// Turns the session's last recorded failure into a status without calling the device. A
	/// timeout or cancellation becomes Timeout, a SocketException becomes SocketError carrying its
	/// SocketErrorCode, and a negative lastError is cast directly to the result. In every other
	/// case, including no session at all, the result is Failed with error code 0.
	/// </summary>
	internal OperationStatus GetLastError()
	{
		OperationStatus status = new OperationStatus();
		ErrorCode2 result = ErrorCode2.Failed;
		int errorCode = 0;
		Exception exception = null;
		// Takes the same lock as Execute so that lastException and lastError are not read while a
		// device call is running.
		lock (this.GetSyncLock())
		{
			if (this.session != null)
			{
				exception = this.session.lastException;
				if (exception is TimeoutException || exception is OperationCanceledException)
				{
					result = ErrorCode2.Timeout;
				}
				else
				{
					SocketException socketException = exception as SocketException;
					if (socketException != null)
					{
						result = ErrorCode2.SocketError;
						errorCode = (int)socketException.SocketErrorCode;
					}
					else if (this.session.lastError < 0)
					{
						// Only negative session codes are mapped, so a zero or positive lastError
						// leaves the result at Failed.
						result = (ErrorCode2)this.session.lastError;
					}
				}
			}
		}
		status.SetResult(result);
		status.SetErrorCode(errorCode);
		status.SetException(exception);
		return status;
	}

	/// <summary>
	/// Fills a new ConfigurationSettings with nine device info fields, one Execute call for each. A
	/// field is set only when its own read succeeds, so missing fields stay unset and do not stop
	/// the later reads. The returned status belongs to the final tooltip read alone, which means
	/// earlier failures do not show up in it.
	/// </summary>
	internal OperationStatus ReadRecord(IPlcDevice2 device, out ConfigurationSettings settings)
	{
		this.ThrowIfDisposed();
		settings = new ConfigurationSettings(device);
		DateTime expiresAt;
		// Each ReadFactory picks a reader method from ConverterCache for the current session.
		// ReadInfo then calls that reader by ref through ScalarReadState.
		if (this.ReadInfo<DateTime>(new WelratorSession.ReadFactory<DateTime>(WelratorSession.ConverterCache.Instance.ExpiresAtReader), out expiresAt).GetResult() == ErrorCode2.Success)
		{
			settings.SetExpiresAt(new DateTime?(expiresAt));
		}
		string unit;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.UnitReader), out unit).GetResult() == ErrorCode2.Success)
		{
			settings.SetUnit(unit);
		}
		string label;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.LabelReader), out label).GetResult() == ErrorCode2.Success)
		{
			settings.SetLabel(label);
		}
		string alias;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.AliasReader), out alias).GetResult() == ErrorCode2.Success)
		{
			settings.SetAlias(alias);
		}
		string source;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.SourceReader), out source).GetResult() == ErrorCode2.Success)
		{
			settings.SetSource(source);
		}
		string format;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.FormatReader), out format).GetResult() == ErrorCode2.Success)
		{
			settings.SetFormat(format);
		}
		string comment;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.CommentReader), out comment).GetResult() == ErrorCode2.Success)
		{
			settings.SetComment(comment);
		}
		string group;
		if (this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.GroupReader), out group).GetResult() == ErrorCode2.Success)
		{
			settings.SetGroup(group);
		}
		string tooltip;
		OperationStatus status = this.ReadInfo(new WelratorSession.ReadFactory<string>(WelratorSession.ConverterCache.Instance.TooltipReader), out tooltip);
		if (status.GetResult() == ErrorCode2.Success)
		{
			settings.SetTooltip(tooltip);
		}
		// Because of this, a caller sees Success whenever the tooltip read worked, even if every
		// earlier field failed.
		return status;
	}

	/// <summary>
	/// Open and Close are routed through Execute like any other call, so they get the same locking,
	/// watchdog reset and error mapping.
	/// </summary>
	protected override OperationStatus OpenCore()
	{
		return this.Execute(new Func<DeviceSession, int>(WelratorSession.ConverterCache.Instance.Open));
	}

	protected override OperationStatus CloseCore()
	{
		return this.Execute(new Func<DeviceSession, int>(WelratorSession.ConverterCache.Instance.Close));
	}

	/// <summary>
	/// Runs the base dispose first and then drops the session reference. After that, any Execute
	/// call reports Failed instead of touching a stale session.
	/// </summary>
	protected override void DisposeCore(bool disposing)
	{
		base.DisposeCore(disposing);
		if (disposing)
		{
			this.session = null;
		}
	}

	/// <summary>
	/// A connection can share this session only if the base check passes and its device is a
	/// WelratorDevice with the same channel, family and options. Anything else returns false.
	/// </summary>
	protected override bool IsMatchingConnection(PlcDeviceConnection connection)
	{
		if (base.IsMatchingConnection(connection))
		{
			WelratorDevice welratorDevice = connection.Device as WelratorDevice;
			if (welratorDevice != null && this.GetChannelType() == welratorDevice.ChannelType && this.GetDeviceType() == welratorDevice.Type)
			{
				return this.GetDeviceOptions() == welratorDevice.Options;
			}
		}
		return false;
	}

	/// <summary>
	/// Reuses an existing session instead of creating a new one, applies the compact layout flag
	/// taken from the options, and then connects. The timeout configuration runs only after a
	/// successful connect and only when break detection is on. Its status then replaces the connect
	/// status, so a failure there makes the whole connect fail.
	/// </summary>
	protected override OperationStatus ConnectCore()
	{
		if (this.session == null)
		{
			this.session = new DeviceSession();
		}
		// The flag has to be set before Connect runs, so that the connection is opened with the
		// chosen layout.
		this.session.SetCompactLayout((this.GetDeviceOptions() & ConnectionOptions.CompactLayout) == ConnectionOptions.CompactLayout);
		OperationStatus status = this.Execute(new Func<DeviceSession, int>(this.Connect));
		if (status.GetResult() == ErrorCode2.Success && this.GetUseBreakDetection())
		{
			status = this.Execute(new Func<DeviceSession, int>(this.ConfigureTimeouts));
		}
		return status;
	}

	/// <summary>
	/// When the session is online, probes the device by reading one fixed byte tag built from a
	/// StringTable entry. If the session has gone offline by the time that read finishes,
	/// RaiseStatusChanged is called so listeners learn about the break. In both cases the base
	/// watchdog task is returned.
	/// </summary>
	internal override Task WatchDogAsync()
	{
		if (!this.IsOnline())
		{
			return base.WatchDogAsync();
		}
		// The status of this probe read is ignored. Only the IsOnline check that follows decides
		// whether a change is raised.
		this.ReadItem((ScopeNode)new TagPageSource(ByteValueType.GetInstance((PlcValue2)StringTable.Get(1156712140))));
		if (!this.IsOnline())
		{
			this.RaiseStatusChanged();
		}
		return base.WatchDogAsync();
	}

	/// <summary>
	/// Maps family and channel to the connection type code passed to ExecuteWithOptions. The checks
	/// run in order: Undefined gives 3, S7200 gives 2 whatever the channel, and S7OnHMI gives 4 for
	/// every other family. For example, S7300 on S7Online gives 1, and S71500 on any other channel
	/// gives 0.
	/// </summary>
	private int GetConnectionType()
	{
		PlcFamily family = this.GetDeviceType();
		if (family == PlcFamily.Undefined)
		{
			return 3;
		}
		if (family == PlcFamily.S7200)
		{
			return 2;
		}
		ChannelKind channel = this.GetChannelType();
		if (channel == ChannelKind.S7OnHMI)
		{
			return 4;
		}
		// S71200 goes through the default branch but follows the same S7Online rule as the listed
		// families. Every family not named here gives 0.
		switch (family)
		{
		case PlcFamily.S7300_400:
		case PlcFamily.S7300:
		case PlcFamily.S7400:
		case PlcFamily.S71500:
			if (channel == ChannelKind.S7Online)
			{
				return 1;
			}
			return 0;
		default:
			if (family == PlcFamily.S71200)
			{
				if (this.GetChannelType() == ChannelKind.S7Online)
				{
					return 1;
				}
				return 0;
			}
			return 0;
		}
	}

	/// <summary>
	/// A non-generic overload for strings. It forwards to the generic ReadInfo unchanged.
	/// </summary>
	private OperationStatus ReadInfo(WelratorSession.ReadFactory<string> factory, out string value)
	{
		return this.ReadInfo<string>(factory, out value);
	}

	/// <summary>
	/// Runs the factory-selected reader inside Execute and copies the value out. If no session
	/// exists, the reader never runs, and the caller gets default(T) together with a Failed status.
	/// </summary>
	private OperationStatus ReadInfo<T>(WelratorSession.ReadFactory<T> factory, out T value)
	{
		WelratorSession.ScalarReadState<T> state = new WelratorSession.ScalarReadState<T>();
		state.factory = factory;
		value = default(T);
		state.value = default(T);

		OperationStatus status = this.Execute(new Func<DeviceSession, int>(state.Execute));
		value = state.value;
		return status;
	}

	/// <summary>
	/// The single gateway to the device. It resets the watchdog, locks, runs the action on the
	/// session and turns the integer result into a status. SuccessWithWarning is reported as
	/// Success. SocketError adds the session's GetStatus value as the error code, and any negative
	/// result attaches the session's lastException. An exception thrown by the action becomes
	/// Failed, or SocketError with its SocketErrorCode when it is a SocketException.
	/// </summary>
	private OperationStatus Execute(Func<DeviceSession, int> action)
	{
		OperationStatus status = new OperationStatus();
		ErrorCode2 result = ErrorCode2.Success;
		int errorCode = 0;
		Exception exception = null;
		try
		{
			// The watchdog is reset before the lock is taken, so even a call that has to wait for
			// the lock counts as activity.
			this.ResetWatchDog();
			lock (this.GetSyncLock())
			{
				if (this.session == null)
				{
					result = ErrorCode2.Failed;
				}
				else
				{
					// Clearing lastException first makes sure that an exception attached later
					// comes from this call and not an earlier one.
					this.session.lastException = null;
					result = (ErrorCode2)action(this.session);
				}
				if (result == ErrorCode2.SuccessWithWarning)
				{
					result = ErrorCode2.Success;
				}
				// This check can only match when the session exists, because a missing session has
				// already set the result to Failed.
				if (result == ErrorCode2.SocketError)
				{
					errorCode = this.session.GetStatus();
				}
				if ((int)result < 0 && this.session != null)
				{
					exception = this.session.lastException;
				}
				// Returning from inside the lock still runs the finally block, so the status is
				// filled in before the caller receives it.
				return status;
			}
		}
		catch (Exception ex)
		{
			result = ErrorCode2.Failed;
			exception = ex;
			SocketException socketException = ex as SocketException;
			if (socketException != null)
			{
				result = ErrorCode2.SocketError;
				errorCode = (int)socketException.SocketErrorCode;
			}
		}
		finally
		{
			// Runs on every path, normal or exception, so the returned status always carries the
			// final result, error code and exception.
			status.SetResult(result);
			status.SetErrorCode(errorCode);
			status.SetException(exception);
		}
		return status;
	}

	/// <summary>
	/// Picks the session read method and converter that match the tag's data type, reads one value
	/// or an array, and stores the converted value in the node. Bool, Date, DateTime, DateTimeLong,
	/// S5Time, Time, TimeOfDay and String throw NotSupportedException for arrays. A data type not
	/// listed here returns null instead of a status.
	/// </summary>
	internal OperationStatus ReadItem(ScopeNode node)
	{
		OperationStatus result = null;
		if (this.session == null)
		{
			return this.Execute(new Func<DeviceSession, int>((DeviceSession s) => (int)ErrorCode2.Failed));
		}
		PlcTag tag = node.GetDataType();
		PlcDataType dataType = tag.GetDataType();
		if (dataType == PlcDataType.Bool)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// A Bool is read through a WriteRef-shaped delegate, so the address's bit index is
			// passed along with the byte offset. The raw byte starts at 0 before the call fills
			// it.
			result = this.ReadBitItem<byte, bool>(node, new WelratorSession.WriteRef<byte>(this.session.ReadByteRefSized), new Func<byte, bool>(WelratorSession.ConverterCache.Instance.BoolFromRaw), 0);
		}
		else if (dataType == PlcDataType.Byte)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<byte, byte>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte, byte>(WelratorSession.ConverterCache.Instance.ByteElementFromRaw));
			}
			else
			{
				result = this.ReadBytesItem<byte, byte>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte[], byte>(WelratorSession.ConverterCache.Instance.ByteFromBytes));
			}
		}
		else if (dataType == PlcDataType.Char)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<byte, char>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte, char>(WelratorSession.ConverterCache.Instance.CharElementFromRaw));
			}
			else
			{
				result = this.ReadBytesItem<byte, char>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte[], char>(WelratorSession.ConverterCache.Instance.CharFromBytes));
			}
		}
		else if (dataType == PlcDataType.Date)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// Date and S5Time both read a raw ushort and differ only in the converter that turns
			// it into a DateTime or a TimeSpan.
			result = this.ReadScalarItem<ushort, DateTime>(node, new WelratorSession.ReadScalarRef<ushort>(this.session.ReadUInt16Ref), new Func<ushort, DateTime>(WelratorSession.ConverterCache.Instance.DateFromRaw), 0);
		}
		else if (dataType == PlcDataType.DateTime)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// DateTime and DateTimeLong read a whole byte buffer sized by the tag's byte size and
			// convert it into one value.
			result = this.ReadBytesItem<byte, DateTime>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte[], DateTime>(WelratorSession.ConverterCache.Instance.DateTimeFromBytes));
		}
		else if (dataType == PlcDataType.DateTimeLong)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.ReadBytesItem<byte, DateTime>(node, new WelratorSession.ReadArray<byte>(this.session.ReadBytesRaw), new Func<byte[], DateTime>(WelratorSession.ConverterCache.Instance.DateTimeLongFromBytes));
		}
		else if (dataType == PlcDataType.Double)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<double, double>(node, new WelratorSession.ReadArray<double>(this.session.ReadDoubleArray), new Func<double, double>(WelratorSession.ConverterCache.Instance.DoubleElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<double, double>(node, new WelratorSession.ReadScalarRef<double>(this.session.ReadDoubleRef), new Func<double, double>(WelratorSession.ConverterCache.Instance.DoubleFromRaw), 0.0);
			}
		}
		else if (dataType == PlcDataType.Int)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<short, short>(node, new WelratorSession.ReadArray<short>(this.session.ReadInt16Array), new Func<short, short>(WelratorSession.ConverterCache.Instance.Int16ElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<short, short>(node, new WelratorSession.ReadScalarRef<short>(this.session.ReadInt16Ref), new Func<short, short>(WelratorSession.ConverterCache.Instance.Int16FromRaw), 0);
			}
		}
		else if (dataType == PlcDataType.DInt)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<int, int>(node, new WelratorSession.ReadArray<int>(this.session.ReadInt32Array), new Func<int, int>(WelratorSession.ConverterCache.Instance.Int32ElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<int, int>(node, new WelratorSession.ReadScalarRef<int>(this.session.ReadInt32Ref), new Func<int, int>(WelratorSession.ConverterCache.Instance.Int32FromRaw), 0);
			}
		}
		else if (dataType == PlcDataType.LInt)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<long, long>(node, new WelratorSession.ReadArray<long>(this.session.ReadInt64Array), new Func<long, long>(WelratorSession.ConverterCache.Instance.Int64ElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<long, long>(node, new WelratorSession.ReadScalarRef<long>(this.session.ReadInt64Ref), new Func<long, long>(WelratorSession.ConverterCache.Instance.Int64FromRaw), 0L);
			}
		}
		else if (dataType == PlcDataType.Real)
		{
			if (tag.IsArray())
			{
				// A Real is read into a double buffer and each element is narrowed to float by the
				// converter. LReal uses the Alt session methods instead.
				result = this.ReadArrayItem<double, float>(node, new WelratorSession.ReadArray<double>(this.session.ReadDoubleArray), new Func<double, float>(WelratorSession.ConverterCache.Instance.SingleElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<double, float>(node, new WelratorSession.ReadScalarRef<double>(this.session.ReadDoubleRef), new Func<double, float>(WelratorSession.ConverterCache.Instance.SingleFromRaw), 0.0);
			}
		}
		else if (dataType == PlcDataType.LReal)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<double, double>(node, new WelratorSession.ReadArray<double>(this.session.ReadDoubleArrayAlt), new Func<double, double>(WelratorSession.ConverterCache.Instance.LRealElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<double, double>(node, new WelratorSession.ReadScalarRef<double>(this.session.ReadDoubleRefAlt), new Func<double, double>(WelratorSession.ConverterCache.Instance.LRealFromRaw), 0.0);
			}
		}
		else if (dataType == PlcDataType.S5Time)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.ReadScalarItem<ushort, TimeSpan>(node, new WelratorSession.ReadScalarRef<ushort>(this.session.ReadUInt16Ref), new Func<ushort, TimeSpan>(WelratorSession.ConverterCache.Instance.S5TimeFromRaw), 0);
		}
		else if (dataType == PlcDataType.Time)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.ReadScalarItem<int, TimeSpan>(node, new WelratorSession.ReadScalarRef<int>(this.session.ReadInt32Ref), new Func<int, TimeSpan>(WelratorSession.ConverterCache.Instance.TimeFromRaw), 0);
		}
		else if (dataType == PlcDataType.TimeOfDay)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.ReadScalarItem<uint, TimeSpan>(node, new WelratorSession.ReadScalarRef<uint>(this.session.ReadUInt32Ref), new Func<uint, TimeSpan>(WelratorSession.ConverterCache.Instance.TimeOfDayFromRaw), 0u);
		}
		else if (dataType == PlcDataType.Word)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<ushort, ushort>(node, new WelratorSession.ReadArray<ushort>(this.session.ReadUInt16Array), new Func<ushort, ushort>(WelratorSession.ConverterCache.Instance.WordElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<ushort, ushort>(node, new WelratorSession.ReadScalarRef<ushort>(this.session.ReadUInt16Ref), new Func<ushort, ushort>(WelratorSession.ConverterCache.Instance.WordFromRaw), 0);
			}
		}
		else if (dataType == PlcDataType.DWord)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<uint, uint>(node, new WelratorSession.ReadArray<uint>(this.session.ReadUInt32Array), new Func<uint, uint>(WelratorSession.ConverterCache.Instance.DWordElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<uint, uint>(node, new WelratorSession.ReadScalarRef<uint>(this.session.ReadUInt32Ref), new Func<uint, uint>(WelratorSession.ConverterCache.Instance.DWordFromRaw), 0u);
			}
		}
		else if (dataType == PlcDataType.LWord)
		{
			if (tag.IsArray())
			{
				result = this.ReadArrayItem<ulong, ulong>(node, new WelratorSession.ReadArray<ulong>(this.session.ReadUInt64Array), new Func<ulong, ulong>(WelratorSession.ConverterCache.Instance.LWordElementFromRaw));
			}
			else
			{
				result = this.ReadScalarItem<ulong, ulong>(node, new WelratorSession.ReadScalarRef<ulong>(this.session.ReadUInt64Ref), new Func<ulong, ulong>(WelratorSession.ConverterCache.Instance.LWordFromRaw), 0uL);
			}
		}
		else if (dataType == PlcDataType.String)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// A String is read by ref, with the tag's array length as the length argument and an
			// empty string as the starting value.
			result = this.ReadStringItem<string, string>(node, new WelratorSession.ReadRef<string>(this.session.ReadString), new Func<string, string>(WelratorSession.ConverterCache.Instance.StringFromRaw), string.Empty);
		}
		return result;
	}

	/// <summary>
	/// Flattens the items of every node, which must be an IPlcTagContainer or the cast throws, into
	/// one accessor list and a per-container map, then runs one batch through Execute. When more
	/// than one node was sent and the batch succeeded, each node whose own status is not Success is
	/// read again on its own. The first of those single reads that fails becomes the returned
	/// status, and checking stops there. A one-node call never retries itself, because its length
	/// is 1.
	/// </summary>
	internal OperationStatus ReadItems(ScopeNode[] nodes)
	{
		WelratorSession.ReadBatchState state = new WelratorSession.ReadBatchState();
		state.nodes = nodes;
		state.accessors = new List<TagAccessor2>();
		state.itemsByContainer = new Dictionary<IPlcTagContainer, TagAccessor2[]>();
		for (int i = 0; i < state.nodes.Length; i++)
		{
			IPlcTagContainer container = (IPlcTagContainer)state.nodes[i];
			TagAccessor2[] array = container.GetItems().ToArray<TagAccessor2>();
			// Dictionary.Add throws when the same container appears twice in nodes, so every node
			// must be a distinct container.
			state.itemsByContainer.Add(container, array);
			state.accessors.AddRange(array);
		}
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.ReadAll));
		if (state.nodes.Length > 1 && result.GetResult() == ErrorCode2.Success)
		{
			ScopeNode[] batch = state.nodes;
			for (int i = 0; i < batch.Length; i++)
			{
				ScopeNode node = batch[i];
				if (node.Status.GetEffectiveResult() != ErrorCode2.Success)
				{
					OperationStatus single = this.ReadItems(new ScopeNode[]
					{
						node
					});
					if (single.GetResult() != ErrorCode2.Success)
					{
						result = single;
						break;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads tag.GetArrayLength elements into a raw buffer, converts each one, and copies them into
	/// the array the node already holds. Conversion runs whatever result the read returned. A
	/// conversion failure sets the node's status to Failed with the exception, but the returned
	/// status is still the read's.
	/// </summary>
	private OperationStatus ReadArrayItem<TRaw, TResult>(ScopeNode node, WelratorSession.ReadArray<TRaw> read, Func<TRaw, TResult> converter)
	{
		WelratorSession.ConvertingReadState<TRaw, TResult> state = new WelratorSession.ConvertingReadState<TRaw, TResult>();
		state.read = read;
		state.converter = converter;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.buffer = new TRaw[state.tag.GetArrayLength()];
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.Execute));
		Array target = (Array)node.GetValue();
		Func<TRaw[], TResult[]> convertAll = new Func<TRaw[], TResult[]>(state.ConvertAll);
		TResult[] values;
		Exception exception;
		if (ResultWriter.TryConvert<TRaw[], TResult[]>(state.buffer, convertAll, out values, out exception))
		{
			// Copies only as many elements as both arrays hold. For example, 10 converted values
			// going into an 8-element node array copy 8 elements and drop the last 2.
			int length = Math.Min(values.Length, target.Length);
			Array.Copy(values, target, length);
			return result;
		}
		state.status.SetResult(ErrorCode2.Failed);
		state.status.SetException(exception);
		return result;
	}

	/// <summary>
	/// Reads GetByteSize bytes into a buffer and converts the whole buffer into one value that is
	/// stored in the node. A conversion failure changes only the node's own status, not the
	/// returned one.
	/// </summary>
	private OperationStatus ReadBytesItem<TRaw, TResult>(ScopeNode node, WelratorSession.ReadArray<TRaw> read, Func<TRaw[], TResult> converter)
	{
		WelratorSession.ArrayReadState<TRaw, TResult> state = new WelratorSession.ArrayReadState<TRaw, TResult>();
		state.read = read;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.buffer = new TRaw[state.tag.GetByteSize()];
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.Execute));
		TResult value;
		Exception exception;
		if (ResultWriter.TryConvert<TRaw[], TResult>(state.buffer, converter, out value, out exception))
		{
			node.SetValue(value);
			return result;
		}
		state.status.SetResult(ErrorCode2.Failed);
		state.status.SetException(exception);
		return result;
	}

	/// <summary>
	/// Reads one raw scalar by ref, starting from initialValue, then converts it and stores it in
	/// the node. If the read never ran, the converter receives initialValue.
	/// </summary>
	private OperationStatus ReadScalarItem<TRaw, TResult>(ScopeNode node, WelratorSession.ReadScalarRef<TRaw> read, Func<TRaw, TResult> converter, TRaw initialValue)
	{
		WelratorSession.ScalarReadRefState<TRaw, TResult> state = new WelratorSession.ScalarReadRefState<TRaw, TResult>();
		state.read = read;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.value = initialValue;
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.Execute));
		TResult value;
		Exception exception;
		if (ResultWriter.TryConvert<TRaw, TResult>(state.value, converter, out value, out exception))
		{
			node.SetValue(value);
			return result;
		}
		state.status.SetResult(ErrorCode2.Failed);
		state.status.SetException(exception);
		return result;
	}

	/// <summary>
	/// Reads a raw value at byte offset plus bit index through the bound WriteRef delegate, then
	/// converts it into the node's value, for example a byte into a bool.
	/// </summary>
	private OperationStatus ReadBitItem<TRaw, TResult>(ScopeNode node, WelratorSession.WriteRef<TRaw> read, Func<TRaw, TResult> converter, TRaw initialValue)
	{
		WelratorSession.RefWriteState<TRaw, TResult> state = new WelratorSession.RefWriteState<TRaw, TResult>();
		state.read = read;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.value = initialValue;
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.Execute));
		TResult value;
		Exception exception;
		if (ResultWriter.TryConvert<TRaw, TResult>(state.value, converter, out value, out exception))
		{
			node.SetValue(value);
			return result;
		}
		state.status.SetResult(ErrorCode2.Failed);
		state.status.SetException(exception);
		return result;
	}

	/// <summary>
	/// Reads a value by ref with the tag's array length as the length, converts it and stores it in
	/// the node. It follows the same failure rule as the other read helpers.
	/// </summary>
	private OperationStatus ReadStringItem<TRaw, TResult>(ScopeNode node, WelratorSession.ReadRef<TRaw> read, Func<TRaw, TResult> converter, TRaw initialValue)
	{
		WelratorSession.RefReadState<TRaw, TResult> state = new WelratorSession.RefReadState<TRaw, TResult>();
		state.read = read;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.value = initialValue;
		OperationStatus result = this.Execute(new Func<DeviceSession, int>(state.Execute));
		TResult value;
		Exception exception;
		if (ResultWriter.TryConvert<TRaw, TResult>(state.value, converter, out value, out exception))
		{
			node.SetValue(value);
			return result;
		}
		state.status.SetResult(ErrorCode2.Failed);
		state.status.SetException(exception);
		return result;
	}

	/// <summary>
	/// Does the reverse of ReadItem. It takes the node's current value, converts it to the raw form
	/// for the tag's data type and passes it to the session method bound in a WriteScalar,
	/// WriteArray or WriteValue delegate. The same types reject arrays with NotSupportedException,
	/// and an unlisted data type returns null.
	/// </summary>
	internal OperationStatus ReadConverted(ScopeNode node)
	{
		OperationStatus result = null;
		if (this.session == null)
		{
			return this.Execute(new Func<DeviceSession, int>((DeviceSession s) => (int)ErrorCode2.Failed));
		}
		PlcTag tag = node.GetDataType();
		PlcDataType dataType = tag.GetDataType();
		if (dataType == PlcDataType.Bool)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// A Bool is converted to a uint and sent with the address's bit index, so only the
			// addressed bit position goes with the call.
			result = this.WriteBitItem<uint, bool>(node, new WelratorSession.WriteValue<uint>(this.session.WriteTypedUInt32), new Func<bool, uint>(WelratorSession.ConverterCache.Instance.BoolToRaw));
		}
		else if (dataType == PlcDataType.Byte)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<byte, byte>(node, new WelratorSession.WriteArray<byte>(this.session.ReadByteArrayTyped), new Func<byte, byte>(WelratorSession.ConverterCache.Instance.ByteElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<byte, byte>(node, new WelratorSession.WriteScalar<byte>(this.session.WriteByte), new Func<byte, byte>(WelratorSession.ConverterCache.Instance.ByteToRaw));
			}
		}
		else if (dataType == PlcDataType.Char)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<byte, char>(node, new WelratorSession.WriteArray<byte>(this.session.ReadByteArrayTyped), new Func<char, byte>(WelratorSession.ConverterCache.Instance.CharElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<byte, char>(node, new WelratorSession.WriteScalar<byte>(this.session.WriteByte), new Func<char, byte>(WelratorSession.ConverterCache.Instance.CharToRaw));
			}
		}
		else if (dataType == PlcDataType.Date)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.WriteScalarItem<ushort, DateTime>(node, new WelratorSession.WriteScalar<ushort>(this.session.WriteUInt16), new Func<DateTime, ushort>(WelratorSession.ConverterCache.Instance.DateToRaw));
		}
		else if (dataType == PlcDataType.DateTime)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// DateTime and DateTimeLong are turned into byte arrays by their converters and sent
			// as one array call, with the array's length as the count.
			result = this.WriteBytesItem<byte, DateTime>(node, new WelratorSession.WriteArray<byte>(this.session.ReadByteArrayTyped), new Func<DateTime, byte[]>(WelratorSession.ConverterCache.Instance.DateTimeToBytes));
		}
		else if (dataType == PlcDataType.DateTimeLong)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.WriteBytesItem<byte, DateTime>(node, new WelratorSession.WriteArray<byte>(this.session.ReadByteArrayTyped), new Func<DateTime, byte[]>(WelratorSession.ConverterCache.Instance.DateTimeLongToBytes));
		}
		else if (dataType == PlcDataType.Double)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<double, double>(node, new WelratorSession.WriteArray<double>(this.session.WriteDoubleArrayAlt), new Func<double, double>(WelratorSession.ConverterCache.Instance.DoubleElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<double, double>(node, new WelratorSession.WriteScalar<double>(this.session.WriteDoubleScalar), new Func<double, double>(WelratorSession.ConverterCache.Instance.DoubleToRaw));
			}
		}
		else if (dataType == PlcDataType.Int)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<short, short>(node, new WelratorSession.WriteArray<short>(this.session.WriteInt16Array), new Func<short, short>(WelratorSession.ConverterCache.Instance.Int16ElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<short, short>(node, new WelratorSession.WriteScalar<short>(this.session.WriteInt16), new Func<short, short>(WelratorSession.ConverterCache.Instance.Int16ToRaw));
			}
		}
		else if (dataType == PlcDataType.DInt)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<int, int>(node, new WelratorSession.WriteArray<int>(this.session.WriteInt32Array), new Func<int, int>(WelratorSession.ConverterCache.Instance.Int32ElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<int, int>(node, new WelratorSession.WriteScalar<int>(this.session.WriteInt32), new Func<int, int>(WelratorSession.ConverterCache.Instance.Int32ToRaw));
			}
		}
		else if (dataType == PlcDataType.LInt)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<long, long>(node, new WelratorSession.WriteArray<long>(this.session.WriteInt64Array), new Func<long, long>(WelratorSession.ConverterCache.Instance.Int64ElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<long, long>(node, new WelratorSession.WriteScalar<long>(this.session.WriteInt64), new Func<long, long>(WelratorSession.ConverterCache.Instance.Int64ToRaw));
			}
		}
		else if (dataType == PlcDataType.Real)
		{
			if (tag.IsArray())
			{
				// A Real array is widened element by element to double before it goes through the
				// Alt double array method. A single Real goes through WriteDoubleScalar.
				result = this.WriteArrayItem<double, float>(node, new WelratorSession.WriteArray<double>(this.session.WriteDoubleArrayAlt), new Func<float, double>(WelratorSession.ConverterCache.Instance.SingleElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<double, float>(node, new WelratorSession.WriteScalar<double>(this.session.WriteDoubleScalar), new Func<float, double>(WelratorSession.ConverterCache.Instance.SingleToRaw));
			}
		}
		else if (dataType == PlcDataType.LReal)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<double, double>(node, new WelratorSession.WriteArray<double>(this.session.WriteDoubleArray), new Func<double, double>(WelratorSession.ConverterCache.Instance.LRealElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<double, double>(node, new WelratorSession.WriteScalar<double>(this.session.WriteDouble), new Func<double, double>(WelratorSession.ConverterCache.Instance.LRealToRaw));
			}
		}
		else if (dataType == PlcDataType.S5Time)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.WriteScalarItem<ushort, TimeSpan>(node, new WelratorSession.WriteScalar<ushort>(this.session.WriteUInt16), new Func<TimeSpan, ushort>(WelratorSession.ConverterCache.Instance.S5TimeToRaw));
		}
		else if (dataType == PlcDataType.Time)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.WriteScalarItem<int, TimeSpan>(node, new WelratorSession.WriteScalar<int>(this.session.WriteInt32), new Func<TimeSpan, int>(WelratorSession.ConverterCache.Instance.TimeToRaw));
		}
		else if (dataType == PlcDataType.TimeOfDay)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			result = this.WriteScalarItem<uint, TimeSpan>(node, new WelratorSession.WriteScalar<uint>(this.session.ReadTagged), new Func<TimeSpan, uint>(WelratorSession.ConverterCache.Instance.TimeOfDayToRaw));
		}
		else if (dataType == PlcDataType.Word)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<ushort, ushort>(node, new WelratorSession.WriteArray<ushort>(this.session.WriteUInt16Array), new Func<ushort, ushort>(WelratorSession.ConverterCache.Instance.WordElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<ushort, ushort>(node, new WelratorSession.WriteScalar<ushort>(this.session.WriteUInt16), new Func<ushort, ushort>(WelratorSession.ConverterCache.Instance.WordToRaw));
			}
		}
		else if (dataType == PlcDataType.DWord)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<uint, uint>(node, new WelratorSession.WriteArray<uint>(this.session.WriteUInt32Array), new Func<uint, uint>(WelratorSession.ConverterCache.Instance.DWordElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<uint, uint>(node, new WelratorSession.WriteScalar<uint>(this.session.ReadTagged), new Func<uint, uint>(WelratorSession.ConverterCache.Instance.DWordToRaw));
			}
		}
		else if (dataType == PlcDataType.LWord)
		{
			if (tag.IsArray())
			{
				result = this.WriteArrayItem<ulong, ulong>(node, new WelratorSession.WriteArray<ulong>(this.session.WriteUInt64Array), new Func<ulong, ulong>(WelratorSession.ConverterCache.Instance.LWordElementToRaw));
			}
			else
			{
				result = this.WriteScalarItem<ulong, ulong>(node, new WelratorSession.WriteScalar<ulong>(this.session.WriteUInt64), new Func<ulong, ulong>(WelratorSession.ConverterCache.Instance.LWordToRaw));
			}
		}
		else if (dataType == PlcDataType.String)
		{
			if (tag.IsArray())
			{
				throw new NotSupportedException();
			}
			// A String is handed over whole after StringToRaw, with no length argument, unlike the
			// string read.
			result = this.WriteScalarItem<string, string>(node, new WelratorSession.WriteScalar<string>(this.session.WriteStringValue), new Func<string, string>(WelratorSession.ConverterCache.Instance.StringToRaw));
		}
		return result;
	}

	/// <summary>
	/// Collects every child FilterItem of each container node into one list and one per-container
	/// map, then sends them as one batch through Execute. Like ReadItems, it needs distinct
	/// container nodes, but it does not retry individual nodes.
	/// </summary>
	internal OperationStatus ReadConvertedItems(ScopeNode[] nodes)
	{
		WelratorSession.MultiWriteState state = new WelratorSession.MultiWriteState();
		state.nodes = nodes;
		state.writers = new List<FilterItem>();
		state.itemsByContainer = new Dictionary<IPlcTagContainer, FilterItem[]>();
		for (int i = 0; i < state.nodes.Length; i++)
		{
			IPlcTagContainer container = (IPlcTagContainer)state.nodes[i];
			FilterItem[] array = container.GetChildren().ToArray<FilterItem>();
			state.itemsByContainer.Add(container, array);
			state.writers.AddRange(array);
		}
		return this.Execute(new Func<DeviceSession, int>(state.Execute));
	}

	/// <summary>
	/// Converts the node's whole array element by element and sends it in one call, with the array
	/// length as the count. The cast to TSource[] runs before Execute, so a value of the wrong type
	/// throws to the caller instead of becoming a status.
	/// </summary>
	private OperationStatus WriteArrayItem<TRaw, TSource>(ScopeNode node, WelratorSession.WriteArray<TRaw> write, Func<TSource, TRaw> converter)
	{
		WelratorSession.ConvertedArrayWrite<TRaw, TSource> state = new WelratorSession.ConvertedArrayWrite<TRaw, TSource>();
		state.converter = converter;
		state.write = write;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		state.values = Array.ConvertAll<TSource, TRaw>((TSource[])node.GetValue(), new Converter<TSource, TRaw>(state.Convert));
		return this.Execute(new Func<DeviceSession, int>(state.Execute));
	}

	/// <summary>
	/// Converts one source value into a raw array and sends it with that array's length as the
	/// count.
	/// </summary>
	private OperationStatus WriteBytesItem<TRaw, TSource>(ScopeNode node, WelratorSession.WriteArray<TRaw> write, Func<TSource, TRaw[]> converter)
	{
		WelratorSession.ArrayWriteState<TRaw, TSource> state = new WelratorSession.ArrayWriteState<TRaw, TSource>();
		state.write = write;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		TSource source = default(TSource);
		// An array value contributes only its first element. For example, a node holding a
		// DateTime[] of three entries sends only entry 0, and an empty array throws.
		if (node.GetValue() is Array)
		{
			source = (TSource)((Array)node.GetValue()).GetValue(0);
		}
		else
		{
			source = (TSource)node.GetValue();
		}
		state.values = converter(source);
		return this.Execute(new Func<DeviceSession, int>(state.Execute));
	}

	/// <summary>
	/// Converts one source value to its raw form and sends it with area, number and offset. Just as
	/// with the other writers, an array value contributes only element 0.
	/// </summary>
	private OperationStatus WriteScalarItem<TRaw, TSource>(ScopeNode node, WelratorSession.WriteScalar<TRaw> write, Func<TSource, TRaw> converter)
	{
		WelratorSession.ScalarWriteState<TRaw, TSource> state = new WelratorSession.ScalarWriteState<TRaw, TSource>();
		state.write = write;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		TSource source = default(TSource);
		if (node.GetValue() is Array)
		{
			source = (TSource)((Array)node.GetValue()).GetValue(0);
		}
		else
		{
			source = (TSource)node.GetValue();
		}
		state.value = converter(source);
		return this.Execute(new Func<DeviceSession, int>(state.Execute));
	}

	/// <summary>
	/// Converts one source value and sends it together with the address's bit index, so a bool[]
	/// holding {true, false} sends true.
	/// </summary>
	private OperationStatus WriteBitItem<TRaw, TSource>(ScopeNode node, WelratorSession.WriteValue<TRaw> write, Func<TSource, TRaw> converter)
	{
		WelratorSession.ArrayElementWriteState<TRaw, TSource> state = new WelratorSession.ArrayElementWriteState<TRaw, TSource>();
		state.write = write;
		state.status = node.Status;
		state.tag = node.GetDataType();
		state.address = node.GetDataType().Create();
		TSource source = default(TSource);
		if (node.GetValue() is Array)
		{
			source = (TSource)((Array)node.GetValue()).GetValue(0);
		}
		else
		{
			source = (TSource)node.GetValue();
		}
		state.value = converter(source);
		return this.Execute(new Func<DeviceSession, int>(state.Execute));
	}

	/// <summary>
	/// Opens the session with the effective address, rack and slot, two zero arguments, the
	/// connection type from GetConnectionType, the receive, transmit and connect timeouts, both
	/// endpoint byte arrays and the port.
	/// </summary>
	private int Connect(DeviceSession deviceSession)
	{
		return this.session.ExecuteWithOptions(this.GetEffectiveAddress(), (uint)this.GetRack(), (uint)this.GetSlot(), 0u, 0u, (uint)this.GetConnectionType(), (uint)this.GetReceiveTimeout(), (uint)this.GetTransmitTimeout(), (uint)this.GetConnectTimeout(), this.GetLocalEndPointBytes(), this.GetRemoteEndPointBytes(), new ushort?((ushort)this.GetPort()));
	}

	/// <summary>
	/// Passes 2000 as the first value and the configured break-detection timeout as the second.
	/// ConnectCore calls this only when break detection is enabled and the connect succeeded.
	/// </summary>
	private int ConfigureTimeouts(DeviceSession deviceSession)
	{
		return this.session.SetTimeoutsPublic(2000u, (uint)this.GetBreakDetectionTimeout());
	}

	/// <summary>
	/// The delegate shapes below match session methods. Each takes an area character, an area
	/// number and a byte offset, and some add a count, a bit index or a length, returning an
	/// integer result code.
	/// </summary>
	private delegate int WriteScalar<T>(char area, uint number, uint offset, T value);

	private delegate int WriteArray<T>(char area, uint number, uint offset, uint count, T[] values);

	private delegate int WriteValue<T>(char area, uint number, uint offset, uint bit, T value);

	private delegate int WriteRef<T>(char area, uint number, uint offset, uint bit, ref T value);

	private delegate int ReadArray<T>(char area, uint number, uint offset, uint count, T[] values);

	private delegate int ReadRef<T>(char area, uint number, uint offset, uint length, ref T value);

	/// <summary>
	/// Reads one value into a ref argument with no address. ReadFactory selects one of these for a
	/// given session.
	/// </summary>
	private delegate int ResultReader<T>(ref T value);

	private delegate int ReadScalarRef<T>(char area, uint number, uint offset, ref T value);

	private delegate WelratorSession.ResultReader<T> ReadFactory<T>(DeviceSession session);

	private sealed partial class ReadBatchState
	{
		/// <summary>
		/// accessors is the flat list for one batch call, and itemsByContainer keeps each
		/// container's own slice of it.
		/// </summary>
		public List<TagAccessor2> accessors;

		public ScopeNode[] nodes;

		public Dictionary<IPlcTagContainer, TagAccessor2[]> itemsByContainer;
	}

	/// <summary>
	/// Holds a converter and a pre-converted raw array for WriteArrayItem. Its Execute sends the
	/// array and records the result and tag on the node's status.
	/// </summary>
	private sealed class ConvertedArrayWrite<TRaw, TSource>
	{
		public Func<TSource, TRaw> converter;

		public WelratorSession.WriteArray<TRaw> write;

		public PlcAddress2 address;

		public TRaw[] values;

		public OperationStatus status;

		public PlcTag tag;

		internal TRaw Convert(TSource value)
		{
			return this.converter(value);
		}

		internal int Execute(DeviceSession session)
		{
			// An area number of -1 is sent as 0, and every other number is sent unchanged. The
			// same mapping appears in every state class below.
			int result = this.write(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.values.Length, this.values);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	/// <summary>
	/// Runs a reader chosen by the factory against the session the lock hands in and stores the
	/// value in its own field by ref.
	/// </summary>
	private sealed class ScalarReadState<T>
	{
		public WelratorSession.ReadFactory<T> factory;

		public T value;

		internal int Execute(DeviceSession session)
		{
			// PartialSuccess is treated as Success, so ReadRecord still accepts a field that was
			// read only in part.
			ErrorCode2 result = (ErrorCode2)this.factory(session)(ref this.value);
			if (result == ErrorCode2.PartialSuccess)
			{
				result = ErrorCode2.Success;
			}
			return (int)result;
		}
	}

	/// <summary>
	/// Sends all collected writers in one ExecuteRawBatch call and then sets each container's
	/// children back from the saved map.
	/// </summary>
	private sealed class MultiWriteState
	{
		public List<FilterItem> writers;

		public ScopeNode[] nodes;

		public Dictionary<IPlcTagContainer, FilterItem[]> itemsByContainer;

		internal int Execute(DeviceSession session)
		{
			ByteCodec[] array = this.writers.ToArray();
			ErrorCode2 result = (ErrorCode2)session.ExecuteRawBatch(array, (uint)this.writers.Count);
			// This step runs whatever the batch returned, so every container always ends with the
			// same item array that was collected before the call.
			for (int i = 0; i < this.nodes.Length; i++)
			{
				IPlcTagContainer container = (IPlcTagContainer)this.nodes[i];
				container.SetChildren(this.itemsByContainer[container]);
			}
			// Any positive batch result is reported as Success, while zero and negative results
			// pass through unchanged.
			if ((int)result > 0)
			{
				result = ErrorCode2.Success;
			}
			return (int)result;
		}
	}

	/// <summary>
	/// Holds a raw buffer whose length the caller decides. Execute reads into it and records the
	/// result and tag on the node's status.
	/// </summary>
	private sealed class ArrayReadState<TRaw, TResult>
	{
		public WelratorSession.ReadArray<TRaw> read;

		public PlcAddress2 address;

		public TRaw[] buffer;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			// The buffer's length is passed as the count, so ReadBytesItem's byte-size allocation
			// sets how much is read.
			int result = this.read(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.buffer.Length, this.buffer);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	/// <summary>
	/// Holds one already converted raw value and sends it without a count or bit index.
	/// </summary>
	private sealed class ScalarWriteState<TRaw, TSource>
	{
		public WelratorSession.WriteScalar<TRaw> write;

		public PlcAddress2 address;

		public TRaw value;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			int result = this.write(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), this.value);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	private sealed partial class WordListState
	{
		/// <summary>
		/// words is the list the caller passes in. count starts at -1 until ReadWords sets it.
		/// </summary>
		public List<ushort> words;

		public int count;
	}

	/// <summary>
	/// Reads a value by ref, passing the tag's array length as the length argument. ReadStringItem
	/// uses it for strings.
	/// </summary>
	private sealed class RefReadState<TRaw, TResult>
	{
		public WelratorSession.ReadRef<TRaw> read;

		public PlcAddress2 address;

		public PlcTag tag;

		public TRaw value;

		public OperationStatus status;

		internal int Execute(DeviceSession session)
		{
			// The node's status always gets the raw result and the tag, so per-node success is
			// known even when it is read later inside a batch.
			int result = this.read(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.tag.GetArrayLength(), ref this.value);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	/// <summary>
	/// Reads into an element buffer and also converts that buffer element by element for
	/// ReadArrayItem.
	/// </summary>
	private sealed class ConvertingReadState<TRaw, TResult>
	{
		public WelratorSession.ReadArray<TRaw> read;

		public PlcAddress2 address;

		public TRaw[] buffer;

		public OperationStatus status;

		public PlcTag tag;

		public Func<TRaw, TResult> converter;

		/// <summary>
		/// Made on the first ConvertAll call and reused after that, so repeated conversions on the
		/// same state do not build a new delegate each time.
		/// </summary>
		public Converter<TRaw, TResult> cachedConverter;

		internal int Execute(DeviceSession session)
		{
			int result = this.read(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.buffer.Length, this.buffer);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}

		/// <summary>
		/// Returns a new array of the same length as values, each element passed through the stored
		/// converter.
		/// </summary>
		internal TResult[] ConvertAll(TRaw[] values)
		{
			Converter<TRaw, TResult> converter;
			if ((converter = this.cachedConverter) == null)
			{
				converter = (this.cachedConverter = new Converter<TRaw, TResult>(this.ConvertItem));
			}
			return Array.ConvertAll<TRaw, TResult>(values, converter);
		}

		internal TResult ConvertItem(TRaw value)
		{
			return this.converter(value);
		}
	}

	/// <summary>
	/// Holds a raw array made by a single-value converter and sends it with its own length as the
	/// count.
	/// </summary>
	private sealed class ArrayWriteState<TRaw, TSource>
	{
		public WelratorSession.WriteArray<TRaw> write;

		public PlcAddress2 address;

		public TRaw[] values;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			int result = this.write(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.values.Length, this.values);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	[Serializable]
	private sealed partial class ConverterCache
	{
		/// <summary>
		/// One shared instance whose methods are bound as delegates for open, close, info readers
		/// and every raw-to-typed and typed-to-raw conversion.
		/// </summary>
		public static readonly WelratorSession.ConverterCache Instance = new WelratorSession.ConverterCache();

		internal int Open(DeviceSession session)
		{
			// Open is the step that leaves the device (see PlcConnectionBase), so the session drops its
			// connection here.
			return session.Close();
		}

		internal int Close(DeviceSession session)
		{
			// Close changes nothing on the device.
			return (int)ErrorCode2.Success;
		}

		internal bool BoolFromRaw(byte value)
		{
			return value != 0;
		}

		internal uint BoolToRaw(bool value)
		{
			return value ? 1u : 0u;
		}

		internal byte ByteToRaw(byte value)
		{
			return value;
		}

		internal byte ByteElementFromRaw(byte value)
		{
			return value;
		}

		internal byte ByteElementToRaw(byte value)
		{
			return value;
		}

		internal short Int16FromRaw(short value)
		{
			return value;
		}

		internal short Int16ToRaw(short value)
		{
			return value;
		}

		internal short Int16ElementFromRaw(short value)
		{
			return value;
		}

		internal short Int16ElementToRaw(short value)
		{
			return value;
		}

		internal int Int32FromRaw(int value)
		{
			return value;
		}

		internal int Int32ToRaw(int value)
		{
			return value;
		}

		internal int Int32ElementFromRaw(int value)
		{
			return value;
		}

		internal int Int32ElementToRaw(int value)
		{
			return value;
		}

		internal long Int64FromRaw(long value)
		{
			return value;
		}

		internal long Int64ToRaw(long value)
		{
			return value;
		}

		internal long Int64ElementFromRaw(long value)
		{
			return value;
		}

		internal long Int64ElementToRaw(long value)
		{
			return value;
		}

		internal ushort WordFromRaw(ushort value)
		{
			return value;
		}

		internal ushort WordToRaw(ushort value)
		{
			return value;
		}

		internal ushort WordElementFromRaw(ushort value)
		{
			return value;
		}

		internal ushort WordElementToRaw(ushort value)
		{
			return value;
		}

		internal uint DWordFromRaw(uint value)
		{
			return value;
		}

		internal uint DWordToRaw(uint value)
		{
			return value;
		}

		internal uint DWordElementFromRaw(uint value)
		{
			return value;
		}

		internal uint DWordElementToRaw(uint value)
		{
			return value;
		}

		internal ulong LWordFromRaw(ulong value)
		{
			return value;
		}

		internal ulong LWordToRaw(ulong value)
		{
			return value;
		}

		internal ulong LWordElementFromRaw(ulong value)
		{
			return value;
		}

		internal ulong LWordElementToRaw(ulong value)
		{
			return value;
		}

		internal double DoubleFromRaw(double value)
		{
			return value;
		}

		internal double DoubleToRaw(double value)
		{
			return value;
		}

		internal double DoubleElementFromRaw(double value)
		{
			return value;
		}

		internal double DoubleElementToRaw(double value)
		{
			return value;
		}

		internal double LRealFromRaw(double value)
		{
			return value;
		}

		internal double LRealToRaw(double value)
		{
			return value;
		}

		internal double LRealElementFromRaw(double value)
		{
			return value;
		}

		internal double LRealElementToRaw(double value)
		{
			return value;
		}

		internal string StringFromRaw(string value)
		{
			return value;
		}

		internal string StringToRaw(string value)
		{
			return value;
		}

		internal byte ByteFromBytes(byte[] value)
		{
			return value[0];
		}

		internal char CharFromBytes(byte[] value)
		{
			return (char)value[0];
		}

		internal char CharElementFromRaw(byte value)
		{
			return (char)value;
		}

		internal byte CharElementToRaw(char value)
		{
			return (byte)value;
		}

		internal byte CharToRaw(char value)
		{
			return (byte)value;
		}

		internal float SingleFromRaw(double value)
		{
			return (float)value;
		}

		internal double SingleToRaw(float value)
		{
			return value;
		}

		internal float SingleElementFromRaw(double value)
		{
			return (float)value;
		}

		internal double SingleElementToRaw(float value)
		{
			return value;
		}

		internal DateTime DateFromRaw(ushort value)
		{
			// Days from the first DATE, 1990-01-01.
			return DateTagType.MinDate.AddDays(value);
		}

		internal ushort DateToRaw(DateTime value)
		{
			return (ushort)value.Subtract(DateTagType.MinDate).TotalDays;
		}

		internal DateTime DateTimeFromBytes(byte[] value)
		{
			return DateTimeVariable2.FromBytes(value);
		}

		internal byte[] DateTimeToBytes(DateTime value)
		{
			return DateTimeVariable2.ToBytes(value);
		}

		internal DateTime DateTimeLongFromBytes(byte[] value)
		{
			return DateTimeVariable.DecodeBytes(value);
		}

		internal byte[] DateTimeLongToBytes(DateTime value)
		{
			return DateTimeVariable.EncodeBytes(value);
		}

		internal TimeSpan S5TimeFromRaw(ushort value)
		{
			return NativeS5Time.ToTimeSpan(value);
		}

		internal ushort S5TimeToRaw(TimeSpan value)
		{
			return NativeS5Time.FromTimeSpan(value);
		}

		internal TimeSpan TimeFromRaw(int value)
		{
			return TimeSpan.FromMilliseconds(value);
		}

		internal int TimeToRaw(TimeSpan value)
		{
			return (int)value.TotalMilliseconds;
		}

		internal TimeSpan TimeOfDayFromRaw(uint value)
		{
			return TimeSpan.FromMilliseconds(value);
		}

		internal uint TimeOfDayToRaw(TimeSpan value)
		{
			return (uint)value.TotalMilliseconds;
		}
	}

	/// <summary>
	/// Reads one raw scalar by ref at area, number and offset. The caller seeds the value with the
	/// initial raw value before the call.
	/// </summary>
	private sealed class ScalarReadRefState<TRaw, TResult>
	{
		public WelratorSession.ReadScalarRef<TRaw> read;

		public PlcAddress2 address;

		public TRaw value;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			int result = this.read(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), ref this.value);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	/// <summary>
	/// Sends one raw value together with the address's bit index. WriteBitItem uses it for Bool
	/// tags.
	/// </summary>
	private sealed class ArrayElementWriteState<TRaw, TSource>
	{
		public WelratorSession.WriteValue<TRaw> write;

		public PlcAddress2 address;

		public TRaw value;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			// The bit index is cast straight to uint, and a negative index would wrap to a large
			// value.
			int result = this.write(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.address.GetBitIndex(), this.value);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}

	private sealed partial class TimeoutReadState
	{
		/// <summary>
		/// address is the block that ReadBlock works on. result stays null unless ReadBlock sets
		/// it.
		/// </summary>
		public BlockAddress address;

		public int? result;
	}

	/// <summary>
	/// Holds a raw value that is passed by ref together with the bit index, so the bound method can
	/// fill it in. ReadBitItem uses it.
	/// </summary>
	private sealed class RefWriteState<TRaw, TResult>
	{
		public WelratorSession.WriteRef<TRaw> read;

		public PlcAddress2 address;

		public TRaw value;

		public OperationStatus status;

		public PlcTag tag;

		internal int Execute(DeviceSession session)
		{
			// value starts as the caller's initial raw value and holds whatever the bound method
			// leaves in it, which ReadBitItem then converts.
			int result = this.read(DataTypeMapper.ToChar(this.address.GetAreaType()), (uint)((this.address.GetAreaNumber() == -1) ? 0 : this.address.GetAreaNumber()), (uint)this.address.GetByteOffset(), (uint)this.address.GetBitIndex(), ref this.value);
			this.status.SetResult((ErrorCode2)result);
			this.status.SetDataType(this.tag);
			return result;
		}
	}
}
