using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

/// <summary>
/// Specifies the addressing scheme of an endpoint.
/// </summary>
/// <remarks>The members correspond to those of the .NET enumeration <see cref="System.Net.Sockets.AddressFamily"/>.</remarks>
[ComVisible(true)]
[Guid("60D75BCB-431E-43E6-ABED-EFA148061BB2")]
[Description("Specifies the addressing scheme of an endpoint. The members correspond to those of the .NET enumeration System.Net.Sockets.AddressFamily.")]
public enum AddressFamily
{
	/// <summary>
	/// Unknown address family.
	/// </summary>
	[Description("Unknown address family.")]
	Unknown = -1,
	/// <summary>
	/// Unspecified address family.
	/// </summary>
	[Description("Unspecified address family.")]
	Unspecified = 0,
	/// <summary>
	/// Unix local to host address.
	/// </summary>
	[Description("Unix local to host address.")]
	Unix = 1,
	/// <summary>
	/// Address for IP version 4. This is the address family used by the SDK.
	/// </summary>
	[Description("Address for IP version 4. This is the address family used by the SDK.")]
	InterNetwork = 2,
	/// <summary>
	/// ARPANET IMP address.
	/// </summary>
	[Description("ARPANET IMP address.")]
	ImpLink = 3,
	/// <summary>
	/// Address for PUP protocols.
	/// </summary>
	[Description("Address for PUP protocols.")]
	Pup = 4,
	/// <summary>
	/// Address for MIT CHAOS protocols.
	/// </summary>
	[Description("Address for MIT CHAOS protocols.")]
	Chaos = 5,
	/// <summary>
	/// IPX or SPX address.
	/// </summary>
	[Description("IPX or SPX address.")]
	Ipx = 6,
	/// <summary>
	/// Address for Xerox NS protocols.
	/// </summary>
	[Description("Address for Xerox NS protocols.")]
	NS = 6,
	/// <summary>
	/// Address for OSI protocols.
	/// </summary>
	[Description("Address for OSI protocols.")]
	Osi = 7,
	/// <summary>
	/// Address for ISO protocols.
	/// </summary>
	[Description("Address for ISO protocols.")]
	Iso = 7,
	/// <summary>
	/// European Computer Manufacturers Association (ECMA) address.
	/// </summary>
	[Description("European Computer Manufacturers Association (ECMA) address.")]
	Ecma = 8,
	/// <summary>
	/// Address for Datakit protocols.
	/// </summary>
	[Description("Address for Datakit protocols.")]
	DataKit = 9,
	/// <summary>
	/// Address for CCITT protocols, such as X.25.
	/// </summary>
	[Description("Address for CCITT protocols, such as X.25.")]
	Ccitt = 10,
	/// <summary>
	/// IBM SNA address.
	/// </summary>
	[Description("IBM SNA address.")]
	Sna = 11,
	/// <summary>
	/// DECnet address.
	/// </summary>
	[Description("DECnet address.")]
	DecNet = 12,
	/// <summary>
	/// Direct data-link interface address.
	/// </summary>
	[Description("Direct data-link interface address.")]
	DataLink = 13,
	/// <summary>
	/// LAT address.
	/// </summary>
	[Description("LAT address.")]
	Lat = 14,
	/// <summary>
	/// NSC Hyperchannel address.
	/// </summary>
	[Description("NSC Hyperchannel address.")]
	HyperChannel = 15,
	/// <summary>
	/// AppleTalk address.
	/// </summary>
	[Description("AppleTalk address.")]
	AppleTalk = 16,
	/// <summary>
	/// NetBios address.
	/// </summary>
	[Description("NetBios address.")]
	NetBios = 17,
	/// <summary>
	/// VoiceView address.
	/// </summary>
	[Description("VoiceView address.")]
	VoiceView = 18,
	/// <summary>
	/// FireFox address.
	/// </summary>
	[Description("FireFox address.")]
	FireFox = 19,
	/// <summary>
	/// Banyan address.
	/// </summary>
	[Description("Banyan address.")]
	Banyan = 21,
	/// <summary>
	/// Native ATM services address.
	/// </summary>
	[Description("Native ATM services address.")]
	Atm = 22,
	/// <summary>
	/// Address for IP version 6 (not supported by the SDK).
	/// </summary>
	[Description("Address for IP version 6 (not supported by the SDK).")]
	InterNetworkV6 = 23,
	/// <summary>
	/// Address for Microsoft cluster products.
	/// </summary>
	[Description("Address for Microsoft cluster products.")]
	Cluster = 24,
	/// <summary>
	/// IEEE 1284.4 workgroup address.
	/// </summary>
	[Description("IEEE 1284.4 workgroup address.")]
	Ieee12844 = 25,
	/// <summary>
	/// IrDA address.
	/// </summary>
	[Description("IrDA address.")]
	Irda = 26,
	/// <summary>
	/// Address for Network Designers OSI gateway-enabled protocols.
	/// </summary>
	[Description("Address for Network Designers OSI gateway-enabled protocols.")]
	NetworkDesigners = 28,
	/// <summary>
	/// MAX address.
	/// </summary>
	[Description("MAX address.")]
	Max = 29
}
