/*
 * Reports ISO-on-TCP failures as an IOException that pairs an Rfc1006Error with an optional
 * disconnect reason. When no message is passed, a fixed text for the error kind is used.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Lorvirix.Link.IsoOnTcp
{
	internal sealed class Rfc1006Exception : IOException
	{
		#region Constructors

		[SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors", Justification = "We know exactly what we are doing here.")]
		public Rfc1006Exception(Rfc1006Error error, String message = null, Exception innerException = null) :
			base(message ?? GetDefaultMessage(error), innerException)
		{
			Error = error;
		}

		#endregion
		#region Constructors (Internal)

		/// <summary>
		/// Always ConnectionRejected with no inner exception; this is the only constructor that
		/// sets DisconnectReason.
		/// </summary>
		[SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors", Justification = "We know exactly what we are doing here.")]
		internal Rfc1006Exception(String message, Byte disconnectReason) : this(Rfc1006Error.ConnectionRejected, message, null)
		{
			DisconnectReason = disconnectReason;
		}

		#endregion
		#region Properties

		public Rfc1006Error Error { get; }

		/// <summary>
		/// Null unless the internal constructor was used.
		/// </summary>
		public Byte? DisconnectReason { get; }

		#endregion
		#region Methods (Private)

		private static String GetDefaultMessage(Rfc1006Error error)
		{
			switch (error)
			{
				case Rfc1006Error.ProtocolViolation: return "RFC1006 protocol violation.";
				case Rfc1006Error.ConnectionRejected: return "RFC1006 open request rejected.";
				case Rfc1006Error.ConnectionClosedPrematurely: return "RFC1006 connection closed prematurely.";
				case Rfc1006Error.MessageTooLarge: return "RFC1006 message too large.";
				case Rfc1006Error.Aborted: return "RFC1006 connection aborted.";
				// Fallback for any error value without its own text.
				default: return "RFC1006 error.";
			}
		}

		#endregion
	}
}
