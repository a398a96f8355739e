/*
 * Exposes address, rack and slot of an IP device end point to COM. Each member casts
 * GetNativeEndPoint to the native IPDeviceEndPoint on every access, so this wrapper keeps no state
 * of its own. The internal constructors pass their arguments to the matching native constructor
 * and are reached through IPDeviceEndPointFactory.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[Guid("7D8A21CD-94C5-41F3-AD64-0A2463031C52")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("IPS7Adv.IPDeviceEndPoint")]
[ComVisible(true)]
public class IPDeviceEndPoint : PlcDeviceEndPoint, IIPDeviceEndPoint
{
	public string Address
	{
		get
		{
			// Returns the native address as text.
			return ((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Address.ToString();
		}
		set
		{
			Guard.bqp(value, ResourceStrings2.GetString(-1955382219), false);
			// The new text is parsed only when it differs from the current text, so setting the
			// same string leaves the native address untouched. Invalid text makes IPAddress.Parse
			// throw FormatException.
			if (!((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Address.ToString().Equals(value))
			{
				((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Address = IPAddress.Parse(value);
			}
		}
	}

	/// <summary>
	/// Both flags are read-only views of the native end point.
	/// </summary>
	public bool IsCustomRack => ((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).IsCustomRack;

	public bool IsCustomSlot => ((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).IsCustomSlot;

	public int Rack
	{
		get
		{
			return ((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Rack;
		}
		set
		{
			((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Rack = value;
		}
	}

	public int Slot
	{
		get
		{
			return ((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Slot;
		}
		set
		{
			((Welrator.Advanced.IPDeviceEndPoint)GetNativeEndPoint()).Slot = value;
		}
	}

	/// <summary>
	/// The native end point is created here and handed to the base, which owns it from then on.
	/// </summary>
	internal IPDeviceEndPoint(string address)
		: base(new Welrator.Advanced.IPDeviceEndPoint(address))
	{
	}

	internal IPDeviceEndPoint(string address, int rack)
		: base(new Welrator.Advanced.IPDeviceEndPoint(address, rack))
	{
	}

	internal IPDeviceEndPoint(string address, int rack, int slot)
		: base(new Welrator.Advanced.IPDeviceEndPoint(address, rack, slot))
	{
	}
}
