/*
 * Lets many threads share one Random by taking a single lock around every call, because
 * System.Random is not safe for concurrent use. The typed helpers delegate to RandomExtensions
 * while holding that lock, so concurrent callers are served one at a time.
 */
using System;
using System.Runtime.CompilerServices;

namespace PlcAccess
{
	internal sealed class ThreadSafeRandom
	{
		private static readonly Random random;

		private static readonly object syncRoot;

		static ThreadSafeRandom()
		{
			// Both fields are created once in the static constructor, before any member can run.
			random = new Random();
			syncRoot = new object();
		}

		public static Random NewRandom()
		{
			lock (syncRoot)
			{
				// The new Random is seeded from the shared one, so the caller can draw from it on
				// its own thread without taking this lock.
				return new Random(random.Next());
			}
		}

		public static byte NextByte()
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextByte(random);
			}
		}

		public static byte NextByte(byte maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextByte(random, maxValue);
			}
		}

		public static byte NextByte(byte minValue, byte maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextByte(random, minValue, maxValue);
			}
		}

		public static short NextShort()
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextShort(random);
			}
		}

		public static short NextShort(short maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextShort(random, maxValue);
			}
		}

		public static short NextShort(short minValue, short maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextShort(random, minValue, maxValue);
			}
		}

		public static int NextInt()
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextInt(random);
			}
		}

		public static int NextInt(int maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextInt(random, maxValue);
			}
		}

		public static int NextInt(int minValue, int maxValue)
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextInt(random, minValue, maxValue);
			}
		}

		public static long NextLong()
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextLong(random);
			}
		}

		public static float NextFloat()
		{
			lock (syncRoot)
			{
				return RandomExtensions.NextFloat(random);
			}
		}
	}
}
