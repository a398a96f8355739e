using System;
using System.Linq;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the members of PLC arrays of Integer values (in the PLC an ARRAY OF INT).
    /// </summary>
    [ComVisible(true), Guid("E21952E7-8D0E-46D7-857D-10EF008EE356"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the members of a PLC array of Integer values (in the PLC an ARRAY OF INT).")]
    public interface IPlcInt16Array
    {
        /// <summary>
        /// Gets the number of elements of the array.
        /// </summary>
        int Length { [ComponentModelDescription("Gets the number of elements of the array.")] get; }
        /// <summary>
        /// Gets the status of the most recent read or write operation of the array.
        /// </summary>
        PlcStatus Status { [ComponentModelDescription("Gets the status of the most recent read or write operation of the array.")] get; }
        /// <summary>
        /// Gets or sets additional user data about the array.
        /// </summary>
        object Tag { [ComponentModelDescription("Gets or sets additional user data about the array.")] get; set; }
        /// <summary>
        /// Gets the type information of the array, including its address.
        /// </summary>
        PlcType Type { [ComponentModelDescription("Gets the type information of the array, including its address.")] get; }
        /// <summary>
        /// Gets or sets the elements of the array as Integer values.
        /// </summary>
        [PropertyMarker]
        object Value { [ComponentModelDescription("Gets or sets the elements of the array as Integer values.")] get; set; }
        /// <summary>
        /// Gets the element at the specified index as a PLC value.
        /// </summary>
        [ComponentModelDescription("Gets the element at the specified index as a PLC value.")]
        PlcInt16 GetElement(int index);
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        [ComponentModelDescription("Gets the element at the specified index.")]
        short GetValue(int index);
        /// <summary>
        /// Reads the current elements of the array from the device of the specified connection.
        /// </summary>
        [ComponentModelDescription("Reads the current elements of the array from the device of the specified connection.")]
        short[] GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current elements of the array from the specified device.
        /// </summary>
        [ComponentModelDescription("Reads the current elements of the array from the specified device.")]
        short[] GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this array.
        /// </summary>
        [ComponentModelDescription("Determines whether the specified value has a type that is acceptable for this array.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.
        /// </summary>
        [ComponentModelDescription("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the array whose address is moved by the specified offsets.
        /// </summary>
        [ComponentModelDescription("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Sets the element at the specified index.
        /// </summary>
        [ComponentModelDescription("Sets the element at the specified index.")]
        void SetValue(int index, short value);
        /// <summary>
        /// Writes the specified values to the data area of the array using the specified connection.
        /// </summary>
        [ComponentModelDescription("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref short[] value);
        /// <summary>
        /// Writes the specified values to the data area of the array of the specified device.
        /// </summary>
        [ComponentModelDescription("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref short[] value);
        /// <summary>
        /// Returns a string that represents the array, including its address.
        /// </summary>
        [DispId(0)]
        [ComponentModelDescription("Returns a string that represents the array, including its address.")]
        new string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this array.
        /// </summary>
        [ComponentModelDescription("Validates whether the specified value can be assigned to this array.")]
        void ValidateValue(object value);
    }
}
