using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The interface is dual, so members are bound both by position and by name. Early-bound
    /// clients rely on the declared member order and on this Guid, so reordering, inserting or
    /// removing members, or changing the Guid, breaks clients compiled against the current layout.
    /// </summary>
    [ComVisible(true)]
    [Guid("5555285C-6072-4969-8CB2-3A1D0D4CA7C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface  IPlcByteArray {

		/// <summary>
		/// Length reports the number of elements in the array.
		/// </summary>
		int Length {
		    get;
		}

		PlcStatus Status {
		    get;
		}

		/// <summary>
		/// Tag is an untyped slot that callers can use to attach their own data. The members shown
		/// never read it.
		/// </summary>
		object Tag {
		    get;
		    set;
		}

		PlcType Type {
		    get;
		}

		/// <summary>
		/// Because this is a dual COM interface, the byte array crosses the boundary as a
		/// SAFEARRAY.
		/// </summary>
		byte[] Value {
		    get;
		    set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcByte GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		byte GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		byte[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		byte[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue is declared apart from IsValidType, so a value of the right type can still
		/// be rejected here.
		/// </summary>
		bool IsValidValue(object value);

		/// <summary>
		/// Relocates the PLC virtualized value.
		/// </summary>
		/// <param name="operandNumber">Operand number.</param>
		/// <param name="boolNumber">Bool number.</param>
		/// <param name="bitNumber">Bit number.</param>
		/// <returns>New relocated  <see cref="IPlcValue" />.</returns>
		IPlcValue Relocate(int operandNumber, int boolNumber = 0, int bitNumber = 0);
		
		/// <summary>
		/// Sets the value to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <param name="value">Value to be set.</param>
		void SetValue(int index, byte value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, byte[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, byte[] value);

		/// <summary>
		/// DispId 0 makes ToString the default member, so a script that uses the object where a
		/// value is expected gets this string.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue takes an object, so script callers can pass any variant. It has no return
		/// value, so a rejected value can only be reported by an exception.
		/// </summary>
		void ValidateValue(object value);

	}
}
