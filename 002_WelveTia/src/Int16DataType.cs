/*
 * Int16DataType, moved out of LicenseManager.cs.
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
/// Rappresenta i valori int16.
/// </summary>
internal sealed class Int16DataType : PlcValueType
{
	/// <summary>
	/// Shared preconfigured instance, created on the first GetInstance call.
	/// </summary>
	private static Int16DataType _instance;

	internal Int16DataType(TagDescriptor rc)
		: base(rc)
	{

	}

	private static object syncroot = new object();

	/// <summary>
	/// Ottiene un'istanza preconfigurata con il tipo Int16.
	/// </summary>
	/// <returns>Un tipo definito.</returns>
	public static Int16DataType GetInstance()
	{
		// The null test and the creation both happen inside the lock, so concurrent first calls
		// create only one instance.
		lock (syncroot)
		{
			if (_instance is null)
			{
				// The cast relies on the factory returning an Int16DataType for PlcDataType.Int;
				// otherwise it throws InvalidCastException.
				_instance = (Int16DataType)PlcTag.Create(PlcDataType.Int, typeof(short));
			}
		}

		return _instance;
	}

	/// <summary>
	/// Restituisce il valore predefinito nel formato <see cref="T:System.Int16" />.
	/// </summary>
	/// <returns>Il valore predefinito nel formato <see cref="T:System.Int16" />.</returns>
	[SpecialName]
	public override object CreateInstance()
	{
		// Boxed as a short, not an int, so unboxing it as short succeeds.
		return (short)0;
	}

	/// <summary>
	/// Ottiene una istanza configurata con il parametro specificato.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con il parametro specificato.</returns>
	public static Int16DataType Create43(PlcValue2 rc)
	{
		// Unlike GetInstance, each call asks the factory for a new instance.
		return (Int16DataType)PlcTag.Create(PlcDataType.Int, typeof(short), rc);
	}

	/// <summary>
	/// Ottiene una istanza configurata con i parametri specificati.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <param name="wc">Il nome utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con i parametri specificati.</returns>
	public static Int16DataType Create42(PlcValue2 rc, TrimmedName wc)
	{
		return (Int16DataType)PlcTag.Create(PlcDataType.Int, typeof(short), rc, wc);
	}

	/// <summary>
	/// Ottiene il descrittore del tipo.
	/// </summary>
	/// <returns>Il descrittore del tipo.</returns>
	public override ITyped GetTypeInfo()
	{
		// Each call builds a new Int16Tag around this type.
		return new Int16Tag(this);
	}
}
