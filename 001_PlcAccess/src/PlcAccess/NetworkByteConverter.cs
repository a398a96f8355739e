/*
 * Converts between big-endian byte layouts and .NET values, reading at an offset in a buffer and
 * producing new byte arrays for writing. Multi-byte integers are swapped with the IPAddress
 * host/network order helpers. Unsigned and floating-point types reuse the signed integer paths by
 * reinterpreting bits. Date and duration formats are handed to their own encoders, and strings
 * carry a two-byte header with the length in the second byte.
 */
using System;
using System.Net;
using System.Text;

namespace PlcAccess
{
    internal static class NetworkByteConverter
    {
        public static byte ReadByte(byte[] buffer, int offset) => buffer[offset];

        public static sbyte ReadSByte(byte[] buffer, int offset) => (sbyte)buffer[offset];

        public static char ReadChar(byte[] buffer, int offset) => (char)buffer[offset];

        /// <summary>
        /// On a little-endian host, bytes 0x12 0x34 give 0x3412 from BitConverter and 0x1234 after
        /// the swap; on a big-endian host the swap does nothing, so the result is the same.
        /// </summary>
        public static short ReadInt16(byte[] buffer, int offset) => IPAddress.HostToNetworkOrder(BitConverter.ToInt16(buffer, offset));

        public static ushort ReadUInt16(byte[] buffer, int offset) => (ushort)NetworkByteConverter.ReadInt16(buffer, offset);

        public static int ReadInt32(byte[] buffer, int offset) => IPAddress.HostToNetworkOrder(BitConverter.ToInt32(buffer, offset));

        public static uint ReadUInt32(byte[] buffer, int offset) => (uint)NetworkByteConverter.ReadInt32(buffer, offset);

        public static long ReadInt64(byte[] buffer, int offset) => IPAddress.HostToNetworkOrder(BitConverter.ToInt64(buffer, offset));

        public static ulong ReadUInt64(byte[] buffer, int offset) => (ulong)NetworkByteConverter.ReadInt64(buffer, offset);

        /// <summary>
        /// The big-endian bits are read as an Int32 and reinterpreted as a float, so no numeric
        /// conversion happens; ReadDouble does the same with 64 bits.
        /// </summary>
        public static float ReadSingle(byte[] buffer, int offset) => BitConverter.ToSingle(BitConverter.GetBytes(NetworkByteConverter.ReadInt32(buffer, offset)), 0);

        public static double ReadDouble(byte[] buffer, int offset) => BitConverter.ToDouble(BitConverter.GetBytes(NetworkByteConverter.ReadInt64(buffer, offset)), 0);

        public static string ReadString(byte[] buffer, int offset)
        {
            // The byte at offset is not read: the length comes from offset + 1, and the characters
            // start at offset + 2, each byte widened to one char.
            byte length = buffer[offset + 1];
            char[] chars = new char[(int)length];
            for (int index = 0; index < (int)length; ++index)
                chars[index] = (char)buffer[offset + 2 + index];
            return new string(chars);
        }

        public static DateTime ReadDate(byte[] buffer, int offset)
        {
            ushort days = NetworkByteConverter.ReadUInt16(buffer, offset);
            // The 16-bit value counts whole days after PlcEpoch.Origin, so 0 is the origin itself
            // and 65535 is the latest reachable date.
            return PlcEpoch.Origin.AddDays((double)days);
        }

        public static DateTime ReadBcdDateTime(byte[] buffer, int offset)
        {
            byte[] numArray = new byte[8];
            // Exactly 8 bytes are copied here and 12 in ReadLongDateTime, so the buffer must hold
            // that many from offset or Array.Copy throws.
            Array.Copy((Array)buffer, offset, (Array)numArray, 0, numArray.Length);
            return PlcDateTimeVariable.FromS7Bytes(numArray);
        }

        public static DateTime ReadLongDateTime(byte[] buffer, int offset)
        {
            byte[] numArray = new byte[12];
            Array.Copy((Array)buffer, offset, (Array)numArray, 0, numArray.Length);
            return DateTimeTag.FromBytes(numArray);
        }

        public static TimeSpan ReadTimeSpan(byte[] buffer, int offset) => NetworkByteConverter.FromMilliseconds(NetworkByteConverter.ReadInt32(buffer, offset));

        internal static TimeSpan FromMilliseconds(int milliseconds) => TimeSpan.FromMilliseconds((double)milliseconds);

        public static TimeSpan ReadTimeSpanUnsigned(byte[] buffer, int offset) => TimeSpan.FromMilliseconds((double)NetworkByteConverter.ReadUInt32(buffer, offset));

        public static TimeSpan ReadS5Time(byte[] buffer, int offset) => S5TimeValue.DecodeS5Time(NetworkByteConverter.ReadUInt16(buffer, offset));

        public static byte[] ToBytes(byte value) => new byte[1] { value };

        public static byte[] ToBytes(sbyte value) => NetworkByteConverter.ToBytes((byte)value);

        public static byte[] ToBytes(char value) => new byte[1] { (byte)value };

        public static byte[] ToBytes(short value)
        {
            // NetworkToHostOrder does the same byte swap as HostToNetworkOrder, so this turns a
            // host value into big-endian bytes.
            value = IPAddress.NetworkToHostOrder(value);
            return BitConverter.GetBytes(value);
        }

        public static byte[] ToBytes(ushort value) => NetworkByteConverter.ToBytes((short)value);

        public static byte[] ToBytes(int value)
        {
            value = IPAddress.NetworkToHostOrder(value);
            return BitConverter.GetBytes(value);
        }

        public static byte[] ToBytes(uint value) => NetworkByteConverter.ToBytes((int)value);

        public static byte[] ToBytes(long value)
        {
            value = IPAddress.NetworkToHostOrder(value);
            return BitConverter.GetBytes(value);
        }

        public static byte[] ToBytes(ulong value) => NetworkByteConverter.ToBytes((long)value);

        /// <summary>
        /// The float's bits are taken as an Int32 and written through the integer path, mirroring
        /// ReadSingle.
        /// </summary>
        public static byte[] ToBytes(float value) => NetworkByteConverter.ToBytes(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));

        public static byte[] ToBytes(double value) => NetworkByteConverter.ToBytes(BitConverter.ToInt64(BitConverter.GetBytes(value), 0));

        public static byte[] ToBytes(string value)
        {
            // Null and empty both yield the two-byte header with both bytes 0.
            if (string.IsNullOrEmpty(value))
                return new byte[2];
            // At most 254 characters are written so the count fits the second header byte. The
            // first header byte stays 0, and each char keeps only its low 8 bits, so "AB" becomes
            // 0, 2, 0x41, 0x42.
            byte count = (byte)Math.Min(value.Length, (int)byte.MaxValue - 1);
            byte[] numArray = new byte[(int)count + 2];
            numArray[1] = count;
            for (int index = 0; index < (int)count; ++index)
                numArray[index + 2] = (byte)value[index];
            return numArray;
        }

        public static byte[] ToDateBytes(DateTime value, DateTimeFormat format)
        {
            switch (format)
            {
                case DateTimeFormat.Date:
                    // The cast drops fractional days, so 10.75 days after the origin writes 10.
                    return NetworkByteConverter.ToBytes((ushort)value.Subtract(PlcEpoch.Origin).TotalDays);
                case DateTimeFormat.DateAndTime:
                    return PlcDateTimeVariable.ToS7Bytes(value);
                case DateTimeFormat.DateTimeLong:
                    return DateTimeTag.ToBytes(value);
                default:
                    throw new NotSupportedException();
            }
        }

        public static byte[] ToTimeSpanBytes(TimeSpan value, TimeSpanFormat format)
        {
            switch (format)
            {
                case TimeSpanFormat.Time:
                    // The cast drops fractions of a millisecond, so 1.9 ms writes 1.
                    return NetworkByteConverter.ToBytes((int)value.TotalMilliseconds);
                case TimeSpanFormat.UnsignedTime:
                    return NetworkByteConverter.ToBytes((uint)value.TotalMilliseconds);
                case TimeSpanFormat.S5Time:
                    return NetworkByteConverter.ToBytes(S5TimeValue.EncodeS5Time(value));
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
