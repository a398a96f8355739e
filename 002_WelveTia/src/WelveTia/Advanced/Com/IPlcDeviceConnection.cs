using System;
using System.Linq;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the members of connections to programmable logic controllers (PLC).
    /// </summary>
    [ComVisible(true), Guid("735F8779-8A38-45B4-BC89-BB34A3A92CD2"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the members of a connection to a programmable logic controller (PLC): opening, connecting and closing the connection, its state and timeouts, and reading and writing values.")]
    public interface IPlcDeviceConnection
    {
        /// <summary>
        /// Gets or sets the time that is used to detect a connection break.
        /// </summary>
        int BreakDetectionTimeout { [ComponentModelDescription("Gets or sets the time that is used to detect a connection break.")] get; set; }
        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to establish a connection.
        /// </summary>
        int ConnectTimeout { [ComponentModelDescription("Gets or sets the wait time before terminating the attempt to establish a connection.")] get; set; }
        /// <summary>
        /// Gets the device to which the connection belongs.
        /// </summary>
        IPlcDevice Device { [ComponentModelDescription("Gets the device to which the connection belongs.")] get; }
        /// <summary>
        /// Gets a value indicating whether the connection to the device is fully established.
        /// </summary>
        bool IsConnected { [ComponentModelDescription("Gets a value indicating whether the connection to the device is fully established.")] get; }
        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to receive data.
        /// </summary>
        int ReceiveTimeout { [ComponentModelDescription("Gets or sets the wait time before terminating the attempt to receive data.")] get; set; }
        /// <summary>
        /// Gets a value that indicates the current state of the connection.
        /// </summary>
        PlcDeviceConnectionState State { [ComponentModelDescription("Gets a value that indicates the current state of the connection.")] get; }
        /// <summary>
        /// Gets the status information of the most recent open, connect or close operation of the connection.
        /// </summary>
        PlcStatus Status { [ComponentModelDescription("Gets the status information of the most recent open, connect or close operation of the connection.")] get; }
        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to transmit data.
        /// </summary>
        int TransmitTimeout { [ComponentModelDescription("Gets or sets the wait time before terminating the attempt to transmit data.")] get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether a connection break detection is to be used.
        /// </summary>
        bool UseBreakDetection { [ComponentModelDescription("Gets or sets a value indicating whether a connection break detection is to be used.")] get; set; }
        /// <summary>
        /// Causes the connection to transition from its current state into the closed state; an established connection to the device is closed.
        /// </summary>
        [ComponentModelDescription("Causes the connection to transition from its current state into the closed state; an established connection to the device is closed.")]
        void Close();
        /// <summary>
        /// Causes the connection to transition from the opened state into the connected state; the connection to the device is fully established.
        /// </summary>
        [ComponentModelDescription("Causes the connection to transition from the opened state into the connected state; the connection to the device is fully established.")]
        void Connect();
        /// <summary>
        /// Releases all resources used by the connection.
        /// </summary>
        [ComponentModelDescription("Releases all resources used by the connection.")]
        void Dispose();
        /// <summary>
        /// Causes the connection to transition from the created or closed state into the opened state, so that it is ready for read and write operations.
        /// </summary>
        [ComponentModelDescription("Causes the connection to transition from the created or closed state into the opened state, so that it is ready for read and write operations.")]
        void Open();
        /// <summary>
        /// Reads a Boolean value (in the PLC a BOOL) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Boolean value (in the PLC a BOOL) from the data area at the specified address.")]
        bool ReadBoolean(string address);
        /// <summary>
        /// Reads an array of Boolean values (in the PLC an ARRAY OF BOOL) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Boolean values (in the PLC an ARRAY OF BOOL) starting at the specified address.")]
        bool[] ReadBooleanArray(string address, int count);
        /// <summary>
        /// Reads a Byte value (in the PLC a BYTE) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Byte value (in the PLC a BYTE) from the data area at the specified address.")]
        byte ReadByte(string address);
        /// <summary>
        /// Reads an array of Byte values (in the PLC an ARRAY OF BYTE) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Byte values (in the PLC an ARRAY OF BYTE) starting at the specified address.")]
        byte[] ReadByteArray(string address, int count);
        /// <summary>
        /// Reads a single character (in the PLC a CHAR) as a String from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a single character (in the PLC a CHAR) as a String from the data area at the specified address.")]
        string ReadChar(string address);
        /// <summary>
        /// Reads an array of characters (in the PLC an ARRAY OF CHAR), each as a String, starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of characters (in the PLC an ARRAY OF CHAR), each as a String, starting at the specified address.")]
        string[] ReadCharArray(string address, int count);
        /// <summary>
        /// Reads a Date value (in the PLC a DATE) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Date value (in the PLC a DATE) from the data area at the specified address.")]
        DateTime ReadDate(string address);
        /// <summary>
        /// Reads a Date value (in the PLC a DATE_AND_TIME) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Date value (in the PLC a DATE_AND_TIME) from the data area at the specified address.")]
        DateTime ReadDateTime(string address);
        /// <summary>
        /// Reads a Double value (in the PLC a floating-point number stored in a double word) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Double value (in the PLC a floating-point number stored in a double word) from the data area at the specified address.")]
        double ReadDouble(string address);
        /// <summary>
        /// Reads an array of Double values (in the PLC floating-point numbers stored in double words) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Double values (in the PLC floating-point numbers stored in double words) starting at the specified address.")]
        double[] ReadDoubleArray(string address, int count);
        /// <summary>
        /// Reads a Integer value (in the PLC an INT) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Integer value (in the PLC an INT) from the data area at the specified address.")]
        short ReadInt16(string address);
        /// <summary>
        /// Reads an array of Integer values (in the PLC an ARRAY OF INT) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Integer values (in the PLC an ARRAY OF INT) starting at the specified address.")]
        short[] ReadInt16Array(string address, int count);
        /// <summary>
        /// Reads a Long value (in the PLC a DINT) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Long value (in the PLC a DINT) from the data area at the specified address.")]
        int ReadInt32(string address);
        /// <summary>
        /// Reads an array of Long values (in the PLC an ARRAY OF DINT) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Long values (in the PLC an ARRAY OF DINT) starting at the specified address.")]
        int[] ReadInt32Array(string address, int count);
        /// <summary>
        /// Reads a Single value (in the PLC a REAL) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Single value (in the PLC a REAL) from the data area at the specified address.")]
        float ReadReal(string address);
        /// <summary>
        /// Reads an array of Single values (in the PLC an ARRAY OF REAL) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads an array of Single values (in the PLC an ARRAY OF REAL) starting at the specified address.")]
        float[] ReadRealArray(string address, int count);
        /// <summary>
        /// Reads a Date value (in the PLC a S5TIME) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Date value (in the PLC a S5TIME) from the data area at the specified address.")]
        DateTime ReadS5Time(string address);
        /// <summary>
        /// Reads a String value (in the PLC a STRING) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a String value (in the PLC a STRING) from the data area at the specified address.")]
        string ReadString(string address, int length = 254);
        /// <summary>
        /// Reads a Date value (in the PLC a TIME) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Date value (in the PLC a TIME) from the data area at the specified address.")]
        DateTime ReadTime(string address);
        /// <summary>
        /// Reads a Date value (in the PLC a TIME_OF_DAY) from the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Reads a Date value (in the PLC a TIME_OF_DAY) from the data area at the specified address.")]
        DateTime ReadTimeOfDay(string address);
        /// <summary>
        /// Reads the value described by the specified PlcValue.
        /// </summary>
        [ComponentModelDescription("Reads the value described by the specified PlcValue.")]
        object ReadValue(PlcValue value);
        /// <summary>
        /// Reads the values described by the specified PlcValue objects within as few requests as possible.
        /// </summary>
        [ComponentModelDescription("Reads the values described by the specified PlcValue objects within as few requests as possible.")]
        object[] ReadValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);
        /// <summary>
        /// Reads the values of the specified PlcValueCollection within as few requests as possible.
        /// </summary>
        [ComponentModelDescription("Reads the values of the specified PlcValueCollection within as few requests as possible.")]
        object[] ReadValuesUsingCollection(PlcValueCollection values);
        /// <summary>
        /// Reads the values described by the specified PlcType objects within as few requests as possible.
        /// </summary>
        [ComponentModelDescription("Reads the values described by the specified PlcType objects within as few requests as possible.")]
        object[] ReadValuesUsingTypes([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcType[] types);
        /// <summary>
        /// Writes a Boolean value (in the PLC a BOOL) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Boolean value (in the PLC a BOOL) to the data area at the specified address.")]
        void WriteBoolean(string address, bool value);
        /// <summary>
        /// Writes an array of Boolean values (in the PLC an ARRAY OF BOOL) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Boolean values (in the PLC an ARRAY OF BOOL) starting at the specified address.")]
        void WriteBooleanArray(string address, ref bool[] values);
        /// <summary>
        /// Writes a Byte value (in the PLC a BYTE) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Byte value (in the PLC a BYTE) to the data area at the specified address.")]
        void WriteByte(string address, byte value);
        /// <summary>
        /// Writes an array of Byte values (in the PLC an ARRAY OF BYTE) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Byte values (in the PLC an ARRAY OF BYTE) starting at the specified address.")]
        void WriteByteArray(string address, ref byte[] values);
        /// <summary>
        /// Writes a single character (in the PLC a CHAR) as a String to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a single character (in the PLC a CHAR) as a String to the data area at the specified address.")]
        void WriteChar(string address, string value);
        /// <summary>
        /// Writes an array of characters (in the PLC an ARRAY OF CHAR) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of characters (in the PLC an ARRAY OF CHAR) starting at the specified address.")]
        void WriteCharArray(string address, ref string[] values);
        /// <summary>
        /// Writes a Date value (in the PLC a DATE) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Date value (in the PLC a DATE) to the data area at the specified address.")]
        void WriteDate(string address, DateTime value);
        /// <summary>
        /// Writes a Date value (in the PLC a DATE_AND_TIME) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Date value (in the PLC a DATE_AND_TIME) to the data area at the specified address.")]
        void WriteDateTime(string address, DateTime value);
        /// <summary>
        /// Writes a Double value (in the PLC a floating-point number stored in a double word) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Double value (in the PLC a floating-point number stored in a double word) to the data area at the specified address.")]
        void WriteDouble(string address, double value);
        /// <summary>
        /// Writes an array of Double values (in the PLC floating-point numbers stored in double words) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Double values (in the PLC floating-point numbers stored in double words) starting at the specified address.")]
        void WriteDoubleArray(string address, ref double[] values);
        /// <summary>
        /// Writes a Integer value (in the PLC an INT) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Integer value (in the PLC an INT) to the data area at the specified address.")]
        void WriteInt16(string address, short value);
        /// <summary>
        /// Writes an array of Integer values (in the PLC an ARRAY OF INT) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Integer values (in the PLC an ARRAY OF INT) starting at the specified address.")]
        void WriteInt16Array(string address, ref short[] values);
        /// <summary>
        /// Writes a Long value (in the PLC a DINT) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Long value (in the PLC a DINT) to the data area at the specified address.")]
        void WriteInt32(string address, int value);
        /// <summary>
        /// Writes an array of Long values (in the PLC an ARRAY OF DINT) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Long values (in the PLC an ARRAY OF DINT) starting at the specified address.")]
        void WriteInt32Array(string address, ref int[] values);
        /// <summary>
        /// Writes a Single value (in the PLC a REAL) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Single value (in the PLC a REAL) to the data area at the specified address.")]
        void WriteReal(string address, float value);
        /// <summary>
        /// Writes an array of Single values (in the PLC an ARRAY OF REAL) starting at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes an array of Single values (in the PLC an ARRAY OF REAL) starting at the specified address.")]
        void WriteRealArray(string address, ref float[] values);
        /// <summary>
        /// Writes a Date value (in the PLC a S5TIME) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Date value (in the PLC a S5TIME) to the data area at the specified address.")]
        void WriteS5Time(string address, DateTime value);
        /// <summary>
        /// Writes a String value (in the PLC a STRING) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a String value (in the PLC a STRING) to the data area at the specified address.")]
        void WriteString(string address, string value);
        /// <summary>
        /// Writes a Date value (in the PLC a TIME) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Date value (in the PLC a TIME) to the data area at the specified address.")]
        void WriteTime(string address, DateTime value);
        /// <summary>
        /// Writes a Date value (in the PLC a TIME_OF_DAY) to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a Date value (in the PLC a TIME_OF_DAY) to the data area at the specified address.")]
        void WriteTimeOfDay(string address, DateTime value);
        /// <summary>
        /// Writes the value of the specified PlcValue to the data area it describes.
        /// </summary>
        [ComponentModelDescription("Writes the value of the specified PlcValue to the data area it describes.")]
        void WriteValue(PlcValue value);
        /// <summary>
        /// Writes the values of the specified PlcValue objects within as few requests as possible.
        /// </summary>
        [ComponentModelDescription("Writes the values of the specified PlcValue objects within as few requests as possible.")]
        void WriteValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);
        /// <summary>
        /// Writes the values of the specified PlcValueCollection within as few requests as possible.
        /// </summary>
        [ComponentModelDescription("Writes the values of the specified PlcValueCollection within as few requests as possible.")]
        void WriteValuesUsingCollection(PlcValueCollection values);
        /// <summary>
        /// Reads a TIME value from the data area at the specified address as a number of milliseconds.
        /// </summary>
        [ComponentModelDescription("Reads a TIME value from the data area at the specified address as a number of milliseconds.")]
        int ReadTimeInMilliseconds(string address);
        /// <summary>
        /// Writes a number of milliseconds as a TIME value to the data area at the specified address.
        /// </summary>
        [ComponentModelDescription("Writes a number of milliseconds as a TIME value to the data area at the specified address.")]
        void WriteTimeInMilliseconds(string address, int value);
    }
}
