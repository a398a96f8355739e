/*
 * Adjusts TCP keep-alive on sockets through IOControl calls that run only on Windows; on other
 * platforms both methods do nothing beyond the null check.
 */
#nullable enable

using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

internal static class SocketExtensions
{
    /// <summary>
    /// The value 1 as four bytes in machine byte order, passed as the input buffer of the control
    /// call in ClearTcpKeepAlive.
    /// </summary>
    private static readonly byte[] optionEnabled = BitConverter.GetBytes(1);

    public static void SetTcpKeepAlive(this Socket socket, bool onOff, int? keepAliveTime, int? keepAliveInterval, int? retryCount)
    {
        ArgumentGuard.ValidateNotNull(socket, nameof(socket), false);
#pragma warning disable CA1416 // This call site is reachable on all platforms. socket.IOControl(int, byte[], byte[]) is unsupported on: 'macOS', 'tvOS'
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Three 4-byte little-endian fields: the on/off flag, then the idle time and then the
            // probe interval, both in milliseconds.
            var buf = new byte[sizeof(uint) * 3];
            // Inputs are seconds, and null counts as 0. 30 seconds becomes 30000 = 0x7530, so
            // bytes 4 to 7 are 30 75 00 00. Checked arithmetic throws OverflowException once the
            // product passes the int range, e.g. at 3,000,000 seconds.
            var t = checked(keepAliveTime.GetValueOrDefault() * 1000);
            var i = checked(keepAliveInterval.GetValueOrDefault() * 1000);
            buf[0] = onOff ? (byte)0x01 : (byte)0x00;
            buf[4] = (byte)t;
            buf[5] = (byte)(t >>= 8);
            buf[6] = (byte)(t >>= 8);
            buf[7] = (byte)(t >>= 8);
            buf[8] = (byte)i;
            buf[9] = (byte)(i >>= 8);
            buf[10] = (byte)(i >>= 8);
            buf[11] = (byte)(i >>= 8);
            socket.IOControl(IOControlCode.KeepAliveValues, buf, null);
        }
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Socket.IOControl(int, byte[], byte[])' is unsupported on: 'macOS', 'tvOS'
    }

    public static void ClearTcpKeepAlive(this Socket socket)
    {
        ArgumentGuard.ValidateNotNull(socket, nameof(socket), false);
#pragma warning disable CA1416 // This call site is reachable on all platforms. socket.IOControl(int, byte[], byte[]) is unsupported on: 'macOS', 'tvOS'
        // Only TCP sockets on Windows are touched, and a SocketException from the call does not
        // propagate to the caller.
        if (socket!.ProtocolType == ProtocolType.Tcp && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            try
            {
                socket.IOControl(unchecked((int)0x98000017), SocketExtensions.optionEnabled, Array.Empty<byte>());
            }
            catch (SocketException)
            {
                // ignored
            }
        }
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Socket.IOControl(int, byte[], byte[])' is unsupported on: 'macOS', 'tvOS'
    }
}
