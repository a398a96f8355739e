using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The Guid and the member order are the binary contract of this dual interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("7F4CC76A-6ED8-41F4-BB05-5D05A6C1138D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcS5Time {

		/// <summary>
		/// Origin is read-only and is specific to the S5Time interface. None of the other time
		/// interfaces expose it.
		/// </summary>
		PlcS5TimeOrigin Origin {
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
		/// The S5Time duration is exposed as a DateTime, so callers handle it as a point in time.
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
		/// IsValidValue can reject a DateTime whose type is valid but whose value is not.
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
