using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// This dual interface is the main COM surface. Early-bound clients depend on its Guid and on
    /// the member order, so append new methods at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("735F8779-8A38-45B4-BC89-BB34A3A92CD2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcDeviceConnection {

		/// <summary>
		/// BreakDetectionTimeout is separate from UseBreakDetection, so the timeout can be set
		/// whether or not break detection is enabled.
		/// </summary>
		int BreakDetectionTimeout {
			get;
			set;
		}

		/// <summary>
		/// ConnectTimeout, ReceiveTimeout and TransmitTimeout are plain integers. Their unit is
		/// fixed by the implementing class.
		/// </summary>
		int ConnectTimeout {
			get;
			set;
		}

		/// <summary>
		/// Device returns the device this connection was created from.
		/// </summary>
		IPlcDevice Device {
			get;
		}

		/// <summary>
		/// IsConnected gives a quick yes or no. State gives the detailed connection state.
		/// </summary>
		bool IsConnected {
			get;
		}

		/// <summary>
		/// ReceiveTimeout is settable per connection, independent of the transmit timeout.
		/// </summary>
		int ReceiveTimeout {
			get;
			set;
		}

		/// <summary>
		/// State reports the connection state. The StateChanged event carries the old and new
		/// values of this state.
		/// </summary>
		PlcDeviceConnectionState State {
			get;
		}

		/// <summary>
		/// Status reports the outcome of the connection's operations as a status object.
		/// </summary>
		PlcStatus Status {
			get;
		}

		/// <summary>
		/// TransmitTimeout is settable per connection, independent of the receive timeout.
		/// </summary>
		int TransmitTimeout {
			get;
			set;
		}

		/// <summary>
		/// UseBreakDetection switches break detection on or off, using BreakDetectionTimeout.
		/// </summary>
		bool UseBreakDetection {
			get;
			set;
		}

		/// <summary>
		/// Close the connection.
		/// </summary>
		void Close();

		/// <summary>
		/// Establishes the PLC connection.
		/// </summary>
		void Connect();

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		void Dispose();

		/// <summary>
		/// Opens the PLC connection.
		/// </summary>
		void Open();

		/// <summary>
		/// Reads the value of PLC Boolean.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		bool ReadBoolean(string address);

		/// <summary>
		/// Reads the value of PLC Boolean array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		bool[] ReadBooleanArray(string address, int count);

		/// <summary>
		/// Reads the value of PLC byte.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		byte ReadByte(string address);

		/// <summary>
		/// Reads the value of PLC byte array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		byte[] ReadByteArray(string address, int count);

		/// <summary>
		/// Reads the value of PLC character.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		string ReadChar(string address);

		/// <summary>
		/// Reads the value of PLC character array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		string[] ReadCharArray(string address, int count);

		/// <summary>
		/// Reads the value of PLC date.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		DateTime ReadDate(string address);

		/// <summary>
		/// Reads the value of PLC date and time.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		DateTime ReadDateTime(string address);

		/// <summary>
		/// Reads the value of PLC double.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		double ReadDouble(string address);

		/// <summary>
		/// Reads the value of PLC double array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		double[] ReadDoubleArray(string address, int count);

		/// <summary>
		/// Reads the value of PLC 16-bit integer.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		short ReadInt16(string address);

		/// <summary>
		/// Reads the value of PLC 16-bit integer array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		short[] ReadInt16Array(string address, int count);

		/// <summary>
		/// Reads the value of PLC 32-bit integer.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		int ReadInt32(string address);

		/// <summary>
		/// Reads the value of PLC 32-bit integer array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		int[] ReadInt32Array(string address, int count);

		/// <summary>
		/// Reads the value of PLC real number.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		float ReadReal(string address);

		/// <summary>
		/// Reads the value of PLC real number array.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="count">Array elements count.</param>
		/// <returns>The value of PLC specified type.</returns>
		float[] ReadRealArray(string address, int count);

		/// <summary>
		/// Reads the value of PLC S5Time.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		DateTime ReadS5Time(string address);

		/// <summary>
		/// Reads the value of PLC 8-bit extended character ASCII string.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="length">String length.</param>
		/// <returns>The value of PLC specified type.</returns>
		string ReadString(string address, int length = 254);

		/// <summary>
		/// Reads the value of PLC Time.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		DateTime ReadTime(string address);

		/// <summary>
		/// Reads the value of PLC TimeOfDay.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <returns>The value of PLC specified type.</returns>
		DateTime ReadTimeOfDay(string address);

		/// <summary>
		/// Reads the value of the specified PLC value.
		/// </summary>
		/// <param name="value">PLC value to read.</param>
		/// <returns>The value of PLC specified type.</returns>
		object ReadValue(PlcValue value);

		/// <summary>
		/// Reads the values of the specified PLC value array.
		/// </summary>
		/// <param name="values">PLC values to read.</param>
		/// <returns>The values of PLC specified type.</returns>
		object[] ReadValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);

		/// <summary>
		/// Reads the values of the PLC values in the specified collection.
		/// </summary>
		/// <param name="values">A collection of PLC values to read.</param>
		/// <returns>The values of PLC specified type.</returns>
		object[] ReadValuesUsingCollection(PlcValueCollection values);

		/// <summary>
		/// Reads the values of the specified PLC type array.
		/// </summary>
		/// <param name="types">PLC types to read.</param>
		/// <returns>The values of the specified PLC types.</returns>
		object[] ReadValuesUsingTypes([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcType[] types);

		/// <summary>
		/// Writes the value of PLC Boolean to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteBoolean(string address, bool value);

		/// <summary>
		/// Writes the value of PLC Boolean array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteBooleanArray(string address, ref bool[] values);

		/// <summary>
		/// Writes the value of PLC byte to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteByte(string address, byte value);

		/// <summary>
		/// Writes the value of PLC byte array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteByteArray(string address, ref byte[] values);

		/// <summary>
		/// Writes the value of PLC character to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteChar(string address, string value);

		/// <summary>
		/// Writes the value of PLC character array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteCharArray(string address, ref string[] values);

		/// <summary>
		/// Writes the value of PLC date to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteDate(string address, DateTime value);

		/// <summary>
		/// Writes the value of PLC date and time to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteDateTime(string address, DateTime value);

		/// <summary>
		/// Writes the value of PLC double to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteDouble(string address, double value);

		/// <summary>
		/// Writes the value of PLC double array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteDoubleArray(string address, ref double[] values);

		/// <summary>
		/// Writes the value of PLC 16-bit integer to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteInt16(string address, short value);

		/// <summary>
		/// Writes the value of PLC 16-bit integer array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteInt16Array(string address, ref short[] values);

		/// <summary>
		/// Writes the value of PLC 32-bit integer to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteInt32(string address, int value);

		/// <summary>
		/// Writes the value of PLC 32-bit integer array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteInt32Array(string address, ref int[] values);

		/// <summary>
		/// Writes the value of PLC real number to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteReal(string address, float value);

		/// <summary>
		/// Writes the value of PLC real number array to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="values">Array of value to be written.</param>
		void WriteRealArray(string address, ref float[] values);

		/// <summary>
		/// Writes the value of PLC S5Time to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteS5Time(string address, DateTime value);

		/// <summary>
		/// Writes the value of PLC 8-bit extended character ASCII string to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteString(string address, string value);

		/// <summary>
		/// Writes the value of PLC Time to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteTime(string address, DateTime value);

		/// <summary>
		/// Writes the value of PLC TimeOfDay to the PLC.
		/// </summary>
		/// <param name="address">PLC address.</param>
		/// <param name="value">Value to be written.</param>
		void WriteTimeOfDay(string address, DateTime value);

		/// <summary>
		/// Writes the values of the specified PLC value to the PLC.
		/// </summary>
		/// <param name="value">PLC value to write.</param>
		void WriteValue(PlcValue value);

		/// <summary>
		/// Writes the values of the specified PLC value array to the PLC.
		/// </summary>
		/// <param name="values">PLC values to write.</param>
		void WriteValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);

		/// <summary>
		/// Writes the values of the PLC values in the specified collection to the PLC.
		/// </summary>
		/// <param name="values">A collection of PLC values to write.</param>
		void WriteValuesUsingCollection(PlcValueCollection values);

	}
}
