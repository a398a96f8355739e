/*
 * Carries the details of an incoming client connection to an event handler and lets that handler
 * create at most one session from them. CreateSession and ClaimSession both lock the server's sync
 * root. Once ClaimSession has run, CreateSession throws, and a second CreateSession call also
 * throws. The created session is added to the listener's client list before it is returned.
 * ClaimSession returns whatever session exists, which is null if none was created.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class ClientConnectedEventArgs : EventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TcpServer server;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TcpServer.ListenerState listenerState;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Socket socket;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Rfc1006Connection connection;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int requestSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPEndPoint remoteEndPoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ClientMessage parameters;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IsoTcpConnection session;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool claimed;

		/// <summary>
		/// No argument is checked; the values are stored as given.
		/// </summary>
		internal ClientConnectedEventArgs(TcpServer server, TcpServer.ListenerState listenerState, Socket socket, Rfc1006Connection connection, int requestSize, IPEndPoint remoteEndPoint, ClientMessage parameters)
		{
			this.server = server;
			this.listenerState = listenerState;
			this.socket = socket;
			this.connection = connection;
			this.requestSize = requestSize;
			this.remoteEndPoint = remoteEndPoint;
			this.parameters = parameters;
		}

		public TcpServer GetServer()
		{
			return this.server;
		}

		public Socket GetSocket()
		{
			return this.socket;
		}

		public IPEndPoint GetRemoteEndPoint()
		{
			return this.remoteEndPoint;
		}

		public ClientMessage GetParameters()
		{
			return this.parameters;
		}

		public IsoTcpConnection CreateSession()
		{
			object obj = this.server.GetSyncRoot();
			lock (obj)
			{
				if (this.claimed)
				{
					throw new InvalidOperationException(StringResources.GetString(-1445225588));
				}
				if (this.session != null)
				{
					throw new InvalidOperationException(StringResources.GetString(-1445225526));
				}
				// The new client id is drawn from the server before validation and passed into
				// ValidateRequest.
				int num = this.server.NextClientId();
				int count;
				int parameterCount;
				bool endOfRequest;
				// The request is checked against the request size, the TPDU size, both TSAPs and
				// the new id before the session is built.
				Rfc1006Connection.ValidateRequest(this.requestSize, this.parameters.GetTpduSize(), this.parameters.GetSourceTsap(), this.parameters.GetDestinationTsap(), num, out count, out parameterCount, out endOfRequest);
				IsoTcpConnection result = new IsoTcpConnection(this.server, this.listenerState, this.socket, this.connection, this.remoteEndPoint, this.parameters, num);
				// Registration and storing the session both happen inside the lock, so a
				// concurrent ClaimSession sees either no session or one already in the client
				// list.
				this.listenerState.GetClients().Add(result);
				this.session = result;
				return result;
			}
		}

		internal IsoTcpConnection ClaimSession()
		{
			object obj = this.server.GetSyncRoot();
			lock (obj)
			{
				// claimed is set even when no session exists, which blocks any later
				// CreateSession.
				this.claimed = true;
				return this.session;
			}
		}
    }
}
