/*
 * Declares the COM dual interface for an ARRAY OF BOOL in controller memory. Whole-array transfers
 * go through the UsingConnection and UsingDevice methods. GetValue, SetValue and GetElement work
 * on one element by index, and GetElement returns it as a separate PLC value of its own. Length
 * gives the element count, and Status reports the last read or write.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier that registered clients bind to. Changing it, or
    /// reordering members of this dual interface, breaks them.
    /// </summary>
    [Guid("62688993-7A06-467F-89A1-6E544178EDF0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC array of Boolean values (in the PLC an ARRAY OF BOOL).")]
    public interface IPlcBooleanArray
    {
        // Methods:
        [System.ComponentModel.Description("Gets the element at the specified index as a PLC value.")]
        PlcBoolean GetElement(int index);
        [System.ComponentModel.Description("Gets the element at the specified index.")]
        bool GetValue(int index);
        [System.ComponentModel.Description("Reads the current elements of the array from the device of the specified connection.")]
        bool[] GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current elements of the array from the specified device.")]
        bool[] GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this array.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        [System.ComponentModel.Description("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Sets the element at the specified index.")]
        void SetValue(int index, bool value);
        /// <summary>
        /// value is passed by reference, so COM marshals the array back to the caller after the
        /// call, and the callee may replace the caller's array.
        /// </summary>
        [System.ComponentModel.Description("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref bool[] value);
        [System.ComponentModel.Description("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref bool[] value);
        /// <summary>
        /// DispId 0 makes ToString the default member for late-bound clients, such as scripts that
        /// print the object directly.
        /// </summary>
        [DispId(0)]
        [System.ComponentModel.Description("Returns a string that represents the array, including its address.")]
        string ToString();
        [System.ComponentModel.Description("Validates whether the specified value can be assigned to this array.")]
        void ValidateValue(object value);

        // Properties:
        int Length { [System.ComponentModel.Description("Gets the number of elements of the array.")] get; }
        PlcStatus Status { [System.ComponentModel.Description("Gets the status of the most recent read or write operation of the array.")] get; }
        object Tag { [System.ComponentModel.Description("Gets or sets additional user data about the array.")] get; set; }
        PlcType Type { [System.ComponentModel.Description("Gets the type information of the array, including its address.")] get; }
        /// <summary>
        /// Value is typed object rather than bool[], so a late-bound client can assign any variant.
        /// IsValidType, IsValidValue and ValidateValue are the members that test such input.
        /// </summary>
        [PropertyMarker]
        object Value { [System.ComponentModel.Description("Gets or sets the elements of the array as Boolean values.")] get; set; }
    }
}
