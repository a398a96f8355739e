/*
 * Declares the COM dual interface for one BOOL in a controller's memory. A client reads the value
 * with GetValueUsingConnection or GetValueUsingDevice and writes it with the matching Set method,
 * then reads Status for the outcome of that last transfer. IsValidType, IsValidValue and
 * ValidateValue let a caller test a candidate value before assigning it. Relocate derives a new
 * PLC value at a shifted address, while Type keeps the address of this one.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier. Early-bound clients also depend on the order of
    /// members in this dual interface, so reordering members breaks them just as a new Guid would.
    /// </summary>
    [Guid("A04204D9-CADA-4DB7-BEDC-F0EC2DA80230")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC value for a Boolean value (in the PLC a BOOL).")]
    public interface IPlcBoolean
    {
        // Methods:
        [System.ComponentModel.Description("Reads the current value of the PLC value from the device of the specified connection.")]
        bool GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current value of the PLC value from the specified device.")]
        bool GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// byteNumber and bitNumber default to 0, so a client that passes only operandNumber moves
        /// the address by operand alone.
        /// </summary>
        [System.ComponentModel.Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, bool value);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, bool value);
        /// <summary>
        /// DispId 0 makes ToString the default member, so a late-bound client that uses the object
        /// where a plain value is expected gets this string.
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
        bool Value { [System.ComponentModel.Description("Gets or sets the value as a Boolean.")] get; set; }
    }
}
