/*
 * Serializes all use of one shared System.Random, which is not safe for concurrent calls, behind a
 * single lock, and passes each typed request to the matching RandomExtensions helper on it.
 * CreateRandom instead returns a new Random seeded from the shared one.
 */
using System;

internal sealed class ThreadSafeRandom
{

    /// <summary>
    /// Process-wide generator; every draw from it in this class happens while SyncLock is held.
    /// </summary>
    private static readonly Random Basis = new Random();
    private static readonly object SyncLock = new object();

    public static Random CreateRandom()
    {
        lock (SyncLock)
        {
            // Each new instance takes its seed from the shared sequence; the returned Random is
            // not guarded by SyncLock, so callers must handle its thread use themselves.
            return new Random(Basis.Next());
        }
    }

    public static byte NextByte()
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextByte(Basis);
        }
    }

    public static byte NextByteBelow(byte maxValue)
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextByteBelow(Basis, maxValue);
        }
    }

    public static byte NextByteBetween(byte minValue, byte maxValue)
    {
        lock (SyncLock)
        {
            // Bounds are passed through unchanged; this wrapper adds no range checks of its own.
            return RandomExtensions.NextByteRange(Basis, minValue, maxValue);
        }
    }

    public static short NextShort()
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt16(Basis);
        }
    }

    public static short NextShortBelow(short maxValue)
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt16Below(Basis, maxValue);
        }
    }

    public static short NextShortBetween(short minValue, short maxValue)
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt16Range(Basis, minValue, maxValue);
        }
    }

    public static int NextInt()
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt32(Basis);
        }
    }

    public static int NextIntBelow(int maxValue)
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt32Below(Basis, maxValue);
        }
    }

    public static int NextIntBetween(int minValue, int maxValue)
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt32Range(Basis, minValue, maxValue);
        }
    }

    public static long NextLong()
    {
        lock (SyncLock)
        {
            return RandomExtensions.NextInt64(Basis);
        }
    }

    public static float NextFloat()
    {
        lock (SyncLock)
        {
            // Same lock-and-forward pattern as the integer methods above.
            return RandomExtensions.NextSingle(Basis);
        }
    }

}
