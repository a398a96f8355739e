/*
 * Declares the COM dual interface for one DATE in a controller's memory, exposed to clients as
 * System.DateTime. Reads and writes go through a connection or a device, and Status records the
 * result of the latest one. IsValidValue checks a candidate against both the accepted type and the
 * DATE range, and ValidateValue performs the same check as a call without a result. Relocate
 * creates a copy at a shifted address.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier. It, together with the member order of this dual
    /// interface, must stay fixed for existing clients.
    /// </summary>
    [Guid("8C83BFDA-99B7-456A-BF12-29110234AC66")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC value for a Date value (in the PLC a DATE).")]
    public interface IPlcDate
    {
        // Methods:
        [System.ComponentModel.Description("Reads the current value of the PLC value from the device of the specified connection.")]
        DateTime GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current value of the PLC value from the specified device.")]
        DateTime GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// byteNumber and bitNumber default to 0, so passing only operandNumber moves the address
        /// by operand alone.
        /// </summary>
        [System.ComponentModel.Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, DateTime value);
        /// <summary>
        /// DispId 0 makes ToString the default member, so a late-bound client that uses the object
        /// as a value gets this string.
        /// </summary>
        [DispId(0)]
        [System.ComponentModel.Description("Returns a string that represents the PLC value, including its address and value.")]
        string ToString();
        [System.ComponentModel.Description("Validates whether the specified value can be assigned to this PLC value.")]
        void ValidateValue(object value);

        // Properties:
        PlcStatus Status { [System.ComponentModel.Description("Gets the status of the most recent read or write operation of the value.")] get; }
        object Tag { [System.ComponentModel.Description("Gets or sets additional user data about the value.")] get; set; }
        PlcType Type { [System.ComponentModel.Description("Gets the type information of the value, including its address.")] get; }
        DateTime Value { [System.ComponentModel.Description("Gets or sets the value as a Date.")] get; set; }
    }
}
