using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The Guid and the member order are the binary contract of this dual interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("C41560E8-289D-44BE-9A8E-FE1DE46BC7A7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcInt32 {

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
		/// The value is a 32-bit signed integer.
		/// </summary>
		int Value {
			get;
			set;
		}

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		int GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		int GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue can reject a value even when its type is valid.
		/// </summary>
		bool IsValidValue(object value);

		/// <summary>
		/// Relocates the PLC virtualized value.
		/// </summary>
		/// <param name="operandNumber">Operand number.</param>
		/// <param name="Int32Number">Int32 number.</param>
		/// <param name="bitNumber">Bit number.</param>
		/// <returns>New relocated  <see cref="IPlcValue" />.</returns>
		IPlcValue Relocate(int operandNumber, int Int32Number = 0, int bitNumber = 0);
		
		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, int value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, int value);

		/// <summary>
		/// DispId 0 makes ToString the default member.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// An invalid value surfaces only as an exception.
		/// </summary>
		void ValidateValue(object value);

	}
}
