/*
 * The states of an RFC 1006 transport; Closed and Faulted are final.
 */
namespace PlcAccess
{
	internal enum ConnectionState2
	{
		None,
		Connecting,
		Connected,
		Rejected,
		Failed,
		Closed,
		Faulted
	}
}
