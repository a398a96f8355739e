using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// Keep this Guid and the member order stable for early-bound clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("33A3D23B-4BBD-4AAD-B44D-B6F27C1DAF94")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcInt32Array {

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
		/// Each element of the array is a 32-bit signed integer.
		/// </summary>
		int[] Value {
			get;
			set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcInt32 GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		int GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		int[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		int[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks the content of the array, not only its type.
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
		void SetValue(int index, int value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, int[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, int[] value);

		/// <summary>
		/// DispId 0 makes ToString the default member.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue accepts any variant and throws when the value is rejected.
		/// </summary>
		void ValidateValue(object value);

	}
}
