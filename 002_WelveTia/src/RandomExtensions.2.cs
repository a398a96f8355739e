/*
 * Extension methods that draw random bytes, shorts, ints, longs and floats from a Random,
 * narrowing its Int32 results by cast.
 */
using System;

internal static class RandomExtensions
{
    public static byte NextByte(this Random r)
    {
        // Passes 255 as the exclusive bound, so results run from 0 to 254 and 255 never appears.
        return r.NextByte(byte.MaxValue);
    }

    public static byte NextByte(this Random r, byte maxValue)
    {
        return (byte)r.Next(maxValue);
    }

    public static byte NextByte(this Random r, byte minValue, byte maxValue)
    {
        // As in Random.Next, maxValue is exclusive, and a minValue above maxValue throws.
        return (byte)r.Next(minValue, maxValue);
    }

    public static short NextInt16(this Random r)
    {
        return r.NextInt16(short.MaxValue);
    }

    public static short NextInt16(this Random r, short maxValue)
    {
        return (short)r.Next(maxValue);
    }

    public static short NextInt16(this Random r, short minValue, short maxValue)
    {
        return (short)r.Next(minValue, maxValue);
    }

    public static int NextInt32(this Random r)
    {
        return r.Next();
    }

    public static int NextInt32(this Random r, int maxValue)
    {
        return r.Next(maxValue);
    }

    public static int NextInt32(this Random r, int minValue, int maxValue)
    {
        return r.Next(minValue, maxValue);
    }

    public static long NextInt64(this Random r)
    {
        var bytes = new byte[sizeof(int)];
        r.NextBytes(bytes);
        // Four random bytes, read as an unsigned 32-bit value, fill bits 31 to 62, and Next fills
        // bits 0 to 30, so the result is never negative.
        var num = ((long)(uint)BitConverter.ToInt32(bytes, 0)) << 31;
        return num | ((long)r.Next());
    }

    public static float NextSingle(this Random r)
    {
        return (float)r.NextDouble();
    }
}
