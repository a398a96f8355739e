using PlcAccess;

namespace WelveTia.Advanced.MatLab
{
    /// <summary>
    /// Provides methods to create objects through MatLab.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Creates an object that represents an address in device memory.
        /// </summary>
        /// <param name="operand">The <see cref="PlcOperand"/>.</param>
        /// <param name="rawType">A <see cref="PlcRawType"/> that contains the type of the values stored at the data address.</param>
        /// <param name="byteNumber">The index of the byte into the operand.</param>
        /// <returns>A new <see cref="PlcAddress"/>.</returns>
        public static object CreateAddress(object operand, int rawType, int byteNumber) => new MatLabObject(
            new PlcAddress((PlcOperand)((MatLabObject)operand).Instance, (PlcRawType)rawType, byteNumber));

        /// <summary>
        /// Creates an object that represents an address in device memory.
        /// </summary>
        /// <param name="operand">The <see cref="PlcOperand"/>.</param>
        /// <param name="rawType">A <see cref="PlcRawType"/> that contains the type of the values stored at the data address.</param>
        /// <param name="byteNumber">The index of the byte into the operand.</param>
        /// <param name="bitNumber">The index of the bit in the byte.</param>
        /// <returns>A new <see cref="PlcAddress"/>.</returns>
        public static object CreateAddress(object operand, int rawType, int byteNumber, int bitNumber) => new MatLabObject(
            new PlcAddress((PlcOperand)((MatLabObject)operand).Instance, (PlcRawType)rawType, byteNumber, bitNumber));

        /// <summary>
        /// Creates a connection to a <see cref="SiemensDevice"/> that can be used to interact with the device.
        /// </summary>
        /// <param name="device">The <see cref="SiemensDevice"/> to connect to.</param>
        /// <returns>A new <see cref="SiemensDeviceConnection"/>.</returns>
        public static object CreateConnection(object device) => new MatLabObject(
            new SiemensDeviceConnection((SiemensDevice)((MatLabObject)device).Instance));

        /// <summary>
        /// Creates an object that can be used to communicate with a Siemens S7 device.
        /// </summary>
        /// <param name="endPoint">An end point that contains the information that is required to establish a connection to the device, such as its IP address.</param>
        /// <param name="deviceType">The type of the S7 device.</param>
        /// <returns>A new <see cref="SiemensDevice"/>.</returns>
        public static object CreateDevice(object endPoint, int deviceType) => new MatLabObject(
            new SiemensDevice((PlcDeviceEndPoint)((MatLabObject)endPoint).Instance, (WelratorDeviceType)deviceType));

        /// <summary>
        /// Create an IPEndPoint using the values supplied.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        /// <returns>A new IPEndPoint.</returns>
        public static object CreateEndPoint(string ipAddress) => new MatLabObject(
            new IPDeviceEndPoint(ipAddress));

        /// <summary>
        /// Creates an object that represents a memory operand type.
        /// </summary>
        /// <param name="type">An <see cref="int"/> that contains the type of the memory operand.</param>
        /// <returns>A new <see cref="PlcOperand"/>.</returns>
        public static object CreateOperand(int type) => new MatLabObject(
            PlcOperand.Of((PlcOperandType)type));

        /// <summary>
        /// Creates an object that represents a data block.
        /// </summary>
        /// <param name="number">The block number.</param>
        public static object CreateOperandDataBlock(int number) => new MatLabObject(
            PlcOperand.DataBlock(number));

        /// <summary>
        /// Returns the type definition object for a type code.
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <param name="address">The memory operand address.</param>
        public static object CreateType(int typeCode, string address) => new MatLabObject(
            PlcType.Of((PlcTypeCode)typeCode, (PlcIdentity)address));

        /// <summary>
        /// Returns the type definition object for a type code.
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <param name="address">The memory operand address.</param>
        /// <param name="length">The array length for array types.</param>
        public static object CreateType(int typeCode, string address, int length) => new MatLabObject(
            PlcType.Of((PlcTypeCode)typeCode, (PlcIdentity)address, length));

        /// <summary>
        /// Creates an object that represents a value of a specified type.
        /// </summary>
        /// <param name="type">The type definition of the value.</param>
        /// <param name="value">The value.</param>
        public static object CreateValue(object type, object value) => new MatLabObject(
            new PlcValue((PlcType)((MatLabObject)type).Instance, value));

        /// <summary>
        /// Returns an array of objects.
        /// </summary>
        /// <param name="length">The array length.</param>
        public static object[] CreateValueArray(int length) => new MatLabObject[length];
    }
}
