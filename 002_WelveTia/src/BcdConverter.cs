using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Welrator.Advanced;

/// <summary>
/// Fornisce una collezione di metodi statici per la conversione dei valori in formato BCD.
/// </summary>
internal static class BcdConverter
{
	#region Metodi statici pubblici

	/// <summary>
	/// Converte il valore intero specificato nel formato BCD.
	/// </summary>
	/// <param name="x">Valore da convertire.</param>
	/// <returns>Il valore convertito.</returns>
	public static byte ToBcd(short x)
	{
		// Widens the value and reuses the int overload, so the same range guard applies.
		return ToBcd((int)x);
	}

	/// <summary>
	/// Converte il valore intero specificato nel formato BCD.
	/// </summary>
	/// <param name="x">Valore da convertire.</param>
	/// <returns>Il valore convertito.</returns>
	public static byte ToBcd(int x)
	{
		// Two BCD digits in one byte can hold only 0 to 99, the bounds given to the guard.
		ArgumentGuard.ValidateInRange<int>(x, StringTable.Get(1156718909), 0, 99);

		// Division binds tighter than the shift, so the tens digit moves into the high nibble: 42
		// gives 4 << 4 = 0x40.
		int d = x / 10 << 4; // Decine
		int u = x % 10; // Unità
		// Combining 0x40 with the units digit 2 gives 0x42, the BCD form of 42.
		return (byte)((d) | (u));
	}

	/// <summary>
	/// Converte il valore byte specificato in formato BCD in un intero.
	/// </summary>
	/// <param name="x">Valore da convertire.</param>
	/// <returns>Il valore convertito.</returns>
	public static short FromBcd(byte x)
	{
		// The narrowing to short loses nothing, because the result is at most 165.
		return (short)BcdByteToInt(x);
	}

	/// <summary>
	/// Converte il valore byte specificato in formato BCD in un intero.
	/// </summary>
	/// <param name="x">Valore da convertire.</param>
	/// <returns>Il valore convertito.</returns>
	public static int BcdByteToInt(byte x)
	{
		// 0x42 gives tens 4 and units 2, so 42. Nibbles above 9 are not rejected: 0x1A gives 1 *
		// 10 + 10 = 20.
		int d = (x & 0xf0) >> 4; // Decine
		int u = (x & 0xf); // Unità
		return (d * 10) + u;
	}

	#endregion
}
