/*
 * Sets or resets TCP keep-alive on a socket through Windows IOControl calls; on other platforms
 * both methods return without touching the socket.
 */
using System;
using System.Net.Sockets;

internal static class SocketExtensions
{
	private static readonly byte[] OptionEnabled = BitConverter.GetBytes(1);

	public static void SetKeepAliveValues(this Socket socket, bool enabled, int? time, int? interval, int? retries)
	{
		ArgumentGuard.ValidateNotNull(socket, "socket", false);
		if (Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			byte[] values = new byte[12];
			// Seconds become milliseconds under checked arithmetic, so null means 0 and more than
			// int.MaxValue / 1000 seconds throws OverflowException; e.g. 30 s becomes 30000 ms
			// (0x7530), written low byte first into bytes 4 to 7 as 0x30, 0x75, 0, 0.
			int timeMs = checked(time.GetValueOrDefault() * 1000);
			int intervalMs = checked(interval.GetValueOrDefault() * 1000);
			values[0] = (byte)(enabled ? 1 : 0);
			values[4] = (byte)timeMs;
			values[5] = (byte)(timeMs >> 8);
			values[6] = (byte)(timeMs >> 16);
			values[7] = (byte)(timeMs >> 24);
			values[8] = (byte)intervalMs;
			values[9] = (byte)(intervalMs >> 8);
			values[10] = (byte)(intervalMs >> 16);
			values[11] = (byte)(intervalMs >> 24);
			socket.IOControl(IOControlCode.KeepAliveValues, values, null);
		}
	}

	public static void ResetKeepAlive(this Socket socket)
	{
		ArgumentGuard.ValidateNotNull(socket, "socket", false);
		if (socket.ProtocolType == ProtocolType.Tcp && Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			try
			{
				socket.IOControl(-1744830441, OptionEnabled, new byte[0]);
			}
			catch (SocketException)
			{
			}
		}
	}
}
