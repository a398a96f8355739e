using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// Changing this Guid or reordering the members breaks early-bound clients of the dual
	/// interface.
	/// </summary>
	[ComVisible(true)]
	[Guid("3353BB3B-4420-4660-9E30-6643BD601DEC")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcDateTime {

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
		/// The combined date and time is exposed as a DateTime, which automation carries as a DATE.
		/// </summary>
		DateTime Value {
			get;
			set;
		}

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		DateTime GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		DateTime GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue checks the content of the value, whereas IsValidType checks its type.
		/// </summary>
		bool IsValidValue(object value);

		/// <summary>
		/// Relocates the PLC virtualized value.
		/// </summary>
		/// <param name="operandNumber">Operand number.</param>
		/// <param name="DateTimeNumber">DateTime number.</param>
		/// <param name="bitNumber">Bit number.</param>
		/// <returns>New relocated  <see cref="IPlcValue" />.</returns>
		IPlcValue Relocate(int operandNumber, int DateTimeNumber = 0, int bitNumber = 0);
		
		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, DateTime value);

		/// <summary>
		/// DispId 0 makes ToString the default member that script callers receive.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// The method reports an invalid value only by throwing, because it has no return value.
		/// </summary>
		void ValidateValue(object value);

	}
}
