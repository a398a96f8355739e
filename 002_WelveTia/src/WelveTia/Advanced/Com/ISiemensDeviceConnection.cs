namespace WelveTia.Advanced.Com
{
    using System;

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.Guid("5F050EA6-90E4-4851-A681-8411FD9DE50B")]
    [System.CLSCompliant(false)]
    public interface ISiemensDeviceConnection
    {
        /// <summary>
        /// Writes a boolean value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteBoolean(string address, bool value);

        /// <summary>
        /// Writes an array of boolean values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteBooleanArray(string address, ref bool[] values);

        /// <summary>
        /// Writes a byte value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteByte(string address, byte value);

        /// <summary>
        /// Writes an array of byte values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteByteArray(string address, ref byte[] values);

        /// <summary>
        /// Writes a character value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteChar(string address, string value);

        /// <summary>
        /// Writes an array of character values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteCharArray(string address, ref string[] values);

        /// <summary>
        /// Writes a date (without time) value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteDate(string address, DateTime value);

        /// <summary>
        /// Writes a date and time value (DATE_AND_TIME) to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteDateTime(string address, DateTime value);

        /// <summary>
        /// Writes a double value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteDouble(string address, double value);

        /// <summary>
        /// Writes an array of double values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteDoubleArray(string address, ref double[] values);

        /// <summary>
        /// Writes an int16 value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteInt16(string address, short value);

        /// <summary>
        /// Writes an array of int16 values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteInt16Array(string address, ref short[] values);

        /// <summary>
        /// Writes an int32 value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteInt32(string address, int value);

        /// <summary>
        /// Writes an array of int32 values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteInt32Array(string address, ref int[] values);

        /// <summary>
        /// Writes a single float value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteReal(string address, float value);

        /// <summary>
        /// Writes an array of single float values to the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be written.</param>
        /// <param name="values">The values that should be written.</param>
        void WriteRealArray(string address, ref float[] values);

        /// <summary>
        /// Writes a S5 time value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteS5Time(string address, DateTime value);

        /// <summary>
        /// Writes a string value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteString(string address, string value);

        /// <summary>
        /// Writes a time (without time of day) value to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteTime(string address, DateTime value);

        /// <summary>
        /// Writes a time of day value (TIME_OF_DAY) to the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be written.</param>
        /// <param name="value">The value that should be written.</param>
        void WriteTimeOfDay(string address, DateTime value);

        /// <summary>
        /// Writes a value to the PLC address.
        /// </summary>
        /// <param name="value">The value that should be written.</param>
        void WriteValue(PlcValue value);

        /// <summary>
        /// Writes values to the specified PLC addresses.
        /// </summary>
        /// <param name="values">The values that should be written.</param>
        void WriteValues([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
                         ref PlcValue[] values);

        /// <summary>
        /// Writes values to the specified PLC addresses using the specified collection.
        /// </summary>
        /// <param name="values">Contains the values that should be written.</param>
        void WriteValuesUsingCollection(PlcValueCollection values);

        /// <summary>
        /// Reads a boolean value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        bool ReadBoolean(string address);

        /// <summary>
        /// Reads a number of boolean values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        bool[] ReadBooleanArray(string address, int count);

        /// <summary>
        /// Reads a byte value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        byte ReadByte(string address);

        /// <summary>
        /// Reads a number of byte values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        byte[] ReadByteArray(string address, int count);

        /// <summary>
        /// Reads a character value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        string ReadChar(string address);

        /// <summary>
        /// Reads a number of character values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of characters that should be read.</param>
        string[] ReadCharArray(string address, int count);

        /// <summary>
        /// Reads a date (without time) value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        DateTime ReadDate(string address);

        /// <summary>
        /// Reads a date and time value (DATE_AND_TIME) from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        DateTime ReadDateTime(string address);

        /// <summary>
        /// Reads a double value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        double ReadDouble(string address);

        /// <summary>
        /// Reads a number of double values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        double[] ReadDoubleArray(string address, int count);

        /// <summary>
        /// Reads an int16 value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        short ReadInt16(string address);

        /// <summary>
        /// Reads a number of int16 values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        short[] ReadInt16Array(string address, int count);

        /// <summary>
        /// Reads an int32 value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        int ReadInt32(string address);

        /// <summary>
        /// Reads a number of int32 values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        int[] ReadInt32Array(string address, int count);

        /// <summary>
        /// Reads a single float value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        float ReadReal(string address);

        /// <summary>
        /// Reads a number of single float values from the PLC address.
        /// </summary>
        /// <param name="address">The address of the values that should be read.</param>
        /// <param name="count">The number of values that should be read.</param>
        float[] ReadRealArray(string address, int count);

        /// <summary>
        /// Reads a S5 time value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        DateTime ReadS5Time(string address);

        /// <summary>
        /// Reads a string value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        /// <param name="length">The maximum number of characters that should be read. Default is (254).</param>
        string ReadString(string address, int length = 254);

        /// <summary>
        /// Reads a time (without time of day) value from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        DateTime ReadTime(string address);

        /// <summary>
        /// Reads a time of day value (TIME_OF_DAY) from the PLC address.
        /// </summary>
        /// <param name="address">The address of the value that should be read.</param>
        DateTime ReadTimeOfDay(string address);

        /// <summary>
        /// Reads a value from the PLC address.
        /// </summary>
        /// <param name="value">The value that should be read.</param>
        object ReadValue(PlcValue value);

        /// <summary>
        /// Reads values from the specified PLC addresses.
        /// </summary>
        /// <param name="values">The values that should be read.</param>
        object[] ReadValues([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
                            ref PlcValue[] values);

        /// <summary>
        /// Reads values from the specified PLC addresses using the specified collection.
        /// </summary>
        /// <param name="values">Contains the values that should be read.</param>
        object[] ReadValuesUsingCollection(PlcValueCollection values);

        /// <summary>
        /// Reads values from the PLC addresses using the specified PLC types.
        /// </summary>
        /// <param name="types">The PLC types that identifies the types of data that should be read.</param>
        object[] ReadValuesUsingTypes([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
                                      ref PlcType[] types);

        /// <summary>
        /// Gets or sets the break detection timeout in milliseconds.
        /// </summary>
        int BreakDetectionTimeout { get; set; }

        /// <summary>
        /// Gets or sets the connect timeout in milliseconds.
        /// </summary>
        int ConnectTimeout { get; set; }

        /// <summary>
        /// Retrieves the device to which this connection belongs.
        /// </summary>
        IPlcDevice Device { get; }

        /// <summary>
        /// Gets a value indicating whether the connection to the device is open (true) or closed (false).
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets or sets the receive timeout in milliseconds.
        /// </summary>
        int ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets the current connection state.
        /// </summary>
        PlcDeviceConnectionState State { get; }

        /// <summary>
        /// Retrieves the last error or warning feedback.
        /// </summary>
        PlcStatus Status { get; }

        /// <summary>
        /// Gets or sets the transmit timeout in milliseconds.
        /// </summary>
        int TransmitTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether break detection should be used (true) or not (false).
        /// </summary>
        bool UseBreakDetection { get; set; }

        /// <summary>
        /// Closes the connection to the device.
        /// </summary>
        void Close();

        /// <summary>
        /// Initiates a connection to the device.
        /// </summary>
        void Connect();

        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Opens the connection to the device.
        /// </summary>
        void Open();
    }
}
