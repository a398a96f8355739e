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
/// Rappresenta i valori predefiniti.
/// </summary>
internal sealed class Defaults
{
	public Defaults()
	{
	}

	/// <summary>
	/// Declared static readonly rather than const, so code in other assemblies reads the value at
	/// run time instead of copying it at build time.
	/// </summary>
	public static readonly int BaseIndex = 1;
}
