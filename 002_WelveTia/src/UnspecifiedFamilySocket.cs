/*
 * Network channel whose address family is always reported as Unspecified.
 */
using System.Net.Sockets;

internal sealed class UnspecifiedFamilySocket : NetworkChannelBase
{
  public override AddressFamily AddressFamily => AddressFamily.Unspecified;
}
