/*
 * COM dual interface for one device connection, with lifecycle calls, timeout and break-detection
 * settings, and reads and writes keyed by an address string. Each PLC type has a single read,
 * usually an array read taking a count, and matching writes. Whole sets of PlcValue objects, a
 * PlcValueCollection or a PlcType array go through ReadValues and WriteValues and their named
 * variants.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("B32739D0-DCCD-4110-9093-86907F7DAB29")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public interface IWelratorDeviceConnection
    {
        /// <summary>
        /// Timeouts are plain ints, and UseBreakDetection switches the break detection that
        /// BreakDetectionTimeout configures.
        /// </summary>
        int BreakDetectionTimeout { get; set; }
        int ConnectTimeout { get; set; }
        IPlcDevice Device { get; }
        bool IsConnected { get; }
        int ReceiveTimeout { get; set; }
        PlcDeviceConnectionState State { get; }
        PlcStatus Status { get; }
        int TransmitTimeout { get; set; }
        bool UseBreakDetection { get; set; }
        void Close();
        void Connect();
        /// <summary>
        /// Dispose is listed as an ordinary member because COM clients can only call what the
        /// interface declares.
        /// </summary>
        void Dispose();
        void Open();
        bool ReadBoolean(string address);
        bool[] ReadBooleanArray(string address, int count);
        byte ReadByte(string address);
        byte[] ReadByteArray(string address, int count);
        /// <summary>
        /// Char reads and writes use string rather than char, for single values and arrays alike.
        /// </summary>
        string ReadChar(string address);
        string[] ReadCharArray(string address, int count);
        /// <summary>
        /// Every date and time type, S5Time included, maps to System.DateTime.
        /// </summary>
        System.DateTime ReadDate(string address);
        System.DateTime ReadDateTime(string address);
        double ReadDouble(string address);
        double[] ReadDoubleArray(string address, int count);
        short ReadInt16(string address);
        short[] ReadInt16Array(string address, int count);
        int ReadInt32(string address);
        int[] ReadInt32Array(string address, int count);
        float ReadReal(string address);
        float[] ReadRealArray(string address, int count);
        System.DateTime ReadS5Time(string address);
        /// <summary>
        /// Only ReadString takes a length, defaulting to 254; WriteString takes just the value.
        /// </summary>
        string ReadString(string address, int length = 254);
        System.DateTime ReadTime(string address);
        System.DateTime ReadTimeOfDay(string address);
        object ReadValue(PlcValue value);
        /// <summary>
        /// The PlcValue and PlcType arrays pass by reference as SAFEARRAYs, the form COM automation
        /// clients use for arrays.
        /// </summary>
        object[] ReadValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);
        /// <summary>
        /// The UsingCollection and UsingTypes variants get distinct names because COM does not
        /// carry overloads.
        /// </summary>
        object[] ReadValuesUsingCollection(PlcValueCollection values);
        object[] ReadValuesUsingTypes([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcType[] types);
        void WriteBoolean(string address, bool value);
        /// <summary>
        /// Array writes take the array by ref, while array reads take a count and return an array.
        /// </summary>
        void WriteBooleanArray(string address, ref bool[] values);
        void WriteByte(string address, byte value);
        void WriteByteArray(string address, ref byte[] values);
        void WriteChar(string address, string value);
        void WriteCharArray(string address, ref string[] values);
        void WriteDate(string address, System.DateTime value);
        void WriteDateTime(string address, System.DateTime value);
        void WriteDouble(string address, double value);
        void WriteDoubleArray(string address, ref double[] values);
        void WriteInt16(string address, short value);
        void WriteInt16Array(string address, ref short[] values);
        void WriteInt32(string address, int value);
        void WriteInt32Array(string address, ref int[] values);
        void WriteReal(string address, float value);
        void WriteRealArray(string address, ref float[] values);
        void WriteS5Time(string address, System.DateTime value);
        void WriteString(string address, string value);
        void WriteTime(string address, System.DateTime value);
        void WriteTimeOfDay(string address, System.DateTime value);
        void WriteValue(PlcValue value);
        void WriteValues([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] ref PlcValue[] values);
        void WriteValuesUsingCollection(PlcValueCollection values);
    }
}
