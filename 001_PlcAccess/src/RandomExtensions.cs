/*
 * Extension methods on System.Random that return bytes, 16-, 32- and 64-bit integers and floats.
 * Each one calls Next, NextBytes or NextDouble and narrows the result; upper bounds are exclusive,
 * as they are for Random.Next.
 */
using System;

internal static class RandomExtensions
{
    public static byte NextByte(this Random rRandomObj)
    {
        // Next(255) has an exclusive bound, so the result lies between 0 and 254.
        return NextByte(rRandomObj, (byte)255);
    }

    public static byte NextByte(this Random rRandomObj, byte nMax)
    {
        return unchecked((byte)rRandomObj.Next(nMax));
    }

    public static byte NextByte(this Random rRandomObj, byte nMin, byte nMax)
    {
        // Random.Next throws ArgumentOutOfRangeException when nMin is greater than nMax.
        return unchecked((byte)rRandomObj.Next(nMin, nMax));
    }

    public static short NextInt16(this Random rRandomObj)
    {
        // This calls Next(32767), so the result is never negative and is below 32767.
        return NextInt16(rRandomObj, (short)32767);
    }

    public static short NextInt16(this Random rRandomObj, short nMax)
    {
        return unchecked((short)rRandomObj.Next(nMax));
    }

    public static short NextInt16(this Random rRandomObj, short nMin, short nMax)
    {
        return unchecked((short)rRandomObj.Next(nMin, nMax));
    }

    public static int NextInt32(this Random rRandomObj)
    {
        return rRandomObj.Next();
    }

    public static int NextInt32(this Random rRandomObj, int nMax)
    {
        return rRandomObj.Next(nMax);
    }

    public static int NextInt32(this Random rRandomObj, int nMin, int nMax)
    {
        return rRandomObj.Next(nMin, nMax);
    }

    public static long NextInt64(this Random rRandomObj)
    {
        var SmallEndinanBytes = new byte[4];
        rRandomObj.NextBytes(SmallEndinanBytes);

        // The four random bytes form a uint that fills bits 31 to 62, and Next() fills bits 0 to
        // 30, so the two parts do not overlap and bit 63 stays clear. For example, a uint of 1
        // combined with Next() returning 5 gives 2147483653.
        return unchecked(((long)(uint)BitConverter.ToInt32(SmallEndinanBytes, 0) << 31) | (long)rRandomObj.Next());
    }

    public static float NextSingle(this Random rRandomObj)
    {
        // The double lies in [0, 1) and is narrowed to float precision.
        return unchecked((float)rRandomObj.NextDouble());
    }

}
