using System;

#pragma warning disable 1591

static class RandomExtensions
{
    /// <summary>
    /// Next(255) is exclusive, so this yields 0..254 and never 255.
    /// </summary>
    public static byte NextByte( this Random rnd )
    {
        return rnd.NextByteBelow( 255 );
    }

    public static byte NextByteBelow( this Random rnd, byte maxValue )
    {
        return (byte)rnd.Next( maxValue );
    }

    /// <summary>
    /// maxValue is exclusive; minValue greater than maxValue throws.
    /// </summary>
    public static byte NextByteRange( this Random rnd, byte minValue, byte maxValue )
    {
        return (byte)rnd.Next( minValue, maxValue );
    }

    public static short NextInt16( this Random rnd )
    {
        // Yields 0..32766; short.MaxValue is never returned.
        return rnd.NextInt16Below( 32767 );
    }

    public static short NextInt16Below( this Random rnd, short maxValue )
    {
        return (short)rnd.Next( maxValue );
    }

    public static short NextInt16Range( this Random rnd, short minValue, short maxValue )
    {
        return (short)rnd.Next( minValue, maxValue );
    }

    public static int NextInt32( this Random rnd )
    {
        return rnd.Next();
    }

    public static int NextInt32Below( this Random rnd, int maxValue )
    {
        return rnd.Next( maxValue );
    }

    public static int NextInt32Range( this Random rnd, int minValue, int maxValue )
    {
        return rnd.Next( minValue, maxValue );
    }

    /// <summary>
    /// Random 32 bits fill bits 31..62 and Next() fills bits 0..30; the result is never negative.
    /// </summary>
    public static long NextInt64( this Random rnd )
    {
        var bytes = new byte[4];
        rnd.NextBytes( bytes );

        var t1 = BitConverter.ToInt32( bytes, 0 );
        var t2 = rnd.Next();

        // Next() is below 2^31, so OR-ing it does not overlap the shifted high part.
        return (long)(uint)t1 << 31 | t2;
    }

    public static float NextSingle( this Random rnd )
    {
        return (float)rnd.NextDouble();
    }
}
