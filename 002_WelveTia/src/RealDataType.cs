/*
 * RealDataType, moved out of LicenseManager.cs.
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
/// Rappresenta i valori double (LREAL).
/// </summary>
internal sealed class RealDataType : PlcValueType
{
	private static RealDataType _instance;

	internal RealDataType(TagDescriptor rc)
		: base(rc)
	{

	}

	private static object syncroot = new object();

	/// <summary>
	/// Ottiene un'istanza preconfigurata con il tipo LREAL.
	/// </summary>
	/// <returns>Un tipo definito.</returns>
	public static RealDataType GetInstance()
	{
		// The null test and the creation both happen inside the lock, so concurrent first calls
		// create only one instance.
		lock (syncroot)
		{
			if (_instance is null)
			{
				// The cast relies on the factory returning a RealDataType for PlcDataType.LReal;
				// otherwise it throws InvalidCastException.
				_instance = (RealDataType)PlcTag.Create(
					PlcDataType.LReal, typeof(double));
			}
		}

		return _instance;
	}

	/// <summary>
	/// Restituisce il valore predefinito nel formato <see cref="T:System.Double" />.
	/// </summary>
	/// <returns>Il valore predefinito nel formato <see cref="T:System.Double" />.</returns>
	[SpecialName]
	public override object CreateInstance()
	{
		// Boxed as a double, so unboxing it as double succeeds.
		return (double)0;
	}

	/// <summary>
	/// Ottiene una istanza configurata con il parametro specificato.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con il parametro specificato.</returns>
	public static RealDataType Create45(PlcValue2 rc)
	{
		// Unlike GetInstance, each call asks the factory for a new instance.
		return (RealDataType)PlcTag.Create(PlcDataType.LReal,
			typeof(double), rc);
	}

	/// <summary>
	/// Ottiene una istanza configurata con i parametri specificati.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <param name="wc">Il nome utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con i parametri specificati.</returns>
	public static RealDataType Create44(PlcValue2 rc, TrimmedName wc)
	{
		return (RealDataType)PlcTag.Create(PlcDataType.LReal,
			typeof(double), rc, wc);
	}

	/// <summary>
	/// Ottiene il descrittore del tipo.
	/// </summary>
	/// <returns>Il descrittore del tipo.</returns>
	public override ITyped GetTypeInfo()
	{
		// Each call builds a new LRealVariable around this type.
		return new LRealVariable(this);
	}
}
