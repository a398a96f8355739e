/*
 * PlcValueType, moved out of LicenseManager.cs.
 */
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
/// Tipo base per i valori del PLC.
/// </summary>
internal abstract class PlcValueType : PlcTag
{
	/// <summary>
	/// Ottiene il descrittore del tipo.
	/// </summary>
	/// <returns>Il descrittore del tipo.</returns>
	public abstract override ITyped GetTypeInfo();

	/// <summary>
	/// Inizializza una nuova istanza della classe <see cref="PlcValueType"/>
	/// </summary>
	internal PlcValueType(TagDescriptor rc)
		: base(rc)
	{
	}
}
