using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The Guid and the member order fix this dual interface for existing clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("2E4CB250-B3E2-4920-9614-163867C9072E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcReal {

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
		/// The value is a 32-bit float, which has less precision than the double interface.
		/// </summary>
		float Value {
			get;
			set;
		}

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		float GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		float GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks the value's content. IsValidType checks only its type.
		/// </summary>
		bool IsValidValue(object value);

		/// <summary>
		/// Relocates the PLC virtualized value.
		/// </summary>
		/// <param name="operandNumber">Operand number.</param>
		/// <param name="floatNumber">Float number.</param>
		/// <param name="bitNumber">Bit number.</param>
		/// <returns>New relocated  <see cref="IPlcValue" />.</returns>
		IPlcValue Relocate(int operandNumber, int floatNumber = 0, int bitNumber = 0);
		
		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, float value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, float value);

		/// <summary>
		/// DispId 0 makes ToString the default member.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// Rejection is reported only by an exception.
		/// </summary>
		void ValidateValue(object value);

	}
}
