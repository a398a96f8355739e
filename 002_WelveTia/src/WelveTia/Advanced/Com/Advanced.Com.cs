/*
 * Exposes PLC values to COM clients as typed wrappers around native value handles: scalar bytes,
 * chars, dates and date-times, arrays of booleans, bytes and chars, plus an abstract device. Each
 * wrapper keeps its typed native handle in a field and also hands it to the PlcValue or PlcArray
 * base constructor. Value reads or writes the handle's own value, while the UsingConnection and
 * UsingDevice members unwrap a PlcDeviceConnection or PlcDevice to its native object and pass that
 * to the handle's DeviceValue overloads. The char wrappers turn COM-facing strings into single
 * chars: null becomes '\0', an empty string a space, and longer strings keep only their first
 * character.
 */
namespace WelveTia.Advanced.Com
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented IPlcBooleanArray to COM clients, and
    /// ComSourceInterfaces declares IPlcValueEvents as the event interface they can sink; every
    /// value class below repeats this pattern.
    /// </summary>
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("005FBDF2-57E7-4F9D-A3CB-B247F9C57541")]
    [ProgId("IPS7Adv.PlcBooleanArray")]
    [ComVisible(true)]
    public class PlcBooleanArray : PlcArray, IPlcBooleanArray
    {
        /// <summary>
        /// Typed reference to the same handle given to the base, so members can call the bool-array
        /// overloads of Value and DeviceValue without casting.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BoolArrayVariable nativeValue;

        /// <summary>
        /// The name is converted to Address by an explicit cast, and the native array is created
        /// with the given element count.
        /// </summary>
        internal PlcBooleanArray(string name, int length)
            : this(new BoolArrayVariable((Address)name, length))
        {
        }

        internal PlcBooleanArray(string name, bool[] values)
            : this(new BoolArrayVariable((Address)name, values))
        {
        }

        /// <summary>
        /// Both internal constructors and Wrap end up here, so nativeValue and the base always
        /// share one handle.
        /// </summary>
        private PlcBooleanArray(BoolArrayVariable value)
            : base(value)
        {
            this.nativeValue = value;
        }

        public bool[] Value
        {
            get => this.nativeValue.Value();
            set => this.nativeValue.Value(value);
        }

        public PlcBoolean GetElement(int index)
        {
            return (PlcBoolean)base.GetElement(index);
        }

        public bool GetValue(int index)
        {
            // Array.GetValue returns object, which is unboxed to bool; an index outside the array
            // throws IndexOutOfRangeException.
            return (bool)Value.GetValue(index);
        }

        public bool[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            // GetNativeConnection is called on the argument, so a null connection throws
            // NullReferenceException before any native call.
            return this.nativeValue.DeviceValue(connection.GetNativeConnection());
        }

        public bool[] GetValueUsingDevice(PlcDevice device)
        {
            // The native device is cast to NativeDevice, the type the DeviceValue overload takes.
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice());
        }

        public void SetValue(int index, bool value)
        {
            // Array.SetValue takes the value first and the index second, the reverse of this
            // method's parameter order.
            Value.SetValue(value, index);
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, bool[] value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), value);
        }

        public void SetValueUsingDevice(PlcDevice device, bool[] value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            // Casting through object forces a runtime reference check, so a native element of
            // another type throws InvalidCastException.
            return new PlcBoolean((NativeBooleanHandle)(object)value);
        }

        /// <summary>
        /// Builds a wrapper of this same array type around a native value handed in by the base
        /// class.
        /// </summary>
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcBooleanArray((BoolArrayVariable)(object)value);
        }
    }

    [Guid("86E7179F-0434-437A-95F8-31D3DCDD22BB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcByte")]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcByte : PlcValue, IPlcByte
    {
        /// <summary>
        /// Typed reference to the handle also stored by PlcValue, used for the byte overloads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ByteVariable nativeValue;

        /// <summary>
        /// Takes an existing handle; PlcByteArray.CreateElement and Wrap use this to wrap native
        /// elements.
        /// </summary>
        internal PlcByte(ByteVariable value)
            : base(value)
        {
            this.nativeValue = value;
        }

        internal PlcByte(string name, byte value)
            : this(new ByteVariable((Address)name, value))
        {
        }

        public byte Value
        {
            get => this.nativeValue.Value();
            set => this.nativeValue.Value(value);
        }

        public byte GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return this.nativeValue.DeviceValue(connection.GetNativeConnection());
        }

        public byte GetValueUsingDevice(PlcDevice device)
        {
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice());
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, byte value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), value);
        }

        public void SetValueUsingDevice(PlcDevice device, byte value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), value);
        }

        /// <summary>
        /// The cast through object throws InvalidCastException when the native value is not a
        /// ByteVariable.
        /// </summary>
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcByte((ByteVariable)(object)value);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcByteArray")]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("DE04AD72-C3C9-4F0A-B9DE-F89663B1B0F0")]
    public class PlcByteArray : PlcArray, IPlcByteArray
    {
        /// <summary>
        /// Typed reference to the native byte array handle shared with the PlcArray base.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeByteArrayHandle nativeValue;

        internal PlcByteArray(string name, int length)
            : this(new NativeByteArrayHandle((Address)name, length))
        {
        }

        internal PlcByteArray(string name, byte[] values)
            : this(new NativeByteArrayHandle((Address)name, values))
        {
        }

        private PlcByteArray(NativeByteArrayHandle value)
            : base(value)
        {
            this.nativeValue = value;
        }

        public byte[] Value
        {
            get => this.nativeValue.Value();
            set => this.nativeValue.Value(value);
        }

        public PlcByte GetElement(int index)
        {
            return (PlcByte)base.GetElement(index);
        }

        public byte GetValue(int index)
        {
            // The boxed element is unboxed to byte; out-of-range indexes throw
            // IndexOutOfRangeException.
            return (byte)Value.GetValue(index);
        }

        public byte[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return this.nativeValue.DeviceValue(connection.GetNativeConnection());
        }

        public byte[] GetValueUsingDevice(PlcDevice device)
        {
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice());
        }

        public void SetValue(int index, byte value)
        {
            Value.SetValue(value, index);
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, byte[] value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), value);
        }

        public void SetValueUsingDevice(PlcDevice device, byte[] value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), value);
        }

        /// <summary>
        /// Elements of a byte array are wrapped as scalar PlcByte objects.
        /// </summary>
        internal override PlcValue CreateElement(NativeValueBase value)
        {
            return new PlcByte((ByteVariable)(object)value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcByteArray((NativeByteArrayHandle)(object)value);
        }
    }

    [Guid("1AC59C98-59A0-4D03-9AB0-C2BC89160A9E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcChar")]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcChar : PlcValue, IPlcChar
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CharVariable nativeValue;

        internal PlcChar(CharVariable value)
            : base(value)
        {
            this.nativeValue = value;
        }

        internal PlcChar(string name, char value)
            : this(new CharVariable((Address)name, value))
        {
        }

        public string Value
        {
            // char.ToString always gives a one-character string, so a stored '\0' comes back as a
            // string holding NUL, not as null or empty.
            get => this.nativeValue.Value().ToString();
            set
            {
                // Mapping: null stays '\0', "" becomes ' ', and "AB" becomes 'A' with the rest
                // dropped.
                char key = '\0';
                if (value != null)
                {
                    if (value.Length == 0)
                    {
                        key = ' ';
                    }
                    else
                    {
                        key = value[0];
                    }
                }

                this.nativeValue.Value(key);
            }
        }

        public string GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return this.nativeValue.DeviceValue(connection.GetNativeConnection()).ToString();
        }

        public string GetValueUsingDevice(PlcDevice device)
        {
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice()).ToString();
        }

        /// <summary>
        /// Uses the same string-to-char mapping as the Value setter before writing through the
        /// connection.
        /// </summary>
        public void SetValueUsingConnection(PlcDeviceConnection connection, string value)
        {
            char key = '\0';
            if (value != null)
            {
                if (value.Length == 0)
                {
                    key = ' ';
                }
                else
                {
                    key = value[0];
                }
            }

            this.nativeValue.DeviceValue(connection.GetNativeConnection(), key);
        }

        /// <summary>
        /// Same mapping again, then the char is written through the device's native object.
        /// </summary>
        public void SetValueUsingDevice(PlcDevice device, string value)
        {
            char key = '\0';
            if (value != null)
            {
                if (value.Length == 0)
                {
                    key = ' ';
                }
                else
                {
                    key = value[0];
                }
            }

            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), key);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcChar((CharVariable)(object)value);
        }
    }

    [Guid("95EA5DE1-58C7-4F7F-BC1B-DFF14F777431")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcCharArray")]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcCharArray : PlcArray, IPlcCharArray
    {
        /// <summary>
        /// Typed reference to the native char array handle shared with the PlcArray base.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeCharArrayHandle nativeValue;

        internal PlcCharArray(string name, int length)
            : this(new NativeCharArrayHandle((Address)name, length))
        {
        }

        internal PlcCharArray(string name, char[] values)
            : this(new NativeCharArrayHandle((Address)name, values))
        {
        }

        private PlcCharArray(NativeCharArrayHandle value)
            : base(value)
        {
            this.nativeValue = value;
        }

        /// <summary>
        /// Each char is shown to COM as a one-character string; the setter maps each string back
        /// through ToCharArray.
        /// </summary>
        public string[] Value
        {
            get => ToStringArray(this.nativeValue.Value());
            set => this.nativeValue.Value(ToCharArray(value));
        }

        public PlcChar GetElement(int index)
        {
            return (PlcChar)base.GetElement(index);
        }

        public string GetValue(int index)
        {
            // ToStringArray fills every slot with a string, so the cast to string holds for any
            // index in range.
            return (string)Value.GetValue(index);
        }

        public string[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return ToStringArray(this.nativeValue.DeviceValue(connection.GetNativeConnection()));
        }

        public string[] GetValueUsingDevice(PlcDevice device)
        {
            return ToStringArray(this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice()));
        }

        /// <summary>
        /// Writes one slot by read-modify-write of the whole array, using the same string-to-char
        /// mapping as PlcChar.
        /// </summary>
        public void SetValue(int index, string value)
        {
            char c = '\0';
            // value?.Length is null for a null string, so null never matches here and leaves c as
            // '\0'.
            if (value?.Length == 0)
            {
                c = ' ';
            }
            else if (value != null)
            {
                c = value[0];
            }

            // The whole array is read, one slot is replaced and all of it goes back through the
            // setter, which runs ToCharArray again. Example: {"a","b"} with SetValue(1, "xyz")
            // becomes {"a","x"}. A bad index throws before anything is assigned back.
            string[] values = Value;
            values.SetValue(c.ToString(), index);
            Value = values;
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, string[] value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), ToCharArray(value));
        }

        public void SetValueUsingDevice(PlcDevice device, string[] value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), ToCharArray(value));
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            // Elements of a char array are wrapped as scalar PlcChar objects.
            return new PlcChar((CharVariable)(object)value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcCharArray((NativeCharArrayHandle)(object)value);
        }

        /// <summary>
        /// Null entries stay '\0' because a new char array is zero-filled. Example: {"Hi", "",
        /// null} gives {'H', ' ', '\0'}. A null array throws NullReferenceException at
        /// values.Length.
        /// </summary>
        internal static char[] ToCharArray(string[] values)
        {
            char[] array = new char[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    array[i] = values[i].Length == 0 ? ' ' : values[i][0];
                }
            }

            return array;
        }

        /// <summary>
        /// Inverse of ToCharArray, except that a '\0' comes back as a one-character NUL string
        /// rather than null.
        /// </summary>
        internal static string[] ToStringArray(char[] values)
        {
            string[] array = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                array[i] = values[i].ToString();
            }

            return array;
        }
    }

    [Guid("20FC44E6-93AF-43B0-AEE2-4F63526FEA48")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcDate")]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcDate : PlcValue, IPlcDate
    {
        /// <summary>
        /// Typed reference to the date handle shared with PlcValue.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDateValue nativeValue;

        internal PlcDate(PlcDateValue value)
            : base(value)
        {
            this.nativeValue = value;
        }

        internal PlcDate(string name, DateTime value)
            : this(new PlcDateValue((Address)name, value))
        {
        }

        public DateTime Value
        {
            // Goes through DateValue rather than the Value method the other wrappers call.
            get => this.nativeValue.DateValue();
            set => this.nativeValue.DateValue(value);
        }

        public DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return this.nativeValue.DeviceValue(connection.GetNativeConnection());
        }

        public DateTime GetValueUsingDevice(PlcDevice device)
        {
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice());
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), value);
        }

        public void SetValueUsingDevice(PlcDevice device, DateTime value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcDate((PlcDateValue)(object)value);
        }
    }

    [Guid("92693433-C8E1-4A24-946F-05FD502F8E6A")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IPS7Adv.PlcDateTime")]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcDateTime : PlcValue, IPlcDateTime
    {
        /// <summary>
        /// Typed reference to the date-time handle shared with PlcValue.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeValue nativeValue;

        internal PlcDateTime(DateTimeValue value)
            : base(value)
        {
            this.nativeValue = value;
        }

        internal PlcDateTime(string name, DateTime value)
            : this(new DateTimeValue((Address)name, value))
        {
        }

        public DateTime Value
        {
            get => this.nativeValue.Value();
            set => this.nativeValue.Value(value);
        }

        public DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return this.nativeValue.DeviceValue(connection.GetNativeConnection());
        }

        public DateTime GetValueUsingDevice(PlcDevice device)
        {
            return this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice());
        }

        public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value)
        {
            this.nativeValue.DeviceValue(connection.GetNativeConnection(), value);
        }

        public void SetValueUsingDevice(PlcDevice device, DateTime value)
        {
            this.nativeValue.DeviceValue((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcDateTime((DateTimeValue)(object)value);
        }
    }

    [ProgId("IPS7Adv.PlcDevice")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C8094C90-CC6E-4F96-BCD9-2AC1F07DC08B")]
    [ComVisible(true)]
    public abstract class PlcDevice : IPlcDevice
    {
        /// <summary>
        /// Holds the wrapper that was assigned, so the getter returns that instance, while the
        /// native device gets its native end point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDeviceEndPoint endPoint;

        /// <summary>
        /// The native device that GetBlock, GetInfo and ToString delegate to, and that value
        /// wrappers reach through GetNativeDevice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Welrator.Advanced.PlcDevice device;

        /// <summary>
        /// createNew defaults to true; its meaning is up to each subclass.
        /// </summary>
        public abstract PlcDeviceConnection CreateConnection(bool createNew = true);

        internal PlcDevice(Welrator.Advanced.PlcDevice device)
        {
            // The native device is passed to Guard.NotNull, with a message fetched from resource
            // strings, before it is stored.
            Guard.NotNull((object)device, ResourceStrings2.GetString(-1955382573), false);
            this.device = device;
        }

        public PlcDeviceEndPoint EndPoint
        {
            get => this.endPoint;
            set
            {
                // Casting both sides to object makes this a reference comparison that skips any
                // overloaded operator, so assigning the same instance again does not touch the
                // native device.
                if ((object)this.endPoint != (object)value)
                {
                    this.endPoint = value;
                    // Each new wrapper assigned is unwrapped and pushed to the native device at
                    // once.
                    this.device.EndPoint = this.endPoint.GetNativeEndPoint();
                }
            }
        }

        /// <summary>
        /// Used by the value wrappers' UsingDevice members to reach the native device behind this
        /// wrapper.
        /// </summary>
        internal Welrator.Advanced.PlcDevice GetNativeDevice()
        {
            return this.device;
        }

        public PlcBlockInfo GetBlock(string operand)
        {
            // The operand string goes through Guard.NotNull and is then cast to OperandName for
            // the native lookup.
            Guard.NotNull(operand, ResourceStrings2.GetString(-1955382747));
            // The block info is built with this wrapper as its device, not the native one.
            return new PlcBlockInfo(this.device.GetBlock((OperandName)operand), this);
        }

        public IPlcDeviceInfo GetInfo()
        {
            // Wraps the native device info together with this wrapper.
            return new PlcDeviceInfo(this.device.GetInfo(), this);
        }

        public override string ToString()
        {
            // Text comes entirely from the native device.
            return this.device.ToString();
        }
    }
}
