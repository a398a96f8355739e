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
/// Fornisce una collezione di metodi statici per l'analisi dei tipi <see cref="PlcRawType"/>.
/// </summary>
internal static class PlcRawTypeConverter
{
	/// <summary>
	/// Restituisce il codice del tipo.
	/// </summary>
	/// <param name="type">Il tipo.</param>
	/// <returns>Il codice del tipo.</returns>
	public static char ToChar(PlcRawType type)
	{
		// The code comes entirely from RawTypeConverter.ToCode.
		return RawTypeConverter.ToCode(type);
	}

	/// <summary>
	/// Restituisce la dimensione del tipo.
	/// </summary>
	/// <param name="type">Il tipo.</param>
	/// <returns>La dimensione del tipo.</returns>
	public static int ToInt(PlcRawType type)
	{
		// Uses true for withCheckSum when the caller does not choose.
		return ToInt(type, true);
	}

	/// <summary>
	/// Restituisce la dimensione del tipo.
	/// </summary>
	/// <param name="type">Il tipo.</param>
	/// <param name="withCheckSum">Il valore passato al calcolo della dimensione.</param>
	/// <returns>La dimensione del tipo.</returns>
	public static int ToInt(PlcRawType type, bool withCheckSum)
	{
		// The size comes entirely from RawTypeConverter.GetSize, with withCheckSum passed on
		// unchanged.
		return RawTypeConverter.GetSize(type, withCheckSum);
	}

	/// <summary>
	/// Restituisce una stringa che rappresenta il nome del tipo.
	/// </summary>
	/// <param name="type">Il tipo.</param>
	/// <returns>Il valore testuale del tipo.</returns>
	public static string ToText(PlcRawType type)
	{
		// The name comes entirely from RawTypeConverter.GetName.
		return RawTypeConverter.GetName(type);
	}
}
