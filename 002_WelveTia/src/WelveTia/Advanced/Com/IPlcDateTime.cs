/*
 * Declares the COM dual interface for one DATE_AND_TIME in a controller's memory, exposed as
 * System.DateTime. A client reads or writes it through a connection or directly through a device,
 * then reads Status for the outcome. IsValidType, IsValidValue and ValidateValue test a candidate
 * against the accepted type and the DATE_AND_TIME range. Relocate produces a copy at a shifted
 * address while this value's Type keeps its own.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier that registered clients bind to. Changing it, or
    /// reordering this dual interface's members, breaks them.
    /// </summary>
    [Guid("3353BB3B-4420-4660-9E30-6643BD601DEC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC value for a Date value (in the PLC a DATE_AND_TIME).")]
    public interface IPlcDateTime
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
        /// Only operandNumber is required; byteNumber and bitNumber default to 0.
        /// </summary>
        [System.ComponentModel.Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, DateTime value);
        /// <summary>
        /// DispId 0 makes ToString the default member, so late-bound clients that use the object as
        /// a value receive the address-and-value string.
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
