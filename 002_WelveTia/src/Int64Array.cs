/*
 * Int64Array, moved out of SyleTix.Advanced.Com.cs.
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
/// An array of 64-bit integers whose length comes from the type, from length, or from the number of
/// values given.
/// </summary>
internal sealed class Int64Array : PlcArrayTag<long, Int64Value>
{
	public Int64Array(Int64ArrayTag type)
		: base(type)
	{
	}

	public Int64Array(PlcValue2 value, int length)
		: this(Int64ArrayTag.Create57(value, length))
	{
	}

	public Int64Array(PlcValue2 value, params long[] values)
		: this(Int64ArrayTag.Create57(value, values.Length), values)
	{
	}

	public Int64Array(Int64ArrayTag type, params long[] values)
		: base(type, values)
	{
	}

	public Int64Array(PlcValue2 value, TrimmedName name, int length)
		: base(Int64ArrayTag.Create57(value, length), name)
	{
	}

	public Int64Array(PlcValue2 value, TrimmedName name, params long[] values)
		: base(Int64ArrayTag.Create57(value, values.Length), name, values)
	{
	}

	public Int64Array(Int64ArrayTag type, TrimmedName name, params long[] values)
		: base(type, name, values)
	{
	}

	protected override Int64Value CreateItem(int index)
	{
		Int64DataType type = (Int64DataType)Type.GetElement(index);
		// Each element is named by formatting the array's Name and the index with the table
		// string, and starts with the array's current value at that index.
		string name = string.Format(StringTable.GetString(1156722661), Name, index);
		long value = this[index];
		return new Int64Value(type, (TrimmedName)name, value);
	}

	protected override long[] ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		long[] array = connection.ReadInt64((Int64ArrayTag)Type);
		long[] array2 = GetInitialValue();
		// Copies only the shorter length: if the device returns 5 values into a 4-element array,
		// the first 4 are kept; with 3 values the last element stays as it was.
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		// The view has the same name and element count, but no values are copied into it.
		return new Int64Array((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, long[] values)
	{
		// The local copy is updated only after WriteInt64 returns, so a failed write leaves it
		// unchanged.
		connection.WriteInt64((Int64ArrayTag)Type, values);
		long[] array = GetInitialValue();
		Array.Copy(values, array, Math.Min(values.Length, array.Length));
	}
}
