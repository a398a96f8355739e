using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// Changing the Guid or the member order breaks existing clients of this dual interface.
	/// </summary>
	[ComVisible(true)]
	[Guid("E21952E7-8D0E-46D7-857D-10EF008EE356")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcInt16Array {

		int Length {
			get;
		}

		PlcStatus Status {
			get;
		}

		object Tag {
			get;
			set;
		}

		PlcType Type {
			get;
		}

		/// <summary>
		/// Each element of the array is a 16-bit signed integer.
		/// </summary>
		short[] Value {
			get;
			set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcInt16 GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		short GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		short[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		short[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks the array's content, not just its type.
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
		void SetValue(int index, short value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, short[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, short[] value);

		/// <summary>
		/// DispId 0 makes ToString the default member for script callers.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue signals a rejected value by throwing an exception.
		/// </summary>
		void ValidateValue(object value);

	}
}
