/*
 * DateTimeTag2, moved out of SyleTix.Advanced.Com.cs.
 */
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
/// A date-time tag type with one lazily created shared instance and a fixed default value.
/// </summary>
internal sealed class DateTimeTag2 : PlcValueType
{
	public static readonly DateTime MaxDateTime = new DateTime(2089, 12, 31, 23, 59, 59, 999);

	public static readonly DateTime Epoch = new DateTime(1990, 1, 1, 0, 0, 0, 0);

	private static DateTimeTag2 instance;

	private static object syncRoot = new object();

	internal DateTimeTag2(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public static DateTimeTag2 GetInstance()
	{
		// The lock makes concurrent first calls create one instance; it is never replaced after
		// that.
		lock (syncRoot)
		{
			if (instance is null)
			{
				instance = (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime));
			}
		}
		return instance;
	}

	[SpecialName]
	public override object CreateInstance()
	{
		// A new value of this type starts at Epoch.
		return Epoch;
	}

	public static DateTimeTag2 Create30(PlcValue2 value)
	{
		return (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime), value);
	}

	public static DateTimeTag2 Create29(PlcValue2 value, TrimmedName name)
	{
		return (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime), value, name);
	}

	public override ITyped GetTypeInfo()
	{
		// Returns a new wrapper on each call, bound to this tag type.
		return new DateTimeVariable2(this);
	}
}
