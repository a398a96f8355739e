using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
	/// <summary>
	/// The Guid and the member order define this dual interface. Keep both stable.
	/// </summary>
	[ComVisible(true)]
	[Guid("D632B8DD-636E-474E-AE7D-6DB67FFA1E2A")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPlcDoubleArray {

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
		/// The array crosses the COM boundary as a SAFEARRAY of doubles.
		/// </summary>
		double[] Value {
			get;
			set;
		}

		/// <summary>
		/// Gets an element to the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the <see cref="IPlcValue" /> of the specified element.</returns>
		PlcDouble GetElement(int index);

		/// <summary>
		/// Gets an element value the PLC array.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Returns the value of the specified element.</returns>
		double GetValue(int index);

		/// <summary>
		/// Gets the value using connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <exception cref="PlcException" />
		double[] GetValueUsingConnection(PlcDeviceConnection connection);

		/// <summary>
		/// Gets the value using device.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <exception cref="PlcException" />
		double[] GetValueUsingDevice(PlcDevice device);

		/// <summary>
		/// Determines whether the value type is valid for this PLC virtualized type.
		/// </summary>
		/// <param name="value">PLC value to be tested.</param>
		/// <returns><c>true</c> if the property value represents a valid value; otherwise, <c>false</c>.</returns>
		bool IsValidType(object value);
		
		/// <summary>
		/// IsValidValue can reject an array whose element type is correct.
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
		void SetValue(int index, double value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using an established connection.
		/// </summary>
		/// <param name="connection">Device connection.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingConnection(PlcDeviceConnection connection, double[] value);

		/// <summary>
		/// Sets the value to the PLC virtualized type using a device metadata.
		/// </summary>
		/// <param name="device">Device metadata.</param>
		/// <param name="value">Array value to be set.</param>
		/// <exception cref="PlcException" />
		void SetValueUsingDevice(PlcDevice device, double[] value);

		/// <summary>
		/// DispId 0 makes ToString the default member that scripts receive.
		/// </summary>
		[DispId(0)]
		string ToString();

		/// <summary>
		/// ValidateValue accepts any variant and signals rejection by throwing.
		/// </summary>
		void ValidateValue(object value);

	}
}
