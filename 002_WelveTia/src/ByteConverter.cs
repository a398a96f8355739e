/*
 * Converts controller values to and from big-endian byte arrays. Integer reads take the host-order
 * value from BitConverter and pass it through IPAddress.HostToNetworkOrder, which swaps the bytes
 * on little-endian hosts; writes swap the same way before GetBytes. Unsigned, float and double
 * forms reuse the signed integer paths by reinterpreting bits. Dates and time spans are built on
 * the integer forms or on separate date codecs.
 */
using System;
using System.Linq;
using System.Net;

internal static class ByteConverter
{
    /// <summary>
    /// None of the readers check bounds, so an offset past the data makes the indexer or
    /// BitConverter throw.
    /// </summary>
    public static byte ReadByte(byte[] data, int offset)
    {
        return data[offset];
    }

    public static sbyte ReadSByte(byte[] data, int offset)
    {
        return (sbyte)data[offset];
    }

    public static char ReadChar(byte[] data, int offset)
    {
        return (char)data[offset];
    }

    public static short ReadInt16(byte[] data, int offset)
    {
        // Bytes 0x01 0x02 at the offset read as 0x0102, which is 258, on a little-endian host.
        return IPAddress.HostToNetworkOrder(BitConverter.ToInt16(data, offset));
    }

    public static ushort ReadUInt16(byte[] data, int offset)
    {
        return (ushort)ReadInt16(data, offset);
    }

    public static int ReadInt32(byte[] data, int offset)
    {
        return IPAddress.HostToNetworkOrder(BitConverter.ToInt32(data, offset));
    }

    public static uint ReadUInt32(byte[] data, int offset)
    {
        return (uint)ReadInt32(data, offset);
    }

    public static long ReadInt64(byte[] data, int offset)
    {
        return IPAddress.HostToNetworkOrder(BitConverter.ToInt64(data, offset));
    }

    public static ulong ReadUInt64(byte[] data, int offset)
    {
        return (ulong)ReadInt64(data, offset);
    }

    public static float ReadSingle(byte[] data, int offset)
    {
        // The four bytes are first read as a big-endian int, and then the same bits are
        // reinterpreted as a float.
        return BitConverter.ToSingle(BitConverter.GetBytes(ReadInt32(data, offset)), 0);
    }

    public static double ReadDouble(byte[] data, int offset)
    {
        return BitConverter.ToDouble(BitConverter.GetBytes(ReadInt64(data, offset)), 0);
    }

    public static string ReadString(byte[] data, int offset)
    {
        // The length comes from the byte at offset + 1, and the characters start at offset + 2,
        // one byte each; the byte at offset is not read.
        byte b = data[offset + 1];
        char[] array = new char[b];
        for (int i = 0; i < b; i++)
        {
            array[i] = (char)data[offset + 2 + i];
        }
        return new string(array);
    }

    public static DateTime ReadDateDays(byte[] data, int offset)
    {
        // The value is a day count from DateTag.MinDate, so 0 gives that date itself and 1 gives
        // the next day.
        return DateTag.MinDate.AddDays(ReadUInt16(data, offset));
    }

    public static DateTime ReadDateTime(byte[] data, int offset)
    {
        byte[] array = new byte[8];
        Array.Copy(data, offset, array, 0, array.Length);
        return DateTimeVariable2.FromBytes(array);
    }

    public static DateTime ReadExtendedDateTime(byte[] data, int offset)
    {
        byte[] array = new byte[12];
        Array.Copy(data, offset, array, 0, array.Length);
        return DateTimeVariable.DecodeBytes(array);
    }

    public static TimeSpan ReadMilliseconds(byte[] data, int offset)
    {
        return MillisecondsToSpan(ReadInt32(data, offset));
    }

    internal static TimeSpan MillisecondsToSpan(int milliseconds)
    {
        return TimeSpan.FromMilliseconds(milliseconds);
    }

    public static TimeSpan ReadUnsignedMilliseconds(byte[] data, int offset)
    {
        return TimeSpan.FromMilliseconds(ReadUInt32(data, offset));
    }

    public static TimeSpan ReadCompactSpan(byte[] data, int offset)
    {
        return NativeS5Time.ToTimeSpan(ReadUInt16(data, offset));
    }

    public static byte[] WriteByte(byte value)
    {
        return new byte[1] { value };
    }

    public static byte[] WriteSByte(sbyte value)
    {
        return WriteByte((byte)value);
    }

    public static byte[] WriteChar(char value)
    {
        return new byte[1] { (byte)value };
    }

    public static byte[] WriteInt16(short value)
    {
        // Writing uses the same swap, so 258 becomes the bytes 0x01 0x02 on a little-endian host.
        value = IPAddress.NetworkToHostOrder(value);
        return BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt16(ushort value)
    {
        return WriteInt16((short)value);
    }

    public static byte[] WriteInt32(int value)
    {
        value = IPAddress.NetworkToHostOrder(value);
        return BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt32(uint value)
    {
        return WriteInt32((int)value);
    }

    public static byte[] WriteInt64(long value)
    {
        value = IPAddress.NetworkToHostOrder(value);
        return BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt64(ulong value)
    {
        return WriteInt64((long)value);
    }

    public static byte[] WriteSingle(float value)
    {
        return WriteInt32(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteDouble(double value)
    {
        return WriteInt64(BitConverter.ToInt64(BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteString(string value)
    {
        // Writes a zero byte, a length byte and then one byte per character: "AB" gives 00 02 41
        // 42, a null or empty string gives 00 00, and strings longer than 254 characters are cut
        // to 254. Each character keeps only its low byte.
        if (string.IsNullOrEmpty(value))
        {
            return new byte[2];
        }
        byte b = (byte)Math.Min(value.Length, 254);
        byte[] array = new byte[b + 2];
        array[1] = b;
        for (int i = 0; i < b; i++)
        {
            array[i + 2] = (byte)value[i];
        }
        return array;
    }

    public static byte[] WriteDate(DateTime value, DateFormat format)
    {
        // Date stores whole days from DateTag.MinDate in two bytes, and the cast drops any
        // fraction of a day. The other formats go to the date codecs, and an unknown format throws
        // NotSupportedException.
        if (format == DateFormat.Date)
        {
            return WriteUInt16((ushort)value.Subtract(DateTag.MinDate).TotalDays);
        }
        if (format == DateFormat.DateAndTime)
        {
            return DateTimeVariable2.ToBytes(value);
        }
        if (format == DateFormat.DateTimeLong)
        {
            return DateTimeVariable.EncodeBytes(value);
        }
        throw new NotSupportedException();
    }

    public static byte[] WriteTimeSpan(TimeSpan value, TimeSpanFormat format)
    {
        // Time stores whole milliseconds as a signed int, so 1.5 ms becomes 1; UnsignedTime uses
        // the unsigned form.
        if (format == TimeSpanFormat.Time)
        {
            return WriteInt32((int)value.TotalMilliseconds);
        }
        if (format == TimeSpanFormat.UnsignedTime)
        {
            return WriteUInt32((uint)value.TotalMilliseconds);
        }
        if (format == TimeSpanFormat.S5Time)
        {
            return WriteUInt16(NativeS5Time.FromTimeSpan(value));
        }
        throw new NotSupportedException();
    }
}
