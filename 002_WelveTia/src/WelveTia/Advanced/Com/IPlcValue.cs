/*
 * COM dual interface for one typed PLC value, carrying the value with its type, its status and a
 * free Tag. It gets or sets that value through either a connection or a device, checks candidate
 * values, and relocates to another operand, byte and bit.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("78F4B468-132C-408E-B9ED-8958F12A1514")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcValue
    {
        PlcStatus Status { get; }
        object Tag { get; set; }
        PlcType Type { get; }
        object Value { get; set; }
        /// <summary>
        /// Separate names per argument type replace overloads, which COM callers cannot tell apart.
        /// </summary>
        object GetValueUsingConnection(PlcDeviceConnection connection);
        object GetValueUsingDevice(PlcDevice device);
        bool IsValidType(object value);
        bool IsValidValue(object value);
        IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0);
        void SetValueUsingConnection(PlcDeviceConnection connection, object value = null);
        void SetValueUsingDevice(PlcDevice device, object value = null);
        /// <summary>
        /// DispId 0 makes ToString the default member for late-bound callers.
        /// </summary>
        [DispId(0)]
        string ToString();
        void ValidateValue(object value);
    }
}
