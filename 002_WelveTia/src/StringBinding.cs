/*
 * Binds a string-typed variable to a controller address. The constructor throws
 * NotSupportedException for any non-string data type. For a string type it issues a read for the
 * address and then writes the initial value. Each raw read or write breaks the address into an
 * area character, an area number and a byte offset, and passes these to a delegate wrapping btz.
 */
using System;

internal sealed class StringBinding<T0, T1>: TypedVariable3<T0, T1>
{
	#region Construction

	public StringBinding(PlcTag pTag, T1 pValue)
		: base(pTag, pValue)
	{
		if (GetTag().GetDataType() == PlcDataType.String)
		{
			ReadRaw<string>(new ReadDelegate<string>(Exchange));
		}
		else
		{
			throw new NotSupportedException();
		}

		// Apply raw data
		SetValue(pValue);
	}

	#endregion // Construction

	#region Methods, new

	public override object GetRawValue()
	{
		return base.GetRawValue();
	}

	public override void SetRawValue(object value)
	{
		if (GetTag().GetDataType() == PlcDataType.String)
		{
			string dataInsert = (string)value;
			WriteRaw<string>(
				new WriteDelegate<string>(Exchange),
				dataInsert);
		}

		// The constructor accepts only string types, so for a node that constructs successfully
		// the write above always runs before the stored value changes.
		base.SetRawValue(value);
	}

	#endregion // Methods, new

	#region Methods

	private void WriteRaw<TRawData>(
		WriteDelegate<TRawData> aWriteDelegate,
		TRawData rawData)
	{
		PlcAddress2 address = GetTag().Create();
		TRawData value = rawData;

		// An area number of -1 is sent as 0.
		aWriteDelegate(
			DataTypeMapper.ToChar(address.GetAreaType()),
			address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(),
			address.GetByteOffset(),
			value);
	}

	private void ReadRaw<TRawData>(ReadDelegate<TRawData> aReadDelegate)
	{
		PlcAddress2 address = GetTag().Create();
		TRawData value = default(TRawData);

		aReadDelegate(
			DataTypeMapper.ToChar(address.GetAreaType()),
			address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(),
			address.GetByteOffset(),
			value);
	}

	#endregion // Methods

	#region Delegates

	private delegate int WriteDelegate<T2>(char pAreaType, int pAreaNumber, int pByteOffset, T2 pValue);

	private delegate int ReadDelegate<T2>(char pAreaType, int pAreaNumber, int pByteOffset, T2 pValue);

	#endregion // Delegates
}
