/// <summary>
/// Converts between PLC byte buffers and .NET values: the Read methods decode a value at an offset
/// in big-endian order, and the WriteValue overloads produce the matching big-endian bytes for a
/// single value. Unsigned and floating types reuse the signed integer paths, with floats carried as
/// their raw bit patterns. Dates and times are counted in days from TimeConstants.BaseDate, scaled
/// from milliseconds, or handed to PlcDateTimeVariable, DateTimeTag and PlcTimeSpanVariable. The
/// readers do no bounds checks of their own, so an offset too near the end surfaces as an exception
/// from BitConverter or the array index.
/// </summary>
internal static class ByteCodec
{
    public static byte ReadByte(byte[] buffer, int offset)
    {
        return buffer[offset];
    }

    public static sbyte ReadSByte(byte[] buffer, int offset)
    {
        return (sbyte)buffer[offset];
    }

    public static char ReadChar(byte[] buffer, int offset)
    {
        return (char)buffer[offset];
    }

    public static short ReadInt16BigEndian(byte[] buffer, int offset)
    {
        // BitConverter reads in host order and HostToNetworkOrder swaps on a little-endian host,
        // so bytes 0x12 0x34 give 0x1234 on any host.
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt16(buffer, offset));
    }

    public static ushort ReadUInt16BigEndian(byte[] buffer, int offset)
    {
        // Reinterprets the signed result, so bytes 0xFF 0xFF give 65535 here and -1 from
        // ReadInt16BigEndian.
        return (ushort)ReadInt16BigEndian(buffer, offset);
    }

    public static int ReadInt32BigEndian(byte[] buffer, int offset)
    {
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt32(buffer, offset));
    }

    public static uint ReadUInt32BigEndian(byte[] buffer, int offset)
    {
        return (uint)ReadInt32BigEndian(buffer, offset);
    }

    public static long ReadInt64BigEndian(byte[] buffer, int offset)
    {
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt64(buffer, offset));
    }

    public static ulong ReadUInt64BigEndian(byte[] buffer, int offset)
    {
        return (ulong)ReadInt64BigEndian(buffer, offset);
    }

    public static float ReadSingleBigEndian(byte[] buffer, int offset)
    {
        // Reorders the four bytes as an integer, then takes that integer's bits as a float with no
        // numeric conversion.
        return System.BitConverter.ToSingle(System.BitConverter.GetBytes(ReadInt32BigEndian(buffer, offset)), 0);
    }

    public static double ReadDoubleBigEndian(byte[] buffer, int offset)
    {
        return System.BitConverter.ToDouble(System.BitConverter.GetBytes(ReadInt64BigEndian(buffer, offset)), 0);
    }

    public static string ReadString(byte[] buffer, int offset)
    {
        // The length sits in the second byte and the characters start at the third; the first byte
        // is not read.
        byte length = buffer[offset + 1];
        char[] chars = new char[(int)length];
        for (int index = 0; index < length; index++)
        {
            // Each byte becomes one char, so only codes 0 to 255 come back.
            chars[index] = (char)buffer[offset + 2 + index];
        }

        return new string(chars);
    }

    public static System.DateTime ReadDateFromDays(byte[] buffer, int offset)
    {
        ushort days = ReadUInt16BigEndian(buffer, offset);
        // The stored value counts days from TimeConstants.BaseDate, so 0 gives the base date
        // itself and 65535 is the furthest date reachable.
        return TimeConstants.BaseDate.AddDays((double)days);
    }

    public static System.DateTime ReadDateTime8Bytes(byte[] buffer, int offset)
    {
        byte[] bytes = new byte[8];
        // Copies into a fixed 8-byte buffer so the converter sees only this value; fewer than 8
        // bytes after offset makes Array.Copy throw.
        System.Array.Copy((System.Array)buffer, offset, (System.Array)bytes, 0, bytes.Length);
        return PlcDateTimeVariable.FromBytes(bytes);
    }

    public static System.DateTime ReadDateTime12Bytes(byte[] buffer, int offset)
    {
        byte[] bytes = new byte[12];
        System.Array.Copy((System.Array)buffer, offset, (System.Array)bytes, 0, bytes.Length);
        return DateTimeTag.FromPlcBytes(bytes);
    }

    public static System.TimeSpan ReadTimeSpanSigned(byte[] buffer, int offset)
    {
        // The sign is kept, so a stored -1500 gives minus 1.5 seconds.
        return System.TimeSpan.FromMilliseconds((double)ReadInt32BigEndian(buffer, offset));
    }

    public static System.TimeSpan ReadTimeSpanUnsigned(byte[] buffer, int offset)
    {
        // Same as the signed read, but the raw 32 bits are taken unsigned, so 0xFFFFFFFF gives
        // about 49.7 days instead of minus 1 ms.
        return System.TimeSpan.FromMilliseconds((double)ReadUInt32BigEndian(buffer, offset));
    }

    public static System.TimeSpan ReadTimeSpanShort(byte[] buffer, int offset)
    {
        return PlcTimeSpanVariable.DecodeS5Time(ReadUInt16BigEndian(buffer, offset));
    }

    public static byte[] WriteValue(byte value)
    {
        return new byte[] { value };
    }

    public static byte[] WriteValue(sbyte value)
    {
        return WriteValue((byte)value);
    }

    public static byte[] WriteValue(char value)
    {
        return new byte[] { (byte)value };
    }

    public static byte[] WriteValue(short value)
    {
        // NetworkToHostOrder swaps just as HostToNetworkOrder does, so 0x1234 is emitted as bytes
        // 0x12 0x34 on any host.
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteValue(ushort value)
    {
        return WriteValue((short)value);
    }

    public static byte[] WriteValue(int value)
    {
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteValue(uint value)
    {
        return WriteValue((int)value);
    }

    public static byte[] WriteValue(long value)
    {
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteValue(ulong value)
    {
        return WriteValue((long)value);
    }

    public static byte[] WriteValue(float value)
    {
        return WriteValue(System.BitConverter.ToInt32(System.BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteValue(double value)
    {
        return WriteValue(System.BitConverter.ToInt64(System.BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            // Null and empty both give the two-byte header with length zero, which ReadString
            // reads back as an empty string.
            return new byte[2];
        }

        // Text longer than 254 characters is cut so the length fits one byte; "AB" yields 4 bytes
        // with 2 in the second byte.
        byte length = (byte)System.Math.Min(value.Length, 254);
        byte[] bytes = new byte[length + 2];
        bytes[1] = length;
        for (int index = 0; index < length; index++)
        {
            bytes[index + 2] = (byte)value[index];
        }

        return bytes;
    }

    public static byte[] WriteValue(System.DateTime value, DateFormat format)
    {
        if (format == DateFormat.Date)
        {
            // The cast truncates TotalDays, so a value 1.75 days after the base date is stored as
            // 1.
            return WriteValue((ushort)value.Subtract(TimeConstants.BaseDate).TotalDays);
        }
        if (format == DateFormat.DateAndTime)
        {
            return PlcDateTimeVariable.ToBytes(value);
        }
        if (format == DateFormat.DateTimeLong)
        {
            return DateTimeTag.ToPlcBytes(value);
        }
        throw new System.NotSupportedException();
    }

    public static byte[] WriteValue(System.TimeSpan value, TimeFormat format)
    {
        if (format == TimeFormat.Time)
        {
            // The cast drops fractional milliseconds, so 1.9 ms is written as 1.
            return WriteValue((int)value.TotalMilliseconds);
        }
        if (format == TimeFormat.UnsignedTime)
        {
            return WriteValue((uint)value.TotalMilliseconds);
        }
        if (format == TimeFormat.S5Time)
        {
            return WriteValue(PlcTimeSpanVariable.EncodeS5Time(value));
        }
        throw new System.NotSupportedException();
    }
}
