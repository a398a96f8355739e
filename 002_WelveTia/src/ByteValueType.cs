/*
 * Describes the PLC byte data type, with byte as its .NET type and 0 as its default value. One
 * shared unnamed descriptor is created lazily, and the overloads that take a source build bound
 * descriptors through PlcTag.Create.
 */
using System;

using Welrator.Advanced;
internal sealed class ByteValueType : PlcValueType
{
	public static ByteValueType GetInstance()
	{
		// Every call takes the lock, and the first one creates and stores the shared instance.
		lock (ByteValueType.syncRoot)
		{
			if (ByteValueType.instance == null)
			{
				// PlcTag.Create must return a ByteValueType for the Byte type; any other type
				// would make the cast throw InvalidCastException.
				ByteValueType.instance = (ByteValueType)PlcTag.Create(PlcDataType.Byte, typeof(byte));
			}
		}
		return ByteValueType.instance;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override object CreateInstance()
	{
		// The default value is a boxed byte 0.
		return (byte)0;
	}

	public static ByteValueType GetInstance(PlcValue2 source)
	{
		// Descriptors built with a source are not stored in instance.
		return (ByteValueType)PlcTag.Create(PlcDataType.Byte, typeof(byte), source);
	}

	public static ByteValueType GetInstance(PlcValue2 source, TrimmedName name)
	{
		return (ByteValueType)PlcTag.Create(PlcDataType.Byte, typeof(byte), source, name);
	}

	public override ITyped GetTypeInfo()
	{
		return new ByteTag(this);
	}

	internal ByteValueType(TagDescriptor descriptor) : base(descriptor)
	{
	}

	private static ByteValueType instance;

	private static object syncRoot = new object();
}
