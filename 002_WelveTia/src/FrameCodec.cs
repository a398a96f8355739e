/*
 * Reads and writes the four-byte ISO-on-TCP header: version byte 3, a reserved byte, and a
 * big-endian 16-bit total length that includes the header. Both methods return 4, the bytes
 * consumed or written.
 */
using System;
using System.Buffers.Binary;

internal static class FrameCodec
{
    public static int ReadHeader(ReadOnlySpan<byte> s, out int payloadLength)
    {
        SpanExtensions.EnsureLength(s, 4);
        if (s[0] != 3)
        {
            throw new ProtocolIOException(ErrorCode.ReceiveError, string.Format(Resources.ERR_UNSUPPORTED_ISO_TCP_FRAME, s[0]), null);
        }
        // Bytes 03 00 00 1F give a total of 31 and a payload of 27; any total below 4 goes
        // negative and is rejected.
        payloadLength = (int)BinaryPrimitives.ReadUInt16BigEndian(s.Slice(2)) - 4;
        if (payloadLength < 0)
        {
            throw new ProtocolIOException(ErrorCode.ReceiveError, Resources.ERR_ISO_TCP_FRAME_TOO_SHORT, null);
        }
        return 4;
    }

    public static int WriteHeader(Span<byte> s, int length)
    {
        // 0xFFFB is 65535 minus the four header bytes, the largest payload whose total still fits
        // the 16-bit field.
        if (length < 0 || length > 0xFFFB)
        {
            throw new ArgumentOutOfRangeException(Resources.ERR_INVALID_PDU_LENGTH);
        }
        if (s.Length < 4)
        {
            throw new ArgumentException();
        }
        var totalLength = (ushort)(4 + length);
        int index = 0;
        s[index++] = 3;                                 // version, fixed 3
        s[index++] = 0;                                 // reserved byte, fixed 0
        BinaryPrimitives.WriteUInt16BigEndian(s.Slice(index), totalLength);
        index += sizeof(UInt16);
        return index;
    }
}
