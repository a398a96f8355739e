/*
 * Int32Variable, moved out of SyleTix.Advanced.Com.cs.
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
/// A 32-bit integer variable; every constructor ends in the base with an IntVariable type, an
/// optional name and an initial value of 0 unless given.
/// </summary>
internal sealed class Int32Variable : TypedVariable2<int>
{
	public Int32Variable(PlcValue2 value)
		: this(value, 0)
	{
	}

	public Int32Variable(IntVariable type)
		: this(type, 0)
	{
	}

	public Int32Variable(PlcValue2 value, int initialValue)
		: this(IntVariable.Create5(value), initialValue)
	{
	}

	public Int32Variable(IntVariable type, int initialValue)
		: base(type, initialValue)
	{
	}

	public Int32Variable(PlcValue2 value, TrimmedName name)
		: this(value, name, 0)
	{
	}

	public Int32Variable(IntVariable type, TrimmedName name)
		: this(type, name, 0)
	{
	}

	public Int32Variable(PlcValue2 value, TrimmedName name, int initialValue)
		: this(IntVariable.Create5(value), name, initialValue)
	{
	}

	public Int32Variable(IntVariable type, TrimmedName name, int initialValue)
		: base(type, name, initialValue)
	{
	}

	protected override int ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		// The value read is handed to StoreValue, and the method returns the value
		// GetInitialValue gives afterwards.
		StoreValue(connection.ReadInt32((IntVariable)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		// Builds a variable of the same kind at another address, keeping this one's name and
		// current value.
		return new Int32Variable((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, int value)
	{
		// The device write comes first, so StoreValue is reached only if WriteInt32 does not
		// throw.
		connection.WriteInt32((IntVariable)Type, value);
		StoreValue(value);
	}
}
