/*
 * The values of a received CR TPDU as Rfc1006Connection hands them on: the peer's source
 * reference, its proposed TPDU size and both transport selectors, the calling one being the
 * peer's own (source) and the called one this side's (destination). 002's ChallengeResult holds
 * the same four values for its own transport.
 */
using System;
using System.Diagnostics;

namespace PlcAccess
{
	internal readonly struct ClientMessage
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int sourceReference;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int tpduSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ReadOnlyMemory<byte>? calledTSelector;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ReadOnlyMemory<byte>? callingTSelector;

		public ClientMessage(int sourceReference, int tpduSize, ReadOnlyMemory<byte>? calledTSelector, ReadOnlyMemory<byte>? callingTSelector)
		{
			this.sourceReference = sourceReference;
			this.tpduSize = tpduSize;
			this.calledTSelector = calledTSelector;
			this.callingTSelector = callingTSelector;
		}

		public int GetTpduSize()
		{
			return this.tpduSize;
		}

		public ReadOnlyMemory<byte>? GetSourceTsap()
		{
			return this.callingTSelector;
		}

		public ReadOnlyMemory<byte>? GetDestinationTsap()
		{
			return this.calledTSelector;
		}
	}
}
