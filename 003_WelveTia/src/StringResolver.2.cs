/*
 * Supports the string resolver with three helpers: reading the assembly's identity with a
 * fallback, an LZ-style decompressor for stored entries, and a little-endian reader over the
 * resource stream whose stream and buffer are released by Close.
 */
using System;
using System.IO;
using System.Reflection;

internal static partial class StringResolver
{
    private static AssemblyName GetName(Assembly assembly)
    {
        try
        {
            return assembly.GetName();
        }
        catch
        {
            // GetName can throw for some assemblies; parsing FullName still yields a name that
            // carries the public key token.
            return new AssemblyName(assembly.FullName);
        }
    }

    private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
    {
        byte[] array = assemblyName.GetPublicKeyToken();
        // An empty token becomes null, so callers need only a null test to know whether a token
        // exists.
        if (array != null && array.Length == 0)
        {
            array = null;
        }

        return array;
    }

    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int index = 0;
        byte bit = 0;
        // Starting at 128 makes the first shift reach 256, so a flag byte is read before any data;
        // each flag byte then governs the next eight items, lowest bit first.
        int bitCount = 128;
        int len = target.Length;
        while (index < len)
        {
            if ((bitCount <<= 1) == 256)
            {
                bitCount = 1;
                bit = source[offset];
                ++offset;
            }

            if ((bit & bitCount) != 0)
            {
                // For a back-reference, the top six bits of the first byte give a length of 3 to
                // 66, and the low ten bits of the pair give a distance of up to 1023: bytes 0x05
                // 0x02 copy 4 bytes starting 258 bytes back.
                int count = (source[offset] >> 2) + 3;
                int dist = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
                offset += 2;
                int src = index - dist;
                if (src < 0)
                {
                    // A distance reaching before the start stops decoding and leaves the rest of
                    // target zero.
                    return;
                }

                while (--count >= 0 && index < len)
                {
                    // Copying one byte at a time lets runs overlap: distance 1 repeats the last
                    // byte count times. The copy also stops when target is full.
                    target[index++] = target[src++];
                }
            }
            else
            {
                target[index++] = source[offset++];
            }
        }
    }

    private sealed class ResourceStreamReader
    {
        private Stream stream;
        private byte[] buffer;

        public ResourceStreamReader(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            FillBuffer(2);
            return (short)(buffer[0] | buffer[1] << 8);
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
        }

        private static void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Reads into the fixed four-byte buffer, so count must be at most 4; it loops over partial
        /// reads and throws EndOfStreamException if the stream ends first.
        /// </summary>
        private void FillBuffer(int count)
        {
            int offset = 0;
            int read;
            if (count == 1)
            {
                read = stream.ReadByte();
                if (read == -1)
                {
                    ThrowEndOfStream();
                }

                buffer[0] = (byte)read;
                return;
            }

            do
            {
                read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    ThrowEndOfStream();
                }

                offset += read;
            }
            while (offset < count);
        }

        public void Close()
        {
            Stream current = stream;
            stream = null;
            if (current != null)
            {
                current.Close();
            }

            buffer = null;
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            byte[] result = new byte[count];
            int total = 0;
            do
            {
                int read = stream.Read(result, total, count);
                if (read == 0)
                {
                    break;
                }

                total += read;
                count -= read;
            }
            while (count > 0);

            // Unlike FillBuffer, a short stream does not throw here; the result is trimmed to the
            // bytes actually read.
            if (total != result.Length)
            {
                byte[] shortened = new byte[total];
                Buffer.BlockCopy(result, 0, shortened, 0, total);
                result = shortened;
            }

            return result;
        }
    }
}
