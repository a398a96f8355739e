/*
 * Declares the COM dual interface for an ARRAY OF CHAR in controller memory, with each element
 * exposed as a string. The UsingConnection and UsingDevice methods read or write all elements at
 * once. GetValue and SetValue reach one element by index, and GetElement wraps one element as its
 * own PlcChar. Length gives the element count, and Status reports the last array transfer.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier that registered clients bind to. Changing it or the
    /// member order of this dual interface breaks them.
    /// </summary>
    [Guid("A6E686D6-8DBB-4C67-A1B7-1C2EC7B67376")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC array of String values (in the PLC an ARRAY OF CHAR).")]
    public interface IPlcCharArray
    {
        // Methods:
        [System.ComponentModel.Description("Gets the element at the specified index as a PLC value.")]
        PlcChar GetElement(int index);
        [System.ComponentModel.Description("Gets the element at the specified index.")]
        string GetValue(int index);
        [System.ComponentModel.Description("Reads the current elements of the array from the device of the specified connection.")]
        string[] GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current elements of the array from the specified device.")]
        string[] GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this array.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        [System.ComponentModel.Description("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Sets the element at the specified index.")]
        void SetValue(int index, string value);
        /// <summary>
        /// The string array is passed by reference, so COM marshals it back to the caller after the
        /// call, and the callee may replace it.
        /// </summary>
        [System.ComponentModel.Description("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref string[] value);
        [System.ComponentModel.Description("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref string[] value);
        /// <summary>
        /// DispId 0 makes ToString the default member for late-bound clients. The string includes
        /// the array's address.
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
        /// Value is typed object rather than string[], so a late-bound client can assign any
        /// variant. IsValidType, IsValidValue and ValidateValue are the members that test that
        /// input.
        /// </summary>
        [PropertyMarker]
        object Value { [System.ComponentModel.Description("Gets or sets the elements of the array as String values.")] get; set; }
    }
}
