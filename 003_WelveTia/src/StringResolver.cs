/*
 * Maps integer ids to strings stored in encoded form in an embedded manifest resource, and caches
 * each result in a concurrent dictionary. GetString checks the cache and otherwise calls Resolve.
 * Resolve opens the resource on first use, derives a seed, seeks to an entry computed from the id
 * and seed, and reads that entry's key and header under a lock. It then decodes, optionally
 * decompresses and converts the bytes outside the lock. The reader, keys and seed are static state
 * shared by all calls.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class StringResolver
{
    private static int flags;
    private static ResourceStreamReader reader;
    private static short sharedKeyLength;
    private static int seed;
    private static byte[] publicKeyToken;
    private static byte[] sharedKey;
    private static int mode;
    private static ConcurrentDictionary<int, string> cache;
    private static int hashSeed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        cache = new ConcurrentDictionary<int, string>();
        // Bit 16 is tested during initialization; if it were missing, mode would be forced to a
        // fixed value.
        flags |= 16;
        // The first initialization in Resolve consumes hashSeed and then sets it to zero.
        hashSeed += -139962632;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        if (cache.TryGetValue(id, out var value))
        {
            return value;
        }

        // store is true here, so a result that is not transient gets cached.
        return Resolve(id, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Resolve(int id, bool store)
    {
        int keyA = 520587184;
        int keyB = 189594403 ^ keyA;
        bool firstPass = true;

        while (true)
        {
            string value;
            // The first pass skips this lookup because GetString has just checked the cache; after
            // a redirect, the new id may already be cached.
            if (!firstPass && cache.TryGetValue(id, out value))
            {
                return value;
            }

            firstPass = false;

            int mixedSeed;
            int position;
            int header;
            int entryFlags;
            int check;
            int modeSnapshot;
            int marker;
            byte[] key;
            byte[] data;
            byte[] token;

            // The stream and its Position are shared, so seeking and reading must stay within one
            // locked block; the decoding below works only on local arrays.
            lock (cache)
            {
                // Initialization runs while reader is null, and that is true again after the
                // reader is closed further down.
                if (reader == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    mode |= -859468225 + keyA + keyB;

                    var name = new StringBuilder();
                    int part = (keyA ^ 726866730) - keyB;
                    name.Append((char)(part >> 16)).Append((char)part);
                    part = (1398006850 - keyA) ^ keyB;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = 356848871 + keyA - keyB;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = (347677896 ^ keyA) + keyB;
                    name.Append((char)(part >> 16)).Append((char)part);
                    part = 861086796 - keyA - keyB;
                    name.Append((char)part);

                    // The resource name is assembled from constants and looked up in this
                    // assembly's manifest.
                    Stream stream = assembly.GetManifestResourceStream(name.ToString());
                    reader = new ResourceStreamReader(stream);

                    short keyLength = (short)(reader.ReadInt16() ^ (short)(1 - ((-180095436 + keyA) ^ keyB)));
                    // A zero first value means entries carry their own keys, and a second value
                    // gives their common length, where -1 means each entry stores its own length;
                    // any other value is the length of one shared key that follows.
                    if (keyLength == 0)
                    {
                        sharedKeyLength = (short)(reader.ReadInt16() ^ (short)(1 - (861081567 - keyA - keyB)));
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(keyLength);
                    }

                    publicKeyToken = GetPublicKeyToken(GetName(assembly));

                    // The static hashSeed is taken and cleared, then mixed with constants and a
                    // value sequence to produce the seed used for entry positions and key bytes.
                    mixedSeed = hashSeed;
                    hashSeed = 0;
                    mixedSeed ^= keyA ^ 98815223 ^ keyB;

                    int counter = 0;
                    int mixed = (-2119073783 - keyA + keyB) ^ (mixedSeed * (180101066 - keyA + keyB) % (keyA + -152354096 - keyB));
                    int salt = mixed;

                    IGenericEnumerator<int> iterator = ((IGenericEnumerableProvider<int>)new ValueSequences.ValueSequenceIterator(keyA ^ -189594403 ^ keyB) { Salt = salt }).GetEnumerator();
                    try
                    {
                        while (iterator.MoveNext())
                        {
                            int item = iterator.CurrentValue();
                            mixed ^= (counter - item) << 2;
                            counter += mixed >> 3;
                        }
                    }
                    finally
                    {
                        if (iterator != null)
                        {
                            iterator.Release();
                        }
                    }

                    mixedSeed ^= -(11520249 - keyA - keyB) - 4;
                    mixedSeed += mixed;
                    seed = mixedSeed;

                    mode = (mode & (keyA ^ 78840913 ^ keyB)) ^ (180102561 - keyA + keyB);
                    if ((flags & 16) == 0)
                    {
                        mode = 180139735 - keyA + keyB;
                    }
                }
                else
                {
                    mixedSeed = seed;
                }

                // In this mode no entry is read, and a fixed three-character string built from
                // constants is returned.
                if (mode == -180051811 + keyA - keyB)
                {
                    var chars = new char[3];
                    chars[0] = (char)(180095861 - keyA + keyB);
                    chars[1] = '0';
                    chars[2] = (char)(-180095685 + keyA - keyB);
                    return new string(chars);
                }

                // The entry offset is the id XORed with the seed and constants, so an id always
                // maps to the same position for a given seed.
                position = id ^ ((459884970 ^ keyA) + keyB) ^ mixedSeed;
                position ^= (2029570283 - keyA) ^ keyB;
                reader.GetStream().Position = position;

                if (sharedKey != null)
                {
                    key = sharedKey;
                }
                else
                {
                    short storedLength;
                    if (sharedKeyLength == -1)
                    {
                        storedLength = (short)(reader.ReadInt16() ^ ((keyA ^ 189551900) - keyB) ^ position);
                    }
                    else
                    {
                        storedLength = sharedKeyLength;
                    }

                    if (storedLength == 0)
                    {
                        key = null;
                    }
                    else
                    {
                        key = reader.ReadBytes(storedLength);
                        for (int i = 0; i != key.Length; i++)
                        {
                            // Per-entry key bytes are XORed with the seed's bytes in little-endian
                            // order, cycling every four bytes.
                            key[i] ^= (byte)(seed >> ((3 & i) << 3));
                        }
                    }
                }

                header = reader.ReadInt32() ^ position ^ (-((1774934044 - keyA) ^ keyB) - 4) ^ mixedSeed;
                // This header value marks a redirect: the next four bytes, in a shuffled byte
                // order, give a new id, and the loop resolves that id. The result is then cached
                // under the new id.
                if (header == (keyA ^ -189594405) + keyB)
                {
                    byte[] target = reader.ReadBytes(4);
                    id = (-1766111264 + keyA - keyB) ^ mixedSeed;
                    id = (target[2] | target[3] << 16 | target[0] << 8 | target[1] << 24) ^ -id;
                    continue;
                }

                modeSnapshot = mode;
                check = (861633477 - keyA) ^ keyB;
                marker = modeSnapshot - 12;
                entryFlags = header;
                // After masking, header holds the data length; the unmasked copy in entryFlags
                // supplies the ASCII, compressed and transient bits.
                header &= 88339682 + keyA - keyB;
                data = reader.ReadBytes(header);
                token = publicKeyToken;
            }

            bool asciiText = (entryFlags & (keyA ^ 726465315 ^ keyB)) != 0;
            bool compressed = (entryFlags & (-1286405053 - keyA - keyB)) != 0;
            bool transient = (entryFlags & (1263336227 ^ keyA ^ keyB)) != 0;

            byte keyByte = key[1];
            int length = data.Length;
            byte previous = (byte)((length + 11) ^ (keyByte + 7));
            // The keystream comes from a linear congruential state that advances every second
            // byte. Its upper 16 bits supply the low byte at even positions and the high byte at
            // odd ones, and each output also mixes in key bytes and the previous encoded byte.
            uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
            ushort random = 0;
            for (int i = 0; i < length; i++)
            {
                if ((i & 1) == 0)
                {
                    state = state * (uint)(keyA + -860864582 + keyB) + (uint)((keyA ^ 192257254) - keyB);
                    random = (ushort)(state >> 16);
                }

                byte low = (byte)random;
                random >>= 8;
                byte current = data[i];
                data[i] = (byte)(keyByte ^ current ^ (3 + previous) ^ low);
                previous = current;
            }

            // When this condition holds, a second layer XORs each byte with a public key token
            // byte rotated left by three, cycling over the first eight token bytes.
            if ((token != null) != (check != modeSnapshot))
            {
                for (int i = 0; i < header; i++)
                {
                    byte b = token[7 & i];
                    b = (byte)(b << 3 | b >> 5);
                    data[i] = (byte)(data[i] ^ b);
                }
            }

            int count;
            byte[] plain;
            if (!compressed)
            {
                count = header;
                plain = data;
            }
            else
            {
                // A compressed entry begins with its decoded length stored in four bytes in a
                // mixed order, and decompression starts after them.
                count = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[count];
                Decompress(data, 4, plain);
            }

            // The ASCII path widens each byte to one char; otherwise the bytes are read as UTF-16
            // little-endian text.
            if (asciiText && marker == check - 12)
            {
                var chars = new char[count];
                for (int i = 0; i < count; i++)
                {
                    chars[i] = (char)plain[i];
                }

                value = new string(chars);
            }
            else
            {
                value = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }

            marker += ((180095900 - keyA + keyB) + (marker & 3)) << 5;
            // If the marker derived from mode fails this check, the decoded text is replaced with
            // a number formatted with a one-character format string built from constants.
            if (marker != check - 12 + (((keyA ^ 189594460 ^ keyB) + ((check - 12) & 3)) << 5))
            {
                int number = (header + id) ^ (keyA + -860142027 + keyB) ^ (marker & ((keyA ^ 189531664) - keyB));
                var format = new StringBuilder();
                int part = (keyA + -180095717) ^ keyB;
                format.Append((char)(byte)part);
                value = number.ToString(format.ToString());
            }

            // Transient entries, and calls with store false, are returned without caching; cached
            // strings are interned.
            if (!transient & store)
            {
                value = string.Intern(value);
                cache[id] = value;
                // When the cache reaches a fixed count, the stream is closed and the key material
                // is dropped; a later miss takes the initialization path again.
                if (cache.Count == (keyA ^ 189593967) - keyB)
                {
                    lock (cache)
                    {
                        reader.Close();
                        reader = null;
                        sharedKey = null;
                        publicKeyToken = null;
                    }
                }
            }

            return value;
        }
    }
}
