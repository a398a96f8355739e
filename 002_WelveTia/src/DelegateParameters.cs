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
/// Rappresenta i metodi di analisi dei parametri di un delegato.
/// </summary>
internal static class DelegateParameters
{
	/// <summary>
	/// Finds the method whose name comes from StringTable on the delegate type, pairs each
	/// parameter with its type and keeps only the types, in declaration order. The reflection
	/// lookup runs when this method is called; the projection runs only as the result is
	/// enumerated.
	/// </summary>
	private static IEnumerable<Type> GetParameterTypes<TDelegate>()
		where TDelegate : Delegate =>
		from tmp in (from p in typeof(TDelegate).GetMethod(
					StringTable.Get(1156735154)).GetParameters()
					 select new Pair5<ParameterInfo, Type>(p, p.ParameterType))
		select tmp.GetSecond();
}
