using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// Changing the Guid or reordering the members breaks early-bound clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("710218B8-2646-40EB-BACE-C62278AA3312")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcRealArray {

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
		/// Each element of the array is a 32-bit float.
		/// </summary>
		float[] Value {
			get;
			set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcReal GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		float GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		float[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		float[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks content beyond the type check.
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
		void SetValue(int index, float value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, float[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, float[] value);

		/// <summary>
		/// DispId 0 makes ToString the default member.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue throws when the value is invalid, because it returns nothing.
		/// </summary>
		void ValidateValue(object value);

	}
}
