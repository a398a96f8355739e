using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// The Guid and the member order form the binary contract of this dual interface. Keep both
	/// stable.
	/// </summary>
	[ComVisible(true)]
	[Guid("A6E686D6-8DBB-4C67-A1B7-1C2EC7B67376")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcCharArray {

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
		/// Each element is a string that holds one PLC character, matching the single-character
		/// interface.
		/// </summary>
		string[] Value {
			get;
			set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcChar GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		string GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		string[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		string[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks content, while IsValidType checks only the type.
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
		void SetValue(int index, string value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, string[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, string[] value);

		/// <summary>
		/// DispId 0 is the default member, so script callers get this text when they use the object
		/// as a value.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue accepts any variant from script callers and signals failure only by
		/// throwing.
		/// </summary>
		void ValidateValue(object value);

	}
}
