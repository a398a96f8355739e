/*
 * Disposes a socket, first closing it with a zero timeout when an abortive close is requested.
 */
using System.Net.Sockets;

internal static class SocketCloser
{
	public static void Close(Socket socket, bool abort)
	{
		if (abort)
		{
			try
			{
				socket.Close(0);
				return;
			}
			finally
			{
				socket.Dispose();
			}
		}

		socket.Dispose();
	}
}
