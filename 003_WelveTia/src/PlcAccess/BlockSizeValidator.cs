/*
 * Accepts as block sizes only powers of two from 4 to 32768, or exactly 65531.
 */
using System;

namespace PlcAccess;

internal static class BlockSizeValidator
{
	public static void ValidateBlockSize(int size, string paramName)
	{
		// size & -size keeps only the lowest set bit, so it equals size just for powers of two; 12
		// & -12 is 4, so 12 fails.
		if (size < 4 || size > 65531 || (size != 65531 && (size & -size) != size))
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format(StringResources.GetString(-1445231626), paramName, 4) + string.Format(StringResources.GetString(-1445229523), 65531));
		}
	}
}
