/*
 * The LInt (64-bit integer) type, written after Int16DataType: PlcTag builds it for a scalar LInt
 * descriptor and Int64Value is bound to it.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Rappresenta i valori int64 (LINT).
/// </summary>
internal sealed class Int64DataType : PlcValueType
{
	internal Int64DataType(TagDescriptor rc)
		: base(rc)
	{
	}

	[SpecialName]
	public override object CreateInstance()
	{
		return 0L;
	}

	public static Int64DataType Create43(PlcValue2 rc)
	{
		return (Int64DataType)PlcTag.Create(PlcDataType.LInt, typeof(long), rc);
	}

	public override ITyped GetTypeInfo()
	{
		return new Int64Value(this);
	}
}
