/*
 * Declares the COM dual interface for one CHAR in a controller's memory. The character travels as
 * a string, both in Value and in the read and write methods. Clients read or write through a
 * connection or a device and then inspect Status. IsValidType, IsValidValue and ValidateValue let
 * a caller check a candidate string before assigning it. Relocate yields a copy at a shifted
 * address.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier. It and the member order of this dual interface
    /// must stay fixed for registered clients.
    /// </summary>
    [Guid("496E6C67-7F83-47F6-9419-C2BE0696DD60")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC value for a String value (in the PLC a CHAR).")]
    public interface IPlcChar
    {
        // Methods:
        [System.ComponentModel.Description("Reads the current value of the PLC value from the device of the specified connection.")]
        string GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current value of the PLC value from the specified device.")]
        string GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this PLC value.")]
        bool IsValidType(object value);
        /// <summary>
        /// Because Value accepts any string, IsValidValue is the member that decides whether a
        /// given string fits the PLC CHAR range.
        /// </summary>
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this PLC value, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        [System.ComponentModel.Description("Creates a copy of the PLC value whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, string value);
        [System.ComponentModel.Description("Writes the specified value to the data area of the PLC value of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, string value);
        /// <summary>
        /// DispId 0 makes ToString the default member, so late-bound clients that use the object as
        /// a value receive this string.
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
        string Value { [System.ComponentModel.Description("Gets or sets the value as a String.")] get; set; }
    }
}
