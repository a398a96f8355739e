/*
 * Carries an accepted client connection to event handlers: its socket, its remote end point and
 * the stream used to talk to it. Handlers may replace the stream with SetStream until TakeStream
 * hands it over. After that, SetStream throws InvalidOperationException, so any wrapping of the
 * stream must happen before the take. All access to the stream is serialized on one private lock.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace PlcAccess
{
	internal sealed class ClientConnection : EventArgs
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly object syncRoot;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private Stream stream;

		/// <summary>
		/// Set by TakeStream and never reset, so it blocks every later SetStream call.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool streamTaken;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly Socket socket;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly IPEndPoint endPoint;

		internal ClientConnection(Socket socket, IPEndPoint endPoint, Stream stream)
		{
			this.syncRoot = new object();
			this.socket = socket;
			this.endPoint = endPoint;
			this.stream = stream;
		}

		public Socket GetSocket()
		{
			return this.socket;
		}

		public IPEndPoint GetEndPoint()
		{
			return this.endPoint;
		}

		public Stream GetStream()
		{
			Stream result;
			lock (this.syncRoot)
			{
				result = this.stream;
			}
			return result;
		}

		public void SetStream(Stream value)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			lock (this.syncRoot)
			{
				if (this.streamTaken)
				{
					throw new InvalidOperationException(StringResources.GetString(-1445232624));
				}
				this.stream = value;
			}
		}

		internal Stream TakeStream()
		{
			Stream result;
			lock (this.syncRoot)
			{
				this.streamTaken = true;
				result = this.stream;
			}
			return result;
		}
	}
}
