/*
 * Tunes a connection socket before use. It turns off Nagle batching and resets keep-alive.
 * Optionally it makes close abortive and applies keep-alive timing from RetryOptions.
 */
using System.Net.Sockets;

internal static class SocketConfigurer
{
    public static void ConfigureSocket(Socket socket, RetryOptions options, bool resetOnClose)
    {
        socket.NoDelay = true;
        SocketExtensions.ClearTcpKeepAlive(socket);
        if (resetOnClose)
        {
            try
            {
                // A zero-second linger makes Close reset the connection instead of shutting down
                // gracefully. A failure to set it is ignored.
                socket.LingerState = new LingerOption(enable: true, 0);
            }
            catch (SocketException)
            {
            }
        }
        // Without options, keep-alive stays as ClearTcpKeepAlive left it.
        if (options == null)
        {
            return;
        }
        try
        {
            SocketExtensions.SetTcpKeepAlive(socket, options.GetEnabled(), options.GetFirstLimit(), options.GetSecondLimit(), options.GetThirdLimit());
        }
        catch (SocketException)
        {
        }
    }
}
