/*
 * Describes the PLC Word type, whose values are UInt16, written after DWordValueType: one shared
 * instance from GetInstance, address-bound instances from Create31, new values zero and type info
 * from a UInt16Variable.
 */
using System;

internal sealed class WordTag2 : PlcValueType
{
	private static WordTag2 _instance;

	private static readonly object syncRoot = new object();

	internal WordTag2(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public static WordTag2 GetInstance()
	{
		lock (syncRoot)
		{
			if (_instance == null)
			{
				_instance = (WordTag2)PlcTag.Create(PlcDataType.Word, typeof(UInt16));
			}
		}
		return _instance;
	}

	public static WordTag2 Create31(PlcValue2 address)
	{
		return (WordTag2)PlcTag.Create(PlcDataType.Word, typeof(UInt16), address);
	}

	public override object CreateInstance()
	{
		return (UInt16)0;
	}

	public override ITyped GetTypeInfo()
	{
		return new UInt16Variable(this);
	}
}
