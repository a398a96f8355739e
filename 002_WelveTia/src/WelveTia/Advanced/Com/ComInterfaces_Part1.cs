/*
 * Declares the COM contracts for a PLC array of 32-bit integers and for the operands that name PLC
 * memory areas, plus a helper that hands out those operands. Every interface is dual, so VBA can
 * call it late-bound through IDispatch or early-bound through a type library. The array interface
 * keeps an in-memory Value and also offers explicit reads and writes that take either a
 * PlcDeviceConnection or a PlcDevice; each of these operations leaves its outcome in Status.
 * Operands come either from the helper's fixed-area properties or, for numbered areas, from
 * DataBlock or Of.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Provides the members of a PLC array of Long values (in the PLC an ARRAY OF DINT).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of a PLC array of Long values (in the PLC an ARRAY OF DINT).")]
    [Guid("33A3D23B-4BBD-4AAD-B44D-B6F27C1DAF94")]
    public interface IPlcInt32Array
    {
        /// <summary>
        /// Gets the number of elements of the array.
        /// </summary>
        int Length
        {
            // Length counts elements, not bytes. With 10 DINT elements it is 10, and at 4 bytes
            // per DINT the array spans 40 bytes in the PLC.
            [Description("Gets the number of elements of the array.")]
            get;
        }
        /// <summary>
        /// Gets the status of the most recent read or write operation of the array.
        /// </summary>
        PlcStatus Status
        {
            // Status reflects only the most recent read or write. Check it right after
            // GetValueUsingConnection, GetValueUsingDevice or a SetValueUsing call, before the
            // next operation replaces it.
            [Description("Gets the status of the most recent read or write operation of the array.")]
            get;
        }
        /// <summary>
        /// Gets or sets additional user data about the array.
        /// </summary>
        object Tag
        {
            // No other member of this interface takes or returns Tag, so what it holds is left
            // entirely to the caller.
            [Description("Gets or sets additional user data about the array.")]
            get;
            // Tag is typed object and crosses COM as a Variant, so it can hold a number, a string
            // or an object reference.
            set;
        }
        /// <summary>
        /// Gets the type information of the array, including its address.
        /// </summary>
        PlcType Type
        {
            // Type is where the array's address lives. Relocate does not change this Type; it
            // returns a copy whose Type holds the moved address.
            [Description("Gets the type information of the array, including its address.")]
            get;
        }
        /// <summary>
        /// Gets or sets the elements of the array as Long values.
        /// </summary>
        [PropertyMarker]
        object Value
        {
            // Value is typed object rather than int[], so COM exposes it as a Variant that holds
            // the whole array. Each element is a VBA Long, in the range −2,147,483,648 to
            // 2,147,483,647.
            [Description("Gets or sets the elements of the array as Long values.")]
            get;
            // The setter accepts any Variant, so IsValidType and IsValidValue let a caller test a
            // candidate array first. ValidateValue returns nothing, so it can only signal a
            // rejected value by raising an error.
            set;
        }
        /// <summary>
        /// Gets the element at the specified index as a PLC value.
        /// </summary>
        [Description("Gets the element at the specified index as a PLC value.")]
        PlcInt32 GetElement(int index);
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        [Description("Gets the element at the specified index.")]
        int GetValue(int index);
        /// <summary>
        /// Reads the current elements of the array from the device of the specified connection.
        /// </summary>
        [Description("Reads the current elements of the array from the device of the specified connection.")]
        int[] GetValueUsingConnection(PlcDeviceConnection connection);
        /// <summary>
        /// Reads the current elements of the array from the specified device.
        /// </summary>
        [Description("Reads the current elements of the array from the specified device.")]
        int[] GetValueUsingDevice(PlcDevice device);
        /// <summary>
        /// Determines whether the specified value has a type that is acceptable for this array.
        /// </summary>
        [Description("Determines whether the specified value has a type that is acceptable for this array.")]
        bool IsValidType(object value);
        /// <summary>
        /// Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.
        /// </summary>
        [Description("Determines whether the specified value is acceptable for this array, both by its type and by the range of values of the PLC type.")]
        bool IsValidValue(object value);
        /// <summary>
        /// Creates a copy of the array whose address is moved by the specified offsets.
        /// </summary>
        [Description("Creates a copy of the array whose address is moved by the specified offsets.")]
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        /// <summary>
        /// Sets the element at the specified index.
        /// </summary>
        [Description("Sets the element at the specified index.")]
        void SetValue(int index, int value);
        /// <summary>
        /// Writes the specified values to the data area of the array using the specified connection.
        /// </summary>
        [Description("Writes the specified values to the data area of the array using the specified connection.")]
        void SetValueUsingConnection(PlcDeviceConnection connection, ref int[] value);
        /// <summary>
        /// Writes the specified values to the data area of the array of the specified device.
        /// </summary>
        [Description("Writes the specified values to the data area of the array of the specified device.")]
        void SetValueUsingDevice(PlcDevice device, ref int[] value);
        /// <summary>
        /// Returns a string that represents the array, including its address.
        /// </summary>
        [Description("Returns a string that represents the array, including its address.")]
        [DispId(0)]
        string ToString();
        /// <summary>
        /// Validates whether the specified value can be assigned to this array.
        /// </summary>
        [Description("Validates whether the specified value can be assigned to this array.")]
        void ValidateValue(object value);
    }
    /// <summary>
    /// Dual COM interface for one memory area of the PLC, identified by its operand type plus a
    /// number. GetHashCode and ToString are redeclared here because COM clients cannot reach
    /// System.Object members. ToString has DispId 0, which makes it the default member, and its
    /// standard argument is optional, with the default written in the declaration. The Guid fixes
    /// the interface identity that early-bound clients record, so it must stay the same for those
    /// clients to keep binding.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the members of an operand that identifies a memory area of a programmable logic controller (PLC), for example the inputs or a data block.")]
    [Guid("2B839281-C2B7-43E0-B69C-3A2DFC33E637")]
    public interface IPlcOperand
    {
        /// <summary>
        /// Gets the number associated with the operand, for example the number of a data block.
        /// </summary>
        int Number
        {
            // Number is what tells one data block from another; for example, DataBlock(5) on the
            // operand helper yields an operand whose Number is 5.
            [Description("Gets the number associated with the operand, for example the number of a data block.")]
            get;
        }
        /// <summary>
        /// Gets the type of operand represented.
        /// </summary>
        PlcOperandType Type
        {
            // Type and Number are the only state this interface exposes, so together they are what
            // distinguishes one operand from another.
            [Description("Gets the type of operand represented.")]
            get;
        }
        /// <summary>
        /// Returns a hash code for the operand.
        /// </summary>
        [Description("Returns a hash code for the operand.")]
        int GetHashCode();
        /// <summary>
        /// Converts the operand to its string representation using the specified standard.
        /// </summary>
        [Description("Converts the operand to its string representation using the specified standard.")]
        [DispId(0)]
        string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens);
    }
    /// <summary>
    /// Provides the operands of a programmable logic controller (PLC).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Description("Provides the operands of a programmable logic controller (PLC).")]
    [Guid("ED496750-D946-43EB-93C7-6A0A471B327D")]
    public interface IPlcOperandHelper
    {
        /// <summary>
        /// Gets the operand used to access the counters.
        /// </summary>
        PlcOperand Counter
        {
            // Counter takes no number, unlike a data block, so it is offered as a read-only
            // property rather than through a method with a parameter.
            [Description("Gets the operand used to access the counters.")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the flags (memory bits).
        /// </summary>
        PlcOperand Flag
        {
            // Flag, like every fixed area here, has only a getter; the helper offers no way to
            // replace an operand it hands out.
            [Description("Gets the operand used to access the flags (memory bits).")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the inputs.
        /// </summary>
        PlcOperand Input
        {
            // Input and PeripheryInput come back as distinct properties. Of, given the matching
            // PlcOperandType, is the generic way to reach either one.
            [Description("Gets the operand used to access the inputs.")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the outputs.
        /// </summary>
        PlcOperand Output
        {
            // Output has its periphery counterpart in PeripheryOutput, mirroring the split on the
            // input side.
            [Description("Gets the operand used to access the outputs.")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the periphery inputs.
        /// </summary>
        PlcOperand PeripheryInput
        {
            // A fixed-area operand such as this one can also be reached by passing the matching
            // operand type to Of, which helps when the type is only known at run time.
            [Description("Gets the operand used to access the periphery inputs.")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the periphery outputs.
        /// </summary>
        PlcOperand PeripheryOutput
        {
            // PeripheryOutput pairs with PeripheryInput in the same way that Output pairs with
            // Input.
            [Description("Gets the operand used to access the periphery outputs.")]
            get;
        }
        /// <summary>
        /// Gets the operand used to access the timers.
        /// </summary>
        PlcOperand Timer
        {
            // Timer is the last of the fixed areas. Use DataBlock for anything numbered, and Of
            // for a type chosen at run time.
            [Description("Gets the operand used to access the timers.")]
            get;
        }
        /// <summary>
        /// Returns the operands defined by the SDK.
        /// </summary>
        [Description("Returns the operands defined by the SDK.")]
        PlcOperand[] All();
        /// <summary>
        /// Returns the operand of the data block with the specified number.
        /// </summary>
        [Description("Returns the operand of the data block with the specified number.")]
        PlcOperand DataBlock(int number);
        /// <summary>
        /// Returns the operand of the specified type.
        /// </summary>
        [Description("Returns the operand of the specified type.")]
        PlcOperand Of(PlcOperandType type);
    }
}
