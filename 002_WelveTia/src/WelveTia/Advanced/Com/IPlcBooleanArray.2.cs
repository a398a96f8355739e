using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents an Array struc of type <see cref="PlcBool"/>.
    /// </summary>
    [Guid("62688993-7A06-467F-89A1-6E544178EDF0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcBooleanArray {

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
        bool[] Value { get; set; }

        /// <summary>
        /// Returns a <see cref="PlcBoolean"/> that represents this array and index.
        /// </summary>
        /// <param name="index">The zero-based index of the value to get.</param>
        /// <returns>A <see cref="PlcBoolean"/> for the specified index.</returns>
        PlcBoolean GetElement(int index);

        /// <summary>
        /// Gets a single value at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the value to get.</param>
        /// <returns>The value in the array at the specified index.</returns>
        bool GetValue(int index);

        /// <summary>
        /// Gets the value of this array using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <returns>The value.</returns>
        bool[] GetValueUsingConnection(PlcDeviceConnection connection);

        /// <summary>
        /// Gets the value of this array using the provided device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and gets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <returns>The value.</returns>
        bool[] GetValueUsingDevice(PlcDevice device);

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
        /// <param name="boolNumber">The index of the bool value in the memory cell.</param>
        /// <param name="bitNumber">The index of the bit in the memory cell.</param>
        /// <returns>An <see cref="IPlcValue"/> in a new location.</returns>
        IPlcValue Relocate(int operandNumber, int boolNumber = 0, int bitNumber = 0);

        /// <summary>
        /// Sets a value in the array at the specified index to the specified value.
        /// </summary>
        /// <param name="index">The zero-based index of the value to set.</param>
        /// <param name="value">The new value.</param>
        void SetValue(int index, bool value);

        /// <summary>
        /// Sets the value of this array using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingConnection(PlcDeviceConnection connection, bool[] value);

        /// <summary>
        /// Sets the value of this array using the provided device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and sets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingDevice(PlcDevice device, bool[] value);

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
}
