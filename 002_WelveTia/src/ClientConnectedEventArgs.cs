/*
 * Carries one incoming client's socket, stream, endpoint and request to the server's handler,
 * which may accept the client once. Accept and TakeSession share the server's sync root lock and
 * two state fields: connection records the accepted session, and isDisposed closes the chance to
 * accept. After TakeSession has run, Accept throws, and the server gets back the accepted
 * connection, or null if the handler never accepted.
 */
using System;
using System.Net;
using System.Net.Sockets;

sealed class ClientConnectedEventArgs : EventArgs
{
    readonly TcpServer server;
    readonly TcpServer.ListenerState listenerState;
    readonly Socket socket;
    readonly PacketStream packetStream;
    readonly int numberOfOutCommandBytes;
    readonly IPEndPoint remoteIPEndPoint;
    readonly ChallengeResult clientRequest;
    SocketConnection? connection;
    bool isDisposed;

    internal ClientConnectedEventArgs(
        TcpServer server,
        TcpServer.ListenerState listenerState,
        Socket socket,
        PacketStream packetStream,
        int numberOfOutCommandBytes,
        IPEndPoint remoteIPEndPoint,
        ChallengeResult clientRequest)
    {
        this.server = server;
        this.listenerState = listenerState;
        this.socket = socket;
        this.packetStream = packetStream;
        this.numberOfOutCommandBytes = numberOfOutCommandBytes;
        this.remoteIPEndPoint = remoteIPEndPoint;
        this.clientRequest = clientRequest;
    }

    public TcpServer GetServer()
    {
        return server;
    }

    public Socket GetClientSocket()
    {
        return socket;
    }

    public IPEndPoint GetRemoteEndPoint()
    {
        return remoteIPEndPoint;
    }

    public ChallengeResult GetOptions()
    {
        return clientRequest;
    }

    /// <summary>
    /// Negotiates with the client's minor version, signature and nonce under a new connection id,
    /// then creates the connection and adds it to the listener's list. A second call throws instead
    /// of making another connection. If Negotiate throws, nothing is added to the list and
    /// connection stays null.
    /// </summary>
    public SocketConnection Accept()
    {
        lock (server.GetSyncRoot())
        {
            if (isDisposed)
                throw new InvalidOperationException(SR.S7ServerConnectingEventArgsDisposed());

            if (connection != null)
                throw new InvalidOperationException(SR.S7ServerConnectingEventArgsYetConnected());

            int connectionId = server.NextConnectionId();

            int numberOfOutMessageBytes;
            int numberOfInCommandBytes;
            bool allowReadWrite;
            PacketStream.Negotiate(numberOfOutCommandBytes, clientRequest.GetMinorVersion(), clientRequest.GetSignature(), clientRequest.GetNonce(), connectionId, out numberOfOutMessageBytes, out numberOfInCommandBytes, out allowReadWrite);

            SocketConnection s = new SocketConnection(server, listenerState, socket, packetStream, remoteIPEndPoint, clientRequest, connectionId);
            listenerState.GetConnectionList().Add(s);

            connection = s;
            return connection;
        }
    }

    /// <summary>
    /// Marks the arguments as used up, so any later Accept throws, and returns the accepted
    /// connection, or null if none was accepted.
    /// </summary>
    internal SocketConnection TakeSession()
    {
        lock (server.GetSyncRoot())
        {
            isDisposed = true;
            return connection;
        }
    }
}
