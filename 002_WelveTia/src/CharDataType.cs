/*
 * CharDataType, moved out of LicenseManager.cs.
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
/// Rappresenta i valori char.
/// </summary>
internal sealed class CharDataType : PlcValueType
{
	/// <summary>
	/// Shared preconfigured instance, created on the first GetInstance call.
	/// </summary>
	private static CharDataType _instance;

	internal CharDataType(TagDescriptor rc)
		: base(rc)
	{

	}

	/// <summary>
	/// Lock object for the lazy creation in GetInstance.
	/// </summary>
	private static object syncroot = new object();

	/// <summary>
	/// Ottiene un'istanza preconfigurata con il tipo CHAR.
	/// </summary>
	/// <returns>Un tipo definito.</returns>
	public static CharDataType GetInstance()
	{
		// The null test and the creation both happen inside the lock, so concurrent first calls
		// create only one instance.
		lock (syncroot)
		{
			if (_instance is null)
			{
				// The cast relies on PlcTag.Create returning a CharDataType for PlcDataType.Char;
				// any other type would make it throw InvalidCastException.
				_instance = (CharDataType)PlcTag.Create(PlcDataType.Char, typeof(char));
			}
		}

		return _instance;
	}

	/// <summary>
	/// Restituisce il valore predefinito nel formato <see cref="T:System.Char" />.
	/// </summary>
	/// <returns>Il valore predefinito nel formato <see cref="T:System.Char" />.</returns>
	[SpecialName]
	public override object CreateInstance()
	{
		// Returns the boxed default char, U+0000.
		return default(char);
	}

	/// <summary>
	/// Ottiene una istanza configurata con il parametro specificato.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con il parametro specificato.</returns>
	public static CharDataType Create41(PlcValue2 rc)
	{
		// Unlike GetInstance, each call asks the factory for a new instance.
		return (CharDataType)PlcTag.Create(PlcDataType.Char, typeof(char), rc);
	}

	/// <summary>
	/// Ottiene una istanza configurata con i parametri specificati.
	/// </summary>
	/// <param name="rc">Il valore utilizzato per la configurazione.</param>
	/// <param name="wc">Il nome utilizzato per la configurazione.</param>
	/// <returns>Il tipo definito con i parametri specificati.</returns>
	public static CharDataType Create40(PlcValue2 rc, TrimmedName wc)
	{
		return (CharDataType)PlcTag.Create(PlcDataType.Char, typeof(char), rc, wc);
	}

	/// <summary>
	/// Ottiene il descrittore del tipo.
	/// </summary>
	/// <returns>Il descrittore del tipo.</returns>
	public override ITyped GetTypeInfo()
	{
		// Each call builds a new CharTag around this type.
		return new CharTag(this);
	}
}
