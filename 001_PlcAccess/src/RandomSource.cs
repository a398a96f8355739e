using System;

/// <summary>
/// Provides raw random values for computation.
/// </summary>
internal sealed class RandomSource
{
    /// <summary>
    /// System.Random is not thread-safe, so every access to _rnd goes through a lock on _async.
    /// </summary>
    private static readonly Random _rnd;
    private static readonly Object _async;

    static RandomSource()
    {
        // Created once per type load, with the parameterless constructor's clock-based seed.
        _rnd = new Random();
        _async = new Object();
    }

    /// <summary>
    /// Initializes a new <see cref="RandomSource"/> instance.
    /// </summary>
    public RandomSource()
    { }

    /// <summary>
    /// Returns a .NET random source.
    /// </summary>
    /// <returns>A new random source seeded from the shared one.</returns>
    public static Random CreateRandom()
    {
        lock (_async)
        {
            // Seeding from the shared instance gives instances created in quick succession
            // different seeds, rather than the same clock-based seed.
            return new Random(_rnd.Next());
        }
    }
    /// <summary>
    /// Returns a byte random number.
    /// </summary>
    /// <returns>The random byte value.</returns>
    public static byte NextByte()
    {
        lock (_async)
        {
            // Range rules, including whether the bounds are inclusive, are left to
            // RandomExtensions.
            return RandomExtensions.NextByte(_rnd);
        }
    }
    /// <summary>
    /// Returns a byte random number.
    /// </summary>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random byte value.</returns>
    public static byte NextByte(byte maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextByte(_rnd, maxv);
        }
    }
    /// <summary>
    /// Returns a byte random number.
    /// </summary>
    /// <param name="minv">Minimum value.</param>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random byte value.</returns>
    public static byte NextByte(byte minv, byte maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextByte(_rnd, minv, maxv);
        }
    }
    /// <summary>
    /// Returns a short random number.
    /// </summary>
    /// <returns>The random short value.</returns>
    public static short NextShort()
    {
        lock (_async)
        {
            return RandomExtensions.NextInt16(_rnd);
        }
    }
    /// <summary>
    /// Returns a short random number.
    /// </summary>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random short value.</returns>
    public static short NextShort(short maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextInt16(_rnd, maxv);
        }
    }
    /// <summary>
    /// Returns a short random number.
    /// </summary>
    /// <param name="minv">Minimum value.</param>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random short value.</returns>
    public static short NextShort(short minv, short maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextInt16(_rnd, minv, maxv);
        }
    }
    /// <summary>
    /// Returns an int random number.
    /// </summary>
    /// <returns>The random int value.</returns>
    public static int NextInt()
    {
        lock (_async)
        {
            return RandomExtensions.NextInt32(_rnd);
        }
    }
    /// <summary>
    /// Returns an int random number.
    /// </summary>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random int value.</returns>
    public static int NextInt(int maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextInt32(_rnd, maxv);
        }
    }
    /// <summary>
    /// Returns an int random number.
    /// </summary>
    /// <param name="minv">Minimum value.</param>
    /// <param name="maxv">Maximum value.</param>
    /// <returns>The random int value.</returns>
    public static int NextInt(int minv, int maxv)
    {
        lock (_async)
        {
            return RandomExtensions.NextInt32(_rnd, minv, maxv);
        }
    }
    /// <summary>
    /// Returns a long random number.
    /// </summary>
    /// <returns>The random long value.</returns>
    public static long NextLong()
    {
        lock (_async)
        {
            // Held under the same lock because the extension draws from the shared instance.
            return RandomExtensions.NextInt64(_rnd);
        }
    }
    /// <summary>
    /// Returns a float random number.
    /// </summary>
    /// <returns>The random float value.</returns>
    public static float NextFloat()
    {
        lock (_async)
        {
            // Held under the same lock because the extension draws from the shared instance.
            return RandomExtensions.NextSingle(_rnd);
        }
    }
}
