/*
 * Controller name stored with its surrounding whitespace removed, compared case-insensitively by
 * ordinal rules and serialized under the key PlcName. Instances come from Parse, TryParse or the
 * implicit string conversion, and the private constructor trims the text again.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
[Serializable]
internal sealed class TrimmedName : PlcValue2, IEquatable<TrimmedName>, IComparable<TrimmedName>
{
	[DebuggerStepThrough]
	protected TrimmedName(SerializationInfo oInfo, StreamingContext oContext)
	{
		ArgumentGuard.ValidateNotNull(oInfo, "oInfo", false);
		this.sPlcName = oInfo.GetString("PlcName");
	}
	[DebuggerStepThrough]
	private TrimmedName(string sPlcName)
	{
		ArgumentGuard.ValidateNotEmpty(sPlcName, "sPlcName");
		this.sPlcName = sPlcName.Trim();
	}
	public string GetValue()
	{
		return this.sPlcName;
	}
	[DebuggerStepThrough]
	public static bool operator <(TrimmedName oLeft, TrimmedName oRight)
	{
		ArgumentGuard.ValidateNotNull(oLeft, "oLeft", false);
		return oLeft.CompareTo(oRight) < 0;
	}
	[DebuggerStepThrough]
	public static bool operator <=(TrimmedName oLeft, TrimmedName oRight)
	{
		ArgumentGuard.ValidateNotNull(oLeft, "oLeft", false);
		return oLeft.CompareTo(oRight) <= 0;
	}
	[DebuggerStepThrough]
	public static bool operator !=(TrimmedName oLeft, TrimmedName oRight)
	{
		return !(oLeft == oRight);
	}
	[DebuggerStepThrough]
	public static bool operator ==(TrimmedName oLeft, TrimmedName oRight)
	{
		if ((object)oLeft == null)
		{
			return (object)oRight == null;
		}
		return oLeft.Equals(oRight);
	}
	[DebuggerStepThrough]
	public static bool operator >(TrimmedName oLeft, TrimmedName oRight)
	{
		return (object)oLeft != null && oLeft.CompareTo(oRight) > 0;
	}
	[DebuggerStepThrough]
	public static bool operator >=(TrimmedName oLeft, TrimmedName oRight)
	{
		return (object)oLeft != null && oLeft.CompareTo(oRight) >= 0;
	}
	[DebuggerStepThrough]
	public static implicit operator TrimmedName(string sPlcName)
	{
		return TrimmedName.Parse(sPlcName);
	}
	[DebuggerStepThrough]
	public static TrimmedName Parse(string sPlcName)
	{
		if (sPlcName == null)
		{
			throw new FormatException(ResourceText.Ex_CannotParseNullAsPlcName);
		}
		sPlcName = sPlcName.Trim();
		if (sPlcName.Length == 0)
		{
			throw new FormatException(ResourceText.Ex_CannotParseEmptyStringAsPlcName);
		}
		return new TrimmedName(sPlcName);
	}
	[DebuggerStepThrough]
	public static bool TryParse(string sPlcName, out TrimmedName oResult)
	{
		oResult = null;
		if (sPlcName != null && sPlcName.Trim().Length != 0)
		{
			oResult = new TrimmedName(sPlcName);
		}
		return oResult != null;
	}
	public override int CompareTo(object oRight)
	{
		return this.CompareTo(oRight as TrimmedName);
	}
	public int CompareTo(TrimmedName oRight)
	{
		if ((object)oRight == null)
		{
			return 1;
		}
		return string.Compare(GetValue(), oRight.GetValue(), StringComparison.OrdinalIgnoreCase);
	}
	public override bool Equals(object oRight)
	{
		return this.Equals(oRight as TrimmedName);
	}
	public bool Equals(TrimmedName oRight)
	{
		return this.CompareTo(oRight) == 0;
	}
	public override int GetHashCode()
	{
		return StringComparer.OrdinalIgnoreCase.GetHashCode(GetValue());
	}
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo oInfo, StreamingContext oContext)
	{
		ArgumentGuard.ValidateNotNull(oInfo, "oInfo", false);
		oInfo.AddValue("PlcName", GetValue());
	}
	public override string ToString()
	{
		return GetValue();
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string sPlcName;
}
