/*
 * Hands out random bytes, shorts, ints, longs and floats from one shared System.Random, which is
 * not thread-safe, so every draw takes syncLock before calling the matching RandomExtensions
 * helper. Callers on many threads therefore draw from one serialized sequence.
 */
using System;
internal sealed class RandomSource
{
	static readonly Random random = new Random();
	static readonly object syncLock = new object();
	/// <summary>
	/// Seeds a new, independent Random from the shared one while holding the lock; the caller can
	/// then draw from it without locking, as long as that instance stays on one thread.
	/// </summary>
	public static Random CreateRandom()
	{
		lock (syncLock)
		{
			return new Random(random.Next());
		}
	}
	public static byte NextByte()
	{
		lock (syncLock)
		{
			return RandomExtensions.NextByte(random);
		}
	}
	public static byte NextByte(byte byMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextByte(random, byMaxValue);
		}
	}
	public static byte NextByte(byte byMinValue, byte byMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextByte(random, byMinValue, byMaxValue);
		}
	}
	public static short NextInt16()
	{
		lock (syncLock)
		{
			return RandomExtensions.NextShort(random);
		}
	}
	public static short NextInt16(short sMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextShort(random, sMaxValue);
		}
	}
	public static short NextInt16(short sMinValue, short sMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextShort(random, sMinValue, sMaxValue);
		}
	}
	public static int NextInt32()
	{
		lock (syncLock)
		{
			return RandomExtensions.NextInt32(random);
		}
	}
	public static int NextInt32(int iMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextInt32(random, iMaxValue);
		}
	}
	public static int NextInt32(int iMinValue, int iMaxValue)
	{
		lock (syncLock)
		{
			return RandomExtensions.NextInt32(random, iMinValue, iMaxValue);
		}
	}
	public static long NextInt64()
	{
		lock (syncLock)
		{
			return RandomExtensions.NextInt64(random);
		}
	}
	public static float NextSingle()
	{
		lock (syncLock)
		{
			return RandomExtensions.NextSingle(random);
		}
	}
}
