/*
 * Reads and writes the four-byte RFC1006 frame header. Byte 0 is 3, byte 1 is 0, and bytes 2 and 3
 * hold the big-endian total length including the header.
 */
using System;
using System.Buffers.Binary;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess
{
	internal static class FrameHeader
	{
		public static Int32 ReadHeader(ReadOnlySpan<Byte> buffer, out Int32 length)
		{
			SpanExtensions.RequireLength(buffer, 4);

			if (buffer[0] != 3)
			{
				throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation,
					$"Not a RFC1006 completion indication. Message header byte '{buffer[0]}'.");
			}

			// The header size is subtracted to give the payload size; bytes 03 00 00 1F yield 31 -
			// 4 = 27.
			length = BinaryPrimitives.ReadUInt16BigEndian(buffer.Slice(2)) - 4;

			if (length < 0)
			{
				throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, "Negative message length.");
			}

			return 4;
		}

		public static Int32 WriteHeader(Span<Byte> buffer, Int32 length)
		{
			// 65531 plus the 4 header bytes is 65535, the largest value the 16-bit length field
			// holds.
			if ((length < 0) || (length > 65531))
			{
				throw new ArgumentOutOfRangeException(nameof(length));
			}

			if (buffer.Length < 4)
			{
				throw new ArgumentException();
			}

			var rfcLength = (UInt16)(4 + length);
			var iPosition = 0;

			// Position 0: Always the constant 0x03
			buffer[iPosition++] = 3;

			// Position 1: Always the constant 0x00
			buffer[iPosition++] = 0;

			// Position 2: Upper byte of message length
			BinaryPrimitives.WriteUInt16BigEndian(buffer.Slice(iPosition), rfcLength);
			iPosition += 2;

			return iPosition;
		}
	}
}
