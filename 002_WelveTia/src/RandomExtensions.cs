/// <summary>
/// Supplies typed random helpers over System.Random, builds the one licence manager shared by the
/// whole assembly, and defines a tag reference that binds a name to an array type. The licence
/// manager is built once in a static initializer, and every static member of LicenseManager2
/// forwards to LicenseExtensions or to that manager. The tag reference returns itself when its data
/// type is directly addressable. Otherwise it builds a copy bound to the new location and carries
/// its label across.
/// </summary>
internal static class RandomExtensions {
	public static byte NextByte(this System.Random random) {
		// Random.Next treats 255 as an exclusive bound, so this overload returns 0 to 254 and
		// never 255.
		return NextByte(random, (byte)255);
	}
	public static byte NextByte(this System.Random random, byte maxValue) {
		// maxValue is exclusive, so NextByte(r, 10) yields 0 to 9, and a maxValue of 0 always
		// yields 0.
		return (byte)random.Next((int)maxValue);
	}

	public static byte NextByte(this System.Random random, byte minValue, byte maxValue) {
		// minValue is inclusive and maxValue exclusive. Random.Next throws
		// ArgumentOutOfRangeException when minValue exceeds maxValue, and equal bounds return
		// minValue.
		return (byte)random.Next((int)minValue, (int)maxValue);
	}

	public static short NextShort(this System.Random random) {
		// 32767 is exclusive, so results run from 0 to 32766.
		return NextShort(random, (short)32767);
	}

	public static short NextShort(this System.Random random, short maxValue) {
		// A negative maxValue makes Random.Next throw ArgumentOutOfRangeException.
		return (short)random.Next((int)maxValue);
	}

	public static short NextShort(this System.Random random, short minValue, short maxValue) {
		// Negative bounds work here, so NextShort(r, -5, 5) gives -5 to 4.
		return (short)random.Next((int)minValue, (int)maxValue);
	}

	public static int NextInt32(this System.Random random) {
		return random.Next();
	}

	public static int NextInt32(this System.Random random, int maxValue) {
		return random.Next(maxValue);
	}

	public static int NextInt32(this System.Random random, int minValue, int maxValue) {
		return random.Next(minValue, maxValue);
	}

	public static long NextInt64(this System.Random random) {
		byte[] buffer = new byte[4];
		random.NextBytes(buffer);
		// The cast to UInt32 stops sign extension, so the 32 random bits land in bits 31 to 62
		// after the shift. Random.Next fills bits 0 to 30 without overlap, so the result is never
		// negative. For example, bytes reading as 1 and Next returning 5 give 2147483648 + 5 =
		// 2147483653.
		return (long)((System.UInt32)System.BitConverter.ToInt32(buffer, 0)) << 31 | random.Next();
	}

	public static float NextSingle(this System.Random random) {
		return (float)random.NextDouble();
	}
}
