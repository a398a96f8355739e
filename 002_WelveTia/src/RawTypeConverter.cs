using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welrator.Advanced;

/// <summary>
/// Maps raw data types to one-character codes and sizes; ToCode and FromCode use the same table
/// entries, so a code round-trips.
/// </summary>
internal static class RawTypeConverter
{
	[DebuggerStepThrough]
	public static char ToCode(PlcRawType type)
	{
		if (type == PlcRawType.Bit)
		{
			return StringTable.GetString(1156720878)[0];
		}
		if (type == PlcRawType.Byte)
		{
			return StringTable.GetString(1156720790)[0];
		}
		if (type == PlcRawType.Word)
		{
			return StringTable.GetString(1156720798)[0];
		}
		if (type == PlcRawType.DWord)
		{
			return StringTable.GetString(1156720774)[0];
		}
		if (type == PlcRawType.LWord)
		{
			return StringTable.GetString(1156720851)[0];
		}
		throw new ArgumentException();
	}

	[DebuggerStepThrough]
	public static PlcRawType FromCode(char code)
	{
		// Upper-casing first makes the match ignore case, provided the stored codes are upper
		// case.
		code = char.ToUpperInvariant(code);
		if (code == StringTable.GetString(1156720878)[0])
		{
			return PlcRawType.Bit;
		}
		if (code == StringTable.GetString(1156720790)[0])
		{
			return PlcRawType.Byte;
		}
		if (code == StringTable.GetString(1156720798)[0])
		{
			return PlcRawType.Word;
		}
		if (code == StringTable.GetString(1156720774)[0])
		{
			return PlcRawType.DWord;
		}
		if (code == StringTable.GetString(1156720851)[0])
		{
			return PlcRawType.LWord;
		}
		throw new ArgumentException();
	}

	[DebuggerStepThrough]
	public static PlcRawType FromText(string text)
	{
		// Empty or null text is rejected; after that only the first character counts, and the rest
		// of the string is ignored.
		ArgumentGuard.ValidateNotEmpty(text, StringTable.GetString(1156718909));
		return FromCode(text[0]);
	}

	[DebuggerStepThrough]
	public static int GetByteSize(PlcRawType type)
	{
		return GetSize(type, inBytes: true);
	}

	[DebuggerStepThrough]
	public static int GetSize(PlcRawType type, bool inBytes)
	{
		if (type == PlcRawType.Bit)
		{
			return 1;
		}
		if (type == PlcRawType.Byte)
		{
			if (!inBytes)
			{
				return 8;
			}
			return 1;
		}
		if (type == PlcRawType.Word)
		{
			if (!inBytes)
			{
				return 16;
			}
			return 2;
		}
		if (type == PlcRawType.DWord)
		{
			if (!inBytes)
			{
				return 32;
			}
			return 4;
		}
		if (type == PlcRawType.LWord)
		{
			if (!inBytes)
			{
				return 64;
			}
			return 8;
		}
		throw new ArgumentException();
	}

	[DebuggerStepThrough]
	public static string GetName(PlcRawType type)
	{
		return ToCode(type).ToString();
	}
}
