using System;
using System.Linq;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the members of PLC values for Integer values (in the PLC an INT).
    /// </summary>
    [ComVisible(true), Guid("92AFE9C3-9168-4B26-988D-C7E3DB41E720"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the members of a PLC value for a Integer value (in the PLC an INT).")]
    public interface IPlcInt16
    {
        /// <summary>
        /// Gets the status of the most recent read or write operation of the value.
        /// </summary>
        PlcStatus Status { [ComponentModelDescription("Gets the status of the most recent read or write operation of the value.")] get; }
        /// <summary>
        /// Gets or sets additional user data about the value.
        /// </summary>
        object Tag { [ComponentModelDescription("Gets or sets additional user data about the value.")] get; set; }
        /// <summary>
        /// Gets the type information of the value, including its address.
        /// </summary>
        PlcType Type { [ComponentModelDescription("Gets the type information of the value, including its address.")] get; }
        /// <summary>
        /// Gets or sets the value as a Integer.
        /// </summary>
        short Value { [ComponentModelDescription("Gets or sets the value as a Integer.")] get; set; }
        /// <summary>
        /// Reads the current value of the PLC value from the device of the specified connection.
        /// </summary>
        [ComponentModelDescription("Reads the current value of the PLC value from the device of the specified connection.")]
        short GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current value of the PLC value from the specified device.
        /// </summary>
        [ComponentModelDescription("Reads the current value of the PLC value from the specified device.")]
        short GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this PLC value.
        /// </summary>
        [ComponentModelDescription("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.
        /// </summary>
        [ComponentModelDescription("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the PLC value whose address is moved by the specified offsets.
        /// </summary>
        [ComponentModelDescription("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value using the specified connection.
        /// </summary>
        [ComponentModelDescription("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, short value);
        /// <summary>
        /// Writes the specified value to the data area of the PLC value of the specified device.
        /// </summary>
        [ComponentModelDescription("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, short value);
        /// <summary>
        /// Returns a string that represents the PLC value, including its address and value.
        /// </summary>
        [DispId(0)]
        [ComponentModelDescription("Returns a string that represents the PLC value, including its address and value.")]
        new string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this PLC value.
        /// </summary>
        [ComponentModelDescription("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);
    }
}
