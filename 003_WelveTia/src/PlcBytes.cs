/*
 * Converts between big-endian PLC byte layouts and .NET values. Read methods decode one value
 * starting at an index in a caller's buffer, and write methods return a new array. Integers are
 * decoded by BitConverter in host order and then swapped with IPAddress's order helpers, which
 * reverse the bytes on little-endian hosts and do nothing on big-endian ones, so the stored form
 * is big-endian on both. Floating-point values travel as their integer bit patterns. Dates,
 * date-times and S5 times are handed to the PlcDate, PlcDateTime, PlcDateTimeLong and PlcS5Time
 * helpers.
 */
using System;

internal static class PlcBytes
{
    public static byte ReadByte(byte[] bytes, int pos)
    {
        return bytes[pos];
    }

    public static sbyte ReadSByte(byte[] bytes, int pos)
    {
        return (sbyte)bytes[pos];
    }

    public static char ReadChar(byte[] bytes, int pos)
    {
        return (char)bytes[pos];
    }

    public static short ReadInt16(byte[] bytes, int pos)
    {
        // The bytes 0x12 0x34 at pos decode to 0x1234, which is 4660.
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt16(bytes, pos));
    }

    public static ushort ReadUInt16(byte[] bytes, int pos)
    {
        // The cast reinterprets the bits: 0xFF 0xFE reads as short -2 and becomes 65534.
        return (ushort)ReadInt16(bytes, pos);
    }

    public static int ReadInt32(byte[] bytes, int pos)
    {
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt32(bytes, pos));
    }

    public static uint ReadUInt32(byte[] bytes, int pos)
    {
        return (uint)ReadInt32(bytes, pos);
    }

    public static long ReadInt64(byte[] bytes, int pos)
    {
        return System.Net.IPAddress.HostToNetworkOrder(System.BitConverter.ToInt64(bytes, pos));
    }

    public static ulong ReadUInt64(byte[] bytes, int pos)
    {
        return (ulong)ReadInt64(bytes, pos);
    }

    public static float ReadSingle(byte[] bytes, int pos)
    {
        // Four bytes are read as a big-endian int and their bits reused as a float: 0x3F 0x80 0x00
        // 0x00 gives 1.0f.
        return System.BitConverter.ToSingle(System.BitConverter.GetBytes(ReadInt32(bytes, pos)), 0);
    }

    public static double ReadDouble(byte[] bytes, int pos)
    {
        return System.BitConverter.ToDouble(System.BitConverter.GetBytes(ReadInt64(bytes, pos)), 0);
    }

    public static string ReadString(byte[] bytes, int pos)
    {
        // The byte at pos isn't read; pos + 1 holds the character count and the characters start
        // at pos + 2, one byte each, mapped directly to char codes 0 to 255. Bytes [9, 3, 0x41,
        // 0x42, 0x43] give "ABC".
        byte num = bytes[pos + 1];
        char[] chars = new char[(int)num];
        for (int i = 0; i < num; i++)
        {
            chars[i] = (char)bytes[pos + 2 + i];
        }
        return new string(chars);
    }

    public static System.DateTime ReadDate(byte[] bytes, int pos)
    {
        ushort num = ReadUInt16(bytes, pos);
        // Stored as an unsigned day count after PlcDate.MinValue, which covers 0 to 65535 days.
        return WelveTia.Advanced.PlcDate.MinValue.AddDays((double)num);
    }

    public static System.DateTime ReadDateTime(byte[] bytes, int pos)
    {
        byte[] value = new byte[8];
        // Exactly 8 bytes are copied; Array.Copy throws if fewer remain after pos.
        System.Array.Copy(bytes, pos, value, 0, value.Length);
        return WelveTia.Advanced.PlcDateTime.GetDateTime(value);
    }

    public static System.DateTime ReadDateTimeLong(byte[] bytes, int pos)
    {
        byte[] value = new byte[12];
        System.Array.Copy(bytes, pos, value, 0, value.Length);
        return WelveTia.Advanced.PlcDateTimeLong.GetDateTime(value);
    }

    public static System.TimeSpan ReadTimeSpan(byte[] bytes, int pos)
    {
        // Signed milliseconds. -1500 gives -1.5 seconds.
        return System.TimeSpan.FromMilliseconds((double)ReadInt32(bytes, pos));
    }

    public static System.TimeSpan ReadTimeOfDay(byte[] bytes, int pos)
    {
        return System.TimeSpan.FromMilliseconds((double)ReadUInt32(bytes, pos));
    }

    public static System.TimeSpan ReadS5Time(byte[] bytes, int pos)
    {
        return WelveTia.Advanced.PlcS5Time.DecodeS5Time(ReadUInt16(bytes, pos));
    }

    public static byte[] WriteByte(byte value)
    {
        return new byte[] { value };
    }

    public static byte[] WriteSByte(sbyte value)
    {
        return WriteByte((byte)value);
    }

    public static byte[] WriteChar(char value)
    {
        return new byte[] { (byte)value };
    }

    public static byte[] WriteInt16(short value)
    {
        // NetworkToHostOrder swaps bytes the same way HostToNetworkOrder does, so 4660 is written
        // as 0x12 0x34.
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt16(ushort value)
    {
        return WriteInt16((short)value);
    }

    public static byte[] WriteInt32(int value)
    {
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt32(uint value)
    {
        return WriteInt32((int)value);
    }

    public static byte[] WriteInt64(long value)
    {
        value = System.Net.IPAddress.NetworkToHostOrder(value);
        return System.BitConverter.GetBytes(value);
    }

    public static byte[] WriteUInt64(ulong value)
    {
        return WriteInt64((long)value);
    }

    public static byte[] WriteSingle(float value)
    {
        return WriteInt32(System.BitConverter.ToInt32(System.BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteDouble(double value)
    {
        return WriteInt64(System.BitConverter.ToInt64(System.BitConverter.GetBytes(value), 0));
    }

    public static byte[] WriteString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            // Null or empty strings become two zero bytes, which read back as a zero count.
            return new byte[2];
        }

        // The length is capped at 254 characters, the byte at index 0 is left zero, and characters
        // above 255 lose their high bits; "ABC" becomes [0, 3, 0x41, 0x42, 0x43].
        byte len = (byte)Math.Min(value.Length, 254);
        byte[] buf = new byte[len + 2];
        buf[1] = len;
        for (int i = 0; i < len; i++)
        {
            buf[i + 2] = (byte)value[i];
        }
        return buf;
    }

    public static byte[] WriteDate(System.DateTime value, WelveTia.Advanced.PlcDatePrecision precision)
    {
        switch (precision)
        {
            case WelveTia.Advanced.PlcDatePrecision.Date:
                // The fractional part of the day count is dropped by the cast, so any time of day
                // is lost.
                return WriteUInt16((ushort)value.Subtract(WelveTia.Advanced.PlcDate.MinValue).TotalDays);

            case WelveTia.Advanced.PlcDatePrecision.DateTime:
                return WelveTia.Advanced.PlcDateTime.GetBytes(value);

            case WelveTia.Advanced.PlcDatePrecision.DateTimeLong:
                return WelveTia.Advanced.PlcDateTimeLong.GetBytes(value);

            default:
                // Precision values other than the three listed throw NotSupportedException.
                throw new NotSupportedException();
        }
    }

    public static byte[] WriteTime(System.TimeSpan value, WelveTia.Advanced.PlcTimePrecision precision)
    {
        switch (precision)
        {
            case WelveTia.Advanced.PlcTimePrecision.Time:
                // Fractions of a millisecond are truncated toward zero: 1.5 seconds is written as
                // 1500.
                return WriteInt32((int)value.TotalMilliseconds);

            case WelveTia.Advanced.PlcTimePrecision.TimeOfDay:
                return WriteUInt32((uint)value.TotalMilliseconds);

            case WelveTia.Advanced.PlcTimePrecision.S5Time:
                return WriteUInt16(WelveTia.Advanced.PlcS5Time.EncodeS5Time(value));

            default:
                throw new NotSupportedException();
        }
    }
}
