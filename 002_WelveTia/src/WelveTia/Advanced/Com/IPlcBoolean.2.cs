using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents a Boolean value.
    /// </summary>
    [Guid("A04204D9-CADA-4DB7-BEDC-F0EC2DA80230")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcBoolean {

        /// <summary>
        /// Gets the status of this object.
        /// </summary>
        PlcStatus Status { get; }

        /// <summary>
        /// Gets or sets the user-managed tag.
        /// </summary>
        /// <value>a <see cref="Object"/> containing the user-managed object; otherwise, <see langword="null"/> if it hasn't been set.</value>
        object Tag { get; set; }

        /// <summary>
        /// Gets the <see cref="PlcType"/>.
        /// </summary>
        PlcType Type { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        bool Value { get; set; }

        /// <summary>
        /// Gets the value of this boolean using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <returns>The value as a <see cref="Boolean"/>.</returns>
        bool GetValueUsingConnection(PlcDeviceConnection connection);

        /// <summary>
        /// Gets the value of this boolean using the provided PLC device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and gets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <returns>The value as a <see cref="Boolean"/>.</returns>
        bool GetValueUsingDevice(PlcDevice device);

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
        /// Sets the value of this boolean using the provided connection.
        /// </summary>
        /// <param name="connection">The <see cref="PlcDeviceConnection"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingConnection(PlcDeviceConnection connection, bool value);

        /// <summary>
        /// Sets the value of this boolean using the provided PLC device.
        /// </summary>
        /// <remarks>This method temporarily creates a new <see cref="PlcDeviceConnection"/> and sets the value.</remarks>
        /// <param name="device">The <see cref="PlcDevice"/>.</param>
        /// <param name="value">The value to set.</param>
        void SetValueUsingDevice(PlcDevice device, bool value);

        /// <summary>
        /// Retrieves a string representation of this <see cref="PlcBoolean"/>.
        /// </summary>
        /// <returns>A string representation of this <see cref="PlcBoolean"/>.</returns>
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
