/*
 * Exception for failed controller communication that keeps an error code, a numeric detail and
 * optionally the tag involved, and builds its message from them through
 * OperationStatus.DescribeResult. Rethrow turns any caught exception into this type. GetObjectData
 * and the protected constructor carry all three values across serialization.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
[Serializable]
internal sealed class CommunicationException : Exception
{
	/// <summary>
	/// Leaves the stored code and detail at zero and sets no tag.
	/// </summary>
	public CommunicationException()
	{
	}
	public CommunicationException(ErrorCode2 oPlcErrorCode) : this(oPlcErrorCode, 0, null)
	{
	}
	public CommunicationException(ErrorCode2 oPlcErrorCode, int iErrorDetails) : this(oPlcErrorCode, iErrorDetails, null)
	{
	}
	public CommunicationException(ErrorCode2 oPlcErrorCode, int iErrorDetails, Exception oInnerException) : base(CommunicationException.GetMessage(oPlcErrorCode, iErrorDetails, oInnerException), oInnerException)
	{
		this.oPlcErrorCode = (int)oPlcErrorCode;
		this.iErrorDetails = iErrorDetails;
	}
	public CommunicationException(ErrorCode2 oPlcErrorCode, int iErrorDetails, Exception oInnerException, PlcTag oAddress) : base(CommunicationException.GetMessage(oPlcErrorCode, iErrorDetails, oInnerException, oAddress), oInnerException)
	{
		this.oPlcErrorCode = (int)oPlcErrorCode;
		this.iErrorDetails = iErrorDetails;
		this.oAddress = oAddress;
	}
	protected CommunicationException(SerializationInfo oInfo, StreamingContext oContext) : base(oInfo, oContext)
	{
		ArgumentGuard.ValidateNotNull(oInfo, "oInfo", false);
		this.oPlcErrorCode = oInfo.GetInt32("PlcErrorCode");
		this.iErrorDetails = oInfo.GetInt32("ErrorDetails");
		if (oInfo.GetBoolean("HasAddress"))
		{
			PlcDataType oPlcDataType = (PlcDataType)oInfo.GetInt32("AddressType");
			PlcAddress2 oPlcDevice = PlcAddress2.Parse(oInfo.GetString("AddressDevice"));
			int iByteOffset = oInfo.GetInt32("AddressByteOffset");
			this.oAddress = PlcTag.Create(oPlcDataType, (PlcValue2)oPlcDevice, iByteOffset);
		}
	}
	public ErrorCode2 GetErrorCode()
	{
		return (ErrorCode2)this.oPlcErrorCode;
	}
	public int GetErrorCodeValue()
	{
		return this.oPlcErrorCode;
	}
	public int GetDetail()
	{
		return this.iErrorDetails;
	}
	public PlcTag GetInnerItem()
	{
		return this.oAddress;
	}
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo oInfo, StreamingContext oContext)
	{
		ArgumentGuard.ValidateNotNull(oInfo, "oInfo", false);
		base.GetObjectData(oInfo, oContext);
		oInfo.AddValue("PlcErrorCode", this.oPlcErrorCode);
		oInfo.AddValue("ErrorDetails", this.iErrorDetails);
		// HasAddress is always written so that the reading constructor knows whether the three
		// address keys follow.
		oInfo.AddValue("HasAddress", this.oAddress != null);
		if (this.oAddress != null)
		{
			oInfo.AddValue("AddressType", (int)this.oAddress.GetDataType());
			oInfo.AddValue("AddressDevice", this.oAddress.Create().ToString());
			oInfo.AddValue("AddressByteOffset", this.oAddress.GetArrayLength());
		}
	}
	internal static void Rethrow(Exception oException)
	{
		TraceLog.LogException<Exception>(oException);
		if (oException is LicenseException)
		{
			ExceptionDispatchInfo.Capture(oException).Throw();
		}
		CommunicationException ex = oException as CommunicationException;
		if (ex != null)
		{
			throw ex;
		}
		ErrorCode2 plcErrorCode = ErrorCode2.SystemError;
		int oErrorDetails = 0;
		// A timeout maps to TimeoutConnectingPlc with detail 0. A SocketException stays
		// SystemError but records its SocketErrorCode, for example 10061 for ConnectionRefused.
		// Every other exception gives SystemError with detail 0.
		if (oException is TimeoutException)
		{
			plcErrorCode = ErrorCode2.TimeoutConnectingPlc;
		}
		else
		{
			SocketException ex2 = oException as SocketException;
			if (ex2 != null)
			{
				oErrorDetails = (int)ex2.SocketErrorCode;
			}
		}
		oException = new CommunicationException(plcErrorCode, oErrorDetails, oException);
		// Logged a second time so that the trace shows both the original exception and the
		// wrapping one.
		TraceLog.LogException<Exception>(oException);
		throw oException;
	}
	private static string GetMessage(ErrorCode2 oPlcErrorCode, int iErrorDetails, Exception oInnerException)
	{
		return CommunicationException.GetMessage(oPlcErrorCode, iErrorDetails, oInnerException, null);
	}
	private static string GetMessage(ErrorCode2 oPlcErrorCode, int iErrorDetails, Exception oInnerException, PlcTag oAddress)
	{
		// Without an inner exception the message is only the described result; with one, the
		// Format_SystemExceptionMessageAddition template receives the described result, a newline
		// and the inner message.
		string text = OperationStatus.DescribeResult(oPlcErrorCode, iErrorDetails, oAddress);
		if (oInnerException == null)
		{
			return text;
		}
		return string.Format(ResourceText.Format_SystemExceptionMessageAddition, text, Environment.NewLine, oInnerException.Message);
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int oPlcErrorCode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int iErrorDetails;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcTag oAddress;
}
