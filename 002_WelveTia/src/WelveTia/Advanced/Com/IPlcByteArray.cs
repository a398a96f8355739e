/*
 * Declares the COM dual interface for an ARRAY OF BYTE in controller memory. The UsingConnection
 * and UsingDevice methods move the whole array at once, and GetValue and SetValue address single
 * elements by index. GetElement hands back one element as its own PlcByte, with its own address
 * and status. Length is the element count, and Status holds the result of the latest array
 * transfer.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid identifies this interface to COM. Changing it, or the member order of this dual
    /// interface, breaks clients already bound to it.
    /// </summary>
    [Guid("5555285C-6072-4969-8CB2-3A1D0D4CA7C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a PLC array of Byte values (in the PLC an ARRAY OF BYTE).")]
    public interface IPlcByteArray
    {
        // Methods:
        [System.ComponentModel.Description("Gets the element at the specified index as a PLC value.")]
        PlcByte GetElement(int index);
        [System.ComponentModel.Description("Gets the element at the specified index.")]
        byte GetValue(int index);
        [System.ComponentModel.Description("Reads the current elements of the array from the device of the specified connection.")]
        byte[] GetValueUsingConnection(PlcDeviceConnection connection);
        [System.ComponentModel.Description("Reads the current elements of the array from the specified device.")]
        byte[] GetValueUsingDevice(PlcDevice device);
        [System.ComponentModel.Description("Determines whether the specified value has a type that is acceptable for this array.")]
        bool IsValidType(object value);
        [System.ComponentModel.Description("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        [System.ComponentModel.Description("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        [System.ComponentModel.Description("Sets the element at the specified index.")]
        void SetValue(int index, byte value);
        /// <summary>
        /// The array is a ref parameter, so COM marshals it in and back out, and the caller's array
        /// may be replaced by the callee.
        /// </summary>
        [System.ComponentModel.Description("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref byte[] value);
        [System.ComponentModel.Description("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref byte[] value);
        /// <summary>
        /// DispId 0 makes ToString the default member for late-bound clients. Its string covers the
        /// array's address.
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
        /// Value is typed object rather than byte[], so a late-bound client can assign any variant.
        /// IsValidType and ValidateValue are the members that check such input.
        /// </summary>
        [PropertyMarker]
        object Value { [System.ComponentModel.Description("Gets or sets the elements of the array as Byte values.")] get; set; }
    }
}
