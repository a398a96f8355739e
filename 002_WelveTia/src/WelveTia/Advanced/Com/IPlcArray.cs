using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents an Array struc.
    /// </summary>
    [Guid("95CE9805-D594-444A-9176-6CA59E2F6B61")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcArray {

        /// <summary>
        /// Gets the length of this array.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets the status of this object.
        /// </summary>
        PlcStatus Status { get; }

        /// <summary>
        /// Gets or sets the user-managed tag.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        PlcType Type { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Returns a <see cref="PlcValue"/> that represents this array and index.
        /// </summary>
        /// <param name="index">The zero-based index of the value to get.</param>
        /// <returns>A <see cref="PlcValue"/> for the specified index.</returns>
        PlcValue GetElement(int index);

        /// <summary>
        /// Gets a single value at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the value to get.</param>
        /// <returns>The value in the array at the specified index.</returns>
        object GetValue(int index);

        /// <summary>
        /// Gets the value of this array using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <returns>The value.</returns>
        object[] GetValueUsingConnection(PlcDeviceConnection connection);

        /// <summary>
        /// Gets the value of this array using the provided device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and gets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <returns>The value.</returns>
        object[] GetValueUsingDevice(PlcDevice device);

        /// <summary>
        /// Gets whether the specified value matches the object's type.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><see langword="true"/> if <paramref name="value"/> is a valid type; otherwise, <see langword="false"/>.</returns>
        bool IsValidType(object value);

        /// <summary>
        /// Gets whether the specified value is a valid value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><see langword="true"/> if <paramref name="value"/> is a valid value; otherwise, <see langword="false"/>.</returns>
        /// <exception cref="ArgumentException">When <paramref name="value"/> is not a valid type.</exception>
        bool IsValidValue(object value);

        /// <summary>
        /// Relocates this <see cref="IPlcValue"/> to a new location and returns the result.
        /// </summary>
        /// <param name="operandNumber">The number to relocate this value by.</param>
        /// <param name="byteNumber">The number of the byte to relocate this value by.</param>
        /// <param name="bitNumber">The index of the bit in the memory cell. Used when value is a boolean.</param>
        /// <returns>An <see cref="IPlcValue"/> in a new location.</returns>
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);

        /// <summary>
        /// Sets a value in the array at the specified index to the specified value.
        /// </summary>
        /// <param name="index">The zero-based index of the value to set.</param>
        /// <param name="value">The new value.</param>
        void SetValue(int index, object value);

        /// <summary>
        /// Sets the value of this array using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingConnection(PlcDeviceConnection connection, object value = null);

        /// <summary>
        /// Sets the value of this array using the provided device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and sets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingDevice(PlcDevice device, object value = null);

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        [DispId(0)]
        string ToString();

        /// <summary>
        /// Validates the specified value, including its type and whether it is in range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException">When <paramref name="value"/> is not a valid type.</exception>
        /// <exception cref="ArgumentOutOfRangeException">When <paramref name="value"/> is not in range.</exception>
        void ValidateValue(object value);
    }

    /// <summary>
    /// Provides methods for creating new instances of class <see cref="PlcArray"/>.
    /// </summary>
    [Guid("9ECEA528-C6A8-408A-96A2-316D19BD09A2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcArrayFactory {

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcBooleanArray"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcBool"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcBooleanArray"/>.</returns>
        PlcBooleanArray CreateBooleanArray(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcBooleanArray"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcBool"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcBooleanArray"/>.</returns>
        PlcBooleanArray CreateBooleanArrayUsingValues(string address, ref bool[] values);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcByteArray"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcByte"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcByteArray"/>.</returns>
        PlcByteArray CreateByteArray(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcByteArray"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcByte"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcByteArray"/>.</returns>
        PlcByteArray CreateByteArrayUsingValues(string address, ref byte[] values);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcCharArray"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcChar"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcCharArray"/>.</returns>
        PlcCharArray CreateCharArray(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcCharArray"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcChar"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcCharArray"/>.</returns>
        PlcCharArray CreateCharArrayUsingValues(string address, ref string[] values);

        /// <summary>
        /// Creates a new instance the class <see cref="PlcDoubleArray"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcDouble"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcDoubleArray"/>.</returns>
        PlcDoubleArray CreateDoubleArray(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcDoubleArray"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcDouble"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcDoubleArray"/>.</returns>
        PlcDoubleArray CreateDoubleArrayUsingValues(string address, ref double[] values);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcInt16Array"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcInt16"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcInt16Array"/>.</returns>
        PlcInt16Array CreateInt16Array(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcInt16Array"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcInt16"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcInt16Array"/>.</returns>
        PlcInt16Array CreateInt16ArrayUsingValues(string address, ref short[] values);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcInt32Array"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcInt32"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcInt32Array"/>.</returns>
        PlcInt32Array CreateInt32Array(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcInt32Array"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcInt32"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcInt32Array"/>.</returns>
        PlcInt32Array CreateInt32ArrayUsingValues(string address, ref int[] values);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcRealArray"/>.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcReal"/> data.</param>
        /// <param name="length">The array length.</param>
        /// <returns>A new instance of the class <see cref="PlcRealArray"/>.</returns>
        PlcRealArray CreateRealArray(string address, int length);

        /// <summary>
        /// Creates a new instance of the class <see cref="PlcRealArray"/> using the provided values.
        /// </summary>
        /// <param name="address">The address of the underlying <see cref="PlcReal"/> data.</param>
        /// <param name="values">The array values.</param>
        /// <returns>A new instance of the class <see cref="PlcRealArray"/>.</returns>
        PlcRealArray CreateRealArrayUsingValues(string address, ref float[] values);
    }
}
