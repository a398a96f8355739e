/*
 * Declares the COM dual interface for one BYTE in a controller's memory. Reads and writes go
 * either through a PlcDeviceConnection or directly through a PlcDevice, and Status reports the
 * outcome of the latest one. IsValidValue checks both the type and the BYTE range, and
 * ValidateValue performs the same check as a call without a result. Relocate builds a copy at a
 * shifted address, leaving this value's Type unchanged.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier. Registered and early-bound clients depend on it
    /// and on the member order of this dual interface.
    /// </summary>
    [Guid("C0D0B0AD-6CF5-4C85-BF8D-BB9E78D01E0D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC value for a Byte value (in the PLC a BYTE).")]
    public interface IPlcByte
    {
        // Methods:
        [System.ComponentModel.Description("Reads the current value of the PLC value from the device of the specified connection.")]
        byte GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current value of the PLC value from the specified device.")]
        byte GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Only operandNumber is required; byteNumber and bitNumber default to 0 for clients that
        /// omit them.
        /// </summary>
        [System.ComponentModel.Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, byte value);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, byte value);
        /// <summary>
        /// DispId 0 makes ToString the default member, so a late-bound client that uses the object
        /// as a value gets the address-and-value string.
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
        byte Value { [System.ComponentModel.Description("Gets or sets the value as a Byte.")] get; set; }
    }
}
