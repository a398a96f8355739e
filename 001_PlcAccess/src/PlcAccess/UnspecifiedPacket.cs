/*
 * Moved from NullPlcDevice.cs: an end point that reports no address family.
 */
namespace PlcAccess
{
	internal sealed class UnspecifiedPacket : PacketBase
	{
		public UnspecifiedPacket()
		{
		}

		public override global::System.Net.Sockets.AddressFamily AddressFamily
		{
			get
			{
				return global::System.Net.Sockets.AddressFamily.Unspecified;
			}
		}
	}
}
