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
/// Fornisce una collezione di metodi statici per la conversione dei tipi di blocco nei rispettivi simboli.
/// </summary>
internal static class DataTypeMapper
{
	/// <summary>
	/// Converte un simbolo testuale nel tipo di blocco corrispondente.
	/// </summary>
	/// <param name="symbol">Simbolo da convertire.</param>
	/// <returns>Il tipo di blocco.</returns>
	[DebuggerStepThrough]
	public static BlockKind Parse(string symbol)
	{
		// Defaults to NativeStandard.Secondary, the same default that ToName and ToChar use.
		return Parse(symbol, NativeStandard.Secondary);
	}

	/// <summary>
	/// Converte un simbolo testuale nel tipo di blocco corrispondente.
	/// </summary>
	/// <param name="symbol">Simbolo da convertire.</param>
	/// <param name="culture">Lo standard dei simboli da utilizzare.</param>
	/// <returns>Il tipo di blocco.</returns>
	[DebuggerStepThrough]
	public static BlockKind Parse(string symbol, NativeStandard culture)
	{
		// Null or empty symbols are rejected before any lookup.
		ArgumentGuard.ValidateNotEmpty(symbol, StringTable.Get(1156718909));
		// Uppercasing with the invariant culture makes the match ignore case without depending on
		// the machine culture. A symbol matches only when the table entry equals the uppercased
		// input.
		symbol = symbol.ToUpperInvariant();
		if (culture == NativeStandard.Primary)
		{
			// The two standards share the same table entries for Timer, Flag, DataBlock and Local;
			// the other kinds use different entries.
			if ((symbol) == (StringTable.Get(1156720908)))
			{
				return BlockKind.Counter;
			}

			if ((symbol) == (StringTable.Get(1156720948)))
			{
				return BlockKind.Timer;
			}

			if ((symbol) == (StringTable.Get(1156720931)))
			{
				return BlockKind.Flag;
			}

			if ((symbol) == (StringTable.Get(1156720939)))
			{
				return BlockKind.Input;
			}

			if ((symbol) == (StringTable.Get(1156720859)))
			{
				return BlockKind.PeripheralInput;
			}

			if ((symbol) == (StringTable.Get(1156720835)))
			{
				return BlockKind.Output;
			}

			if ((symbol) == (StringTable.Get(1156720842)))
			{
				return BlockKind.PeripheralOutput;
			}

			if ((symbol) == (StringTable.Get(1156720881)))
			{
				return BlockKind.DataBlock;
			}

			if ((symbol) == (StringTable.Get(1156723982)))
			{
				return BlockKind.Local;
			}
		}
		else if (culture == NativeStandard.Secondary)
		{
			if ((symbol) == (StringTable.Get(1156720753)))
			{
				return BlockKind.Counter;
			}

			if ((symbol) == (StringTable.Get(1156720948)))
			{
				return BlockKind.Timer;
			}

			if ((symbol) == (StringTable.Get(1156720931)))
			{
				return BlockKind.Flag;
			}

			if ((symbol) == (StringTable.Get(1156720761)))
			{
				return BlockKind.Input;
			}

			if ((symbol) == (StringTable.Get(1156720737)))
			{
				return BlockKind.PeripheralInput;
			}

			if ((symbol) == (StringTable.Get(1156720745)))
			{
				return BlockKind.Output;
			}

			if ((symbol) == (StringTable.Get(1156720656)))
			{
				return BlockKind.PeripheralOutput;
			}

			if ((symbol) == (StringTable.Get(1156720881)))
			{
				return BlockKind.DataBlock;
			}

			if ((symbol) == (StringTable.Get(1156723982)))
			{
				return BlockKind.Local;
			}
		}

		// Reached for a symbol with no match, or for a standard other than the two handled. The
		// exception carries no message.
		throw new ArgumentException();
	}

	/// <summary>
	/// Converte un tipo di blocco nel primo carattere del suo simbolo.
	/// </summary>
	/// <param name="symbol">Il tipo di blocco da convertire.</param>
	/// <returns>Il carattere del simbolo.</returns>
	public static char ToChar(BlockKind symbol)
	{
		return ToChar(symbol, NativeStandard.Secondary);
	}

	/// <summary>
	/// Converte un tipo di blocco nel primo carattere del suo simbolo.
	/// </summary>
	/// <param name="symbol">Il tipo di blocco da convertire.</param>
	/// <param name="culture">Lo standard dei simboli da utilizzare.</param>
	/// <returns>Il carattere del simbolo.</returns>
	public static char ToChar(BlockKind symbol, NativeStandard culture)
	{
		// The first character of the full symbol, looked up under the same standard.
		return ToName(symbol, culture)[0];
	}

	/// <summary>
	/// Converte un tipo di blocco nel suo simbolo testuale.
	/// </summary>
	/// <param name="symbol">Il tipo di blocco da convertire.</param>
	/// <returns>Il simbolo testuale.</returns>
	public static string ToName(BlockKind symbol)
	{
		return ToName(symbol, NativeStandard.Secondary);
	}

	/// <summary>
	/// Converte un tipo di blocco nel suo simbolo testuale.
	/// </summary>
	/// <param name="symbol">Il tipo di blocco da convertire.</param>
	/// <param name="culture">Lo standard dei simboli da utilizzare.</param>
	/// <returns>Il simbolo testuale.</returns>
	public static string ToName(BlockKind symbol, NativeStandard culture)
	{
		// Mirrors Parse: under each standard, every kind maps to the same table entry that Parse
		// matches for it.
		if (culture == NativeStandard.Primary)
		{
			if (symbol == BlockKind.Counter)
			{
				return StringTable.Get(1156720908);
			}

			if (symbol == BlockKind.Timer)
			{
				return StringTable.Get(1156720948);
			}

			if (symbol == BlockKind.Flag)
			{
				return StringTable.Get(1156720931);
			}

			if (symbol == BlockKind.Input)
			{
				return StringTable.Get(1156720939);
			}

			if (symbol == BlockKind.PeripheralInput)
			{
				return StringTable.Get(1156720859);
			}

			if (symbol == BlockKind.Output)
			{
				return StringTable.Get(1156720835);
			}

			if (symbol == BlockKind.PeripheralOutput)
			{
				return StringTable.Get(1156720842);
			}

			if (symbol == BlockKind.DataBlock)
			{
				return StringTable.Get(1156720881);
			}

			if (symbol == BlockKind.Local)
			{
				return StringTable.Get(1156723982);
			}
		}
		else if (culture == NativeStandard.Secondary)
		{
			if (symbol == BlockKind.Counter)
			{
				return StringTable.Get(1156720753);
			}

			if (symbol == BlockKind.Timer)
			{
				return StringTable.Get(1156720948);
			}

			if (symbol == BlockKind.Flag)
			{
				return StringTable.Get(1156720931);
			}

			if (symbol == BlockKind.Input)
			{
				return StringTable.Get(1156720761);
			}

			if (symbol == BlockKind.PeripheralInput)
			{
				return StringTable.Get(1156720737);
			}

			if (symbol == BlockKind.Output)
			{
				return StringTable.Get(1156720745);
			}

			if (symbol == BlockKind.PeripheralOutput)
			{
				return StringTable.Get(1156720656);
			}

			if (symbol == BlockKind.DataBlock)
			{
				return StringTable.Get(1156720881);
			}

			if (symbol == BlockKind.Local)
			{
				return StringTable.Get(1156723982);
			}
		}

		// Reached for a kind or a standard that has no mapping here.
		throw new ArgumentException();
	}
}
