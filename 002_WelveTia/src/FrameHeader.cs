/*
 * Validates a frame header when it is constructed and answers questions about its type byte and
 * flag. The constructor rejects empty data. It then checks the length reported by HeaderLength() against
 * the buffer size and against limits that depend on the type byte at index 1.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Net.Sockets;

internal readonly partial struct FrameHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlyMemory<byte> data;

	public FrameHeader(ReadOnlyMemory<byte> data)
	{
		if (data.Length < 1)
		{
			throw new ProtocolIOException(ErrorCode.InvalidFrame, StringTable.aqh(1156717421), null);
		}
		this.data = data;
		// Passing the first three tests implies at least two bytes, so the type tests that follow
		// can read index 1. Example: with byte 1 at 240 only 3 passes; at 224, any value from 7 to
		// 255 that fits the buffer passes.
		if (HeaderLength() > data.Length || HeaderLength() < 2 || HeaderLength() > 255 || (IsTypeF0Marker() && HeaderLength() != 3) || ((IsTypeE0Marker() || IsTypeD0Marker() || IsType80Marker()) && HeaderLength() < 7))
		{
			throw new ProtocolIOException(ErrorCode.InvalidFrame, StringTable.aqh(1156717363), null);
		}
	}

	public bool HasMaskBit()
	{
		if (IsTypeF0Marker())
		{
			// Only the 240 type has this flag, the top bit of byte 2. That byte exists because
			// such headers must be exactly 3 long.
			return (HeaderBytes().Span[2] & 0x80) == 128;
		}
		return false;
	}

	public bool IsTypeE0Marker()
	{
		return HeaderBytes().Span[1] == 224;
	}

	public bool IsTypeD0Marker()
	{
		return HeaderBytes().Span[1] == 208;
	}

	public bool IsType80Marker()
	{
		return HeaderBytes().Span[1] == 128;
	}

	public bool IsTypeF0Marker()
	{
		return HeaderBytes().Span[1] == 240;
	}

	/// <summary>
	/// The length byte counts the bytes after itself, so the header is one byte longer.
	/// </summary>
	public int HeaderLength()
	{
		return data.Span[0] + 1;
	}

	public ReadOnlyMemory<byte> HeaderBytes()
	{
		return data.Slice(0, HeaderLength());
	}

	public ReadOnlyMemory<byte> UserData()
	{
		return data.Slice(HeaderLength());
	}
}
