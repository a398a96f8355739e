/*
 * Exposes PLC values, their type information, and device and connection objects to COM and
 * scripting clients by wrapping inner library objects. Each value wrapper keeps its inner variable
 * and converts between COM-facing values and inner raw values through ToRawValue and FromRawValue.
 * PlcValue's members call these two methods, and subclasses such as PlcTime and PlcTimeOfDay
 * override them. Reads and writes go either to a connection's inner connection or to the device
 * returned by GetWelratorDevice. Factory classes stand in for constructors with parameters, and
 * inner change notifications are rewrapped so handlers see the wrapper as sender and converted old
 * and new values.
 */
using System;
using System.Runtime.InteropServices;

using WelveTia;
using WelveTia.Advanced;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a PLC value for a date value (in the PLC a TIME ) at an address.
    /// </summary>
    [ComVisible(true)]
    [Guid("FFA8007E-9EE7-4D73-A725-E93119460B3F")]
    [ProgId("IPS7Adv.PlcTime")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [System.ComponentModel.Description("Represents a PLC value for a Date value (in the PLC a TIME) at an address.")]
    public class PlcTime : PlcValue, IPlcTime
    {
        /// <summary>
        /// This is the same object handed to the base class, kept here with its concrete type so
        /// the TimeSpan-typed members can be called without casts.
        /// </summary>
        private PlcTime2 inner;
        internal PlcTime(PlcTime2 plcValue) : base(plcValue)
        {
            this.inner = plcValue;
        }
        /// <summary>
        /// The DateTime is converted to a TimeSpan before the inner value is built, and the string
        /// address becomes the inner address type through an explicit cast.
        /// </summary>
        internal PlcTime(string address, DateTime value) : this(new PlcTime2((PlcValue2)address, ValueConverter.ToTimeSpan(value)))
        {
        }
        public System.DateTime Value { 
            // No connection or device is involved. The TimeSpan from GetInitialValue is converted
            // to DateTime, and the setter converts back before handing it to StoreValue.
            get { return ValueConverter.ToDateTime(inner.GetInitialValue());}
            set { inner.StoreValue(ValueConverter.ToTimeSpan(value));} 
        }
        public int ValueInMilliseconds { 
            // The cast truncates toward zero, so a TimeSpan of 1.9 ms reads as 1. The setter
            // builds the TimeSpan from whole milliseconds, so this property and Value read and
            // write the same stored TimeSpan.
            get { return (int)inner.GetInitialValue().TotalMilliseconds ;}
            set { inner.StoreValue(TimeSpan.FromMilliseconds (value)) ;} 
        }
        public System.DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            // Reads through the connection's inner connection and converts the returned TimeSpan
            // to DateTime.
            return ValueConverter.ToDateTime(inner.GetValue(connection.InnerConnection()));
        }
        public System.DateTime GetValueUsingDevice(PlcDevice device)
        {
            // The result of GetWelratorDevice is cast to IPlcDevice2, which throws
            // InvalidCastException if that object does not implement it.
            return ValueConverter.ToDateTime(inner.GetValue((IPlcDevice2) device.GetWelratorDevice()));
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, System.DateTime value)
        {
            inner.SetValueOnConnection(connection.InnerConnection(), ValueConverter.ToTimeSpan(value));
        }
        public void SetValueUsingDevice(PlcDevice device, System.DateTime value)
        {
            inner.SetValueOn((IPlcDevice2) device.GetWelratorDevice(), ValueConverter.ToTimeSpan(value));
        }
        
        /// <summary>
        /// When a DateTime arrives through the untyped PlcValue members (Value,
        /// SetValueUsingConnection, ValidateValue), it becomes the TimeSpan the inner value takes.
        /// Any other type falls back to the base ChangeType conversion.
        /// </summary>
        internal override object ToRawValue(object value)
        {
            if (value is DateTime)
            {
                DateTime val = (DateTime) value;
                return ValueConverter.ToTimeSpan(val);
            }
            return base.ToRawValue(value);
        }
        
        /// <summary>
        /// PlcValue.Relocate calls this, so a relocated TIME value comes back as a PlcTime. The
        /// cast throws if the relocated inner variable is not a PlcTime2.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable plcValue)
        {
            return new PlcTime((PlcTime2) plcValue);
        }
        
        /// <summary>
        /// This is the inverse of ToRawValue, used for reads and change events. Values that are not
        /// a TimeSpan are returned as they are, without going through the base ToCompatibleValue.
        /// </summary>
        internal override object FromRawValue(object value)
        {
            if (value is TimeSpan)
            {
                TimeSpan val = (TimeSpan) value;
                return ValueConverter.ToDateTime(val);
            }
            return value;
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a PLC value for a DATE value (in the PLC a TIME_OF_DAY) at an address.
    /// </summary>
    [ComVisible(true)]
    [Guid("A0FA39A5-21B3-4011-A7B5-480D354BD0EC")]
    [ProgId("IPS7Adv.PlcTimeOfDay")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [System.ComponentModel.Description("Represents a PLC value for a Date value (in the PLC a TIME_OF_DAY) at an address.")]
    public class PlcTimeOfDay : PlcValue, IPlcTimeOfDay
    {
        /// <summary>
        /// This is the same object passed to the base class, kept with its concrete type so its
        /// typed getters and setters are called without casts.
        /// </summary>
        private TimeOfDayValue inner;
        internal PlcTimeOfDay(TimeOfDayValue plcValue) : base(plcValue)
        {
            this.inner = plcValue;
        }
        /// <summary>
        /// Writes in this class pass the DateTime through GetTimeOfDay, and reads pass the inner
        /// result through AddEpoch. Every member here uses that pair, and a new member needs it too
        /// to stay consistent.
        /// </summary>
        internal PlcTimeOfDay(string address, DateTime value) : this(new TimeOfDayValue((PlcValue2)address, ValueConverter.GetTimeOfDay(value)))
        {
        }
        public System.DateTime Value { 
            get { return ValueConverter.AddEpoch(inner.GetInitialValue());}
            set { inner.StoreValue(ValueConverter.GetTimeOfDay(value));} 
        }
        public System.DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return ValueConverter.AddEpoch(inner.GetValue(connection.InnerConnection()));
        }
        public System.DateTime GetValueUsingDevice(PlcDevice device)
        {
            return ValueConverter.AddEpoch(inner.GetValue((IPlcDevice2) device.GetWelratorDevice()));
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, System.DateTime value)
        {
            inner.SetValueOnConnection(connection.InnerConnection(), ValueConverter.GetTimeOfDay(value));
        }
        public void SetValueUsingDevice(PlcDevice device, System.DateTime value)
        {
            inner.SetValueOn((IPlcDevice2) device.GetWelratorDevice(), ValueConverter.GetTimeOfDay(value));
        }
        
        /// <summary>
        /// A DateTime is mapped to the result of GetTimeOfDay for the untyped base members;
        /// anything else goes through the base ChangeType conversion.
        /// </summary>
        internal override object ToRawValue(object value)
        {
            if (value is DateTime)
            {
                DateTime val = (DateTime) value;
                return ValueConverter.GetTimeOfDay(val);
            }
            return base.ToRawValue(value);
        }
        
        internal override PlcValue WrapRawValue(IPlcVariable plcValue)
        {
            return new PlcTimeOfDay((TimeOfDayValue) plcValue);
        }
        
        /// <summary>
        /// A TimeSpan from the inner value is turned back into a DateTime with AddEpoch; other
        /// values pass through unchanged.
        /// </summary>
        internal override object FromRawValue(object value)
        {
            if (value is TimeSpan)
            {
                TimeSpan val = (TimeSpan) value;
                return ValueConverter.AddEpoch(val);
            }
            return value;
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents the type information of a PLC value: its PLC data type, size and address.
    /// It is provided by the <see cref="PlcValue.Type">Type</see> property of a PLC value and cannot be created with <c>New</c>.
    /// </summary>
    [ComVisible(true)]
    [Guid("3A7D3390-7C9F-4866-82D5-2399E9E67526")]
    [ProgId("IPS7Adv.PlcType")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Represents the type information of a PLC value: its PLC data type, size and address. It is provided by the Type property of a PLC value and cannot be created with New.")]
    public class PlcType : IPlcType
    {
        /// <summary>
        /// The start and end addresses are computed once in the constructor, and the same objects
        /// are returned on every read.
        /// </summary>
        private PlcAddress address;
        private PlcAddress endAddress;
        private PlcTag inner;
        internal PlcType(PlcTag type)
        {
            ArgumentGuard.ValidateNotNull(type, "type", false);
            this.inner = type;
            // A tag without an address cannot be wrapped. This check also runs for every
            // GetElementType, Relocate and RelocateRelative result, so those throw
            // ArgumentException when the inner tag has no address. The message is the key text
            // followed by the tag's source.
            if (this.inner.Create() == (PlcAddress2)null)
            {
                throw new System.ArgumentException(string.Format("MsgValueNoAddress{0}", this.inner.GetSource()), "type");
            }
            this.address = new PlcAddress(this.inner.Create());
            // The end address comes from the inner tag's GetLastRawData.
            this.endAddress = new PlcAddress(this.inner.GetLastRawData());
        }
        public PlcAddress Address { 
            get {
                return this.address; 
            }
        }
        public PlcAddress EndAddress { 
            get {
                return this.endAddress; 
            }
        }
        public int FrameworkType { 
            get {
                // Arrays get 0x2000 ORed onto the code for TypeCode. For example, an array whose
                // TypeCode is Int gives 0x2000|2 = 0x2002, while a single Int gives 2.
                int type = GetFrameworkCode(this.TypeCode);
                if (!this.IsArray)
                {
                    return type;
                }
                return 0x2000|type;
            }
        }
        public bool HasElementType { 
            get {
                return this.inner.IsSizedArray(); 
            }
        }
        public bool IsArray { 
            get {
                return this.inner.IsArray(); 
            }
        }
        public bool IsClass { 
            get {
                return this.inner.IsClassType(); 
            }
        }
        public int Length { 
            get {
                return this.inner.GetArrayLength(); 
            }
        }
        public int Size { 
            get {
                return this.inner.GetByteSize(); 
            }
        }
        public int SizeInBits { 
            get {
                return this.inner.GetBitSize(); 
            }
        }
        public PlcTypeCode TypeCode { 
            get {
                return ((PlcTypeCode) this.inner.GetDataType()); 
            }
        }
        
        /// <summary>
        /// Hands the inner tag to other wrappers that need the unwrapped type.
        /// </summary>
        internal PlcTag GetTypeInfo()
        {
            return this.inner;
        }
        
        /// <summary>
        /// The explicit interface members forward to the public methods, so COM callers get
        /// IPlcType while .NET callers get the concrete PlcType.
        /// </summary>
        IPlcType IPlcType.GetElementType(int index)
        {
            return GetElementType(index);
        }
        public PlcType GetElementType(int index)
        {
            // Each call builds a new wrapper, so the constructor's address check applies to the
            // element.
            return new PlcType(this.inner.GetElement(index));
        }
        
        IPlcType IPlcType.Relocate(string address)
        {
            return Relocate(address);
        }
        public PlcType Relocate(string address)
        {
            // The string is cast to the inner address type, and the inner tag then looks up its
            // child at that address.
            return new PlcType(this.inner.GetChild((PlcAddress2)address));
        }
        
        IPlcType IPlcType.RelocateRelative(int operandNumber, int byteNumber, int bitNumber)
        {
            return RelocateRelative(operandNumber, byteNumber, bitNumber);
        }
        public PlcType RelocateRelative(int operandNumber, int byteNumber = 0, int bitNumber = 0)
        {
            // byteNumber and bitNumber default to 0, so RelocateRelative(5) passes 5, 0, 0 to the
            // inner tag's GetChild.
            return new PlcType(this.inner.GetChild(operandNumber, byteNumber, bitNumber));
        }
        
        public override string ToString()
        {
            return this.inner.ToString(); 
        }
        
        /// <summary>
        /// Maps a PLC type code to the number that FrameworkType exposes, and several PLC types
        /// share a number. Date, DateTime, S5Time, Time and TimeOfDay give 7; Char and String give
        /// 8; Double and DWord give 5; DInt and Word give 3. Any code not tested here falls through
        /// to 12.
        /// </summary>
        internal static int GetFrameworkCode(PlcTypeCode plcTypeCode)
        {
            if (plcTypeCode == PlcTypeCode.Bool)
            {
                return 11;
            }
            if (plcTypeCode == PlcTypeCode.Byte)
            {
                return 17;
            }
            if (plcTypeCode == PlcTypeCode.Char)
            {
                return 8;
            }
            if (plcTypeCode == PlcTypeCode.Date)
            {
                return 7;
            }
            if (plcTypeCode == PlcTypeCode.DateTime)
            {
                return 7;
            }
            if (plcTypeCode == PlcTypeCode.DInt)
            {
                return 3;
            }
            if (plcTypeCode == PlcTypeCode.Double)
            {
                return 5;
            }
            if (plcTypeCode == PlcTypeCode.DWord)
            {
                return 5;
            }
            if (plcTypeCode == PlcTypeCode.Empty)
            {
                return 0;
            }
            if (plcTypeCode == PlcTypeCode.Int)
            {
                return 2;
            }
            if (plcTypeCode == PlcTypeCode.Real)
            {
                return 4;
            }
            if (plcTypeCode == PlcTypeCode.S5Time)
            {
                return 7;
            }
            if (plcTypeCode == PlcTypeCode.String)
            {
                return 8;
            }
            if (plcTypeCode == PlcTypeCode.Time)
            {
                return 7;
            }
            if (plcTypeCode == PlcTypeCode.TimeOfDay)
            {
                return 7;
            }
            if (plcTypeCode == PlcTypeCode.Word)
            {
                return 3;
            }
            return 12;
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a value stored in a programmable logic controller (PLC), described by its address and type.
    /// </summary>
    [ComVisible(true)]
    [Guid("D6FB3406-EC07-400A-B3DE-44791F7704C0")]
    [ProgId("IPS7Adv.PlcValue")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [System.ComponentModel.Description("Represents a value stored in a programmable logic controller (PLC), described by its address and type. This is the base class of the PLC value types such as PlcInt32; it cannot be created with New.")]
    public abstract class PlcValue : IPlcValue
    {
        /// <summary>
        /// Every read, write, validation and relocation goes through this inner variable.
        /// </summary>
        private IPlcVariable inner;
        private PlcStatus status;
        private PlcType type;
        /// <summary>
        /// This is the backing delegate for Changed; the accessors replace it only through
        /// Interlocked.CompareExchange.
        /// </summary>
        private ValueChangedEventHandler changedHandler;
        internal PlcValue(IPlcVariable plcValue)
        {
            ArgumentGuard.ValidateNotNull(plcValue, "plcValue", false);
            this.inner = plcValue;
            // The Status and Type wrappers are built once and returned as the same objects
            // afterwards. The PlcType constructor throws if the inner type has no address, so such
            // a value cannot be wrapped at all.
            this.status = new PlcStatus(this.inner.Status);
            this.type = new PlcType(this.inner.Type);
            // Subscribes to the inner value's change notification, which OnInnerValueChanged
            // forwards to Changed.
            this.inner.AddChangedHandler(new ErrorEventHandler(this.OnInnerValueChanged));
        }
        public event ValueChangedEventHandler Changed
        {
            // Adding a handler works without a lock: read the current list, combine, and swap the
            // result in only if no one replaced the list in the meantime. Otherwise the loop
            // retries with the list that CompareExchange returned, so two threads adding at once
            // both end up in the list.
            add
            {
                var initial = changedHandler;
                ValueChangedEventHandler composed;
                do
                {
                    composed = initial;
                    ValueChangedEventHandler combined = (ValueChangedEventHandler) System.Delegate.Combine(composed, value);
                    initial = System.Threading.Interlocked.CompareExchange(ref changedHandler, combined, composed);
                }
                while (initial != composed);
            }
            // Removing uses the same retry loop with Delegate.Remove; removing a handler that was
            // never added leaves the list as it is.
            remove
            {
                var initial = changedHandler;
                ValueChangedEventHandler composed;
                do
                {
                    composed = initial;
                    ValueChangedEventHandler combined = (ValueChangedEventHandler) System.Delegate.Remove(composed, value);
                    initial = System.Threading.Interlocked.CompareExchange(ref changedHandler, combined, composed);
                }
                while (initial != composed);
            }
        }
        public PlcStatus Status { 
            get {
                return this.status; 
            }
        }
        /// <summary>
        /// Unlike Value, Tag passes data to and from the inner variable with no ToRawValue or
        /// FromRawValue conversion.
        /// </summary>
        public object Tag { 
            get {
                return this.inner.GetValue(); 
            }
            set {
                this.inner.SetValue(value); 
            }
        }
        public PlcType Type { 
            get {
                return this.type; 
            }
        }
        /// <summary>
        /// No connection or device is involved. The getter converts the result of GetInitialValue
        /// with FromRawValue, and the setter converts with ToRawValue before StoreValue, so
        /// subclass overrides decide both conversions.
        /// </summary>
        public object Value { 
            get {
                return FromRawValue(this.inner.GetInitialValue()); 
            }
            set {
                this.inner.StoreValue(ToRawValue(value)); 
            }
        }
        
        internal IPlcVariable GetRawValue()
        {
            return this.inner;
        }
        
        public object GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return FromRawValue(this.inner.GetValue(connection.InnerConnection()));
        }
        /// <summary>
        /// Reads through the device instead of a connection, and the result goes through the same
        /// FromRawValue conversion.
        /// </summary>
        public object GetValueUsingDevice(PlcDevice device)
        {
            return FromRawValue(this.inner.GetValue((IPlcDevice2) device.GetWelratorDevice()));
        }
        
        /// <summary>
        /// Conversion runs first. If ToRawValue throws one of the caught exception types, the
        /// answer is false and the short-circuit skips the inner check.
        /// </summary>
        public bool IsValidType(object value)
        {
            object innerValue;
            return TryToInnerValue(value, out innerValue) && this.inner.IsValidValue(innerValue);
        }
        
        public bool IsValidValue(object value)
        {
            object innerValue;
            return TryToInnerValue(value, out innerValue) && this.inner.IsValidType(innerValue);
        }
        
        /// <summary>
        /// The inner variable must implement IPlcIndexable2&lt;IPlcVariable&gt;, or the cast throws
        /// InvalidCastException. WrapRawValue lets each subclass return its own type, so relocating
        /// a PlcTime yields a PlcTime.
        /// </summary>
        public IPlcValue Relocate(int operandNumber, int byteNumber = 0, int bitNumber = 0)
        {
            IPlcVariable innerValue = ((IPlcIndexable2<IPlcVariable>) this.inner).GetChild(operandNumber, byteNumber, bitNumber);
            return WrapRawValue(innerValue);
        }
        /// <summary>
        /// When value is null nothing is converted, and only the connection is handed to
        /// SetValueOnConnection. Any other value is converted with ToRawValue before
        /// SetValueOnConnection is called, so a conversion error is thrown before the write call is
        /// made.
        /// </summary>
        public void SetValueUsingConnection(PlcDeviceConnection connection, object value = null)
        {
            if (value == null)
            {
                this.inner.SetValueOnConnection(connection.InnerConnection());
                return;
            }
            this.inner.SetValueOnConnection(connection.InnerConnection(), ToRawValue(value));
        }
        /// <summary>
        /// Same split as SetValueUsingConnection, but against the device returned by
        /// GetWelratorDevice.
        /// </summary>
        public void SetValueUsingDevice(PlcDevice device, object value = null)
        {
            if (value == null)
            {
                this.inner.SetValueOn((IPlcDevice2) device.GetWelratorDevice());
                return;
            }
            this.inner.SetValueOn((IPlcDevice2) device.GetWelratorDevice(), ToRawValue(value));
        }
        
        /// <summary>
        /// DispId 0 makes ToString the default member, so a scripting client that uses the object
        /// as a plain value gets this string.
        /// </summary>
        [DispId(0)]
        public override string ToString()
        {
            return this.inner.ToString();
        }
        
        /// <summary>
        /// Conversion exceptions from ToRawValue propagate from here before the inner validation
        /// runs.
        /// </summary>
        public void ValidateValue(object value)
        {
            this.inner.ValidateValue(ToRawValue(value));
        }
        
        
        /// <summary>
        /// Wraps a relocated inner variable in the caller's own PlcValue subclass.
        /// </summary>
        internal abstract PlcValue WrapRawValue(IPlcVariable plcValue);
        
        /// <summary>
        /// The default conversion targets the CLR type of the inner PLC type. PlcTime and
        /// PlcTimeOfDay handle DateTime first and fall back to this.
        /// </summary>
        internal virtual object ToRawValue(object value)
        {
            return ValueConverter.ChangeType(value, this.inner.Type.GetClrType());
        }
        
        internal virtual object FromRawValue(object value)
        {
            return ValueConverter.ToCompatibleValue(value);
        }
        
        /// <summary>
        /// Only the four listed exception types become false; any other exception from ToRawValue
        /// propagates to IsValidType or IsValidValue.
        /// </summary>
        private bool TryToInnerValue(object value, out object innerValue)
        {
            try
            {
                innerValue = ToRawValue(value);
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                innerValue = null;
                return false;
            }
        }

        private void OnInnerValueChanged(object sender, ObjectPair e)
        {
            // The sender is replaced with this wrapper, so handlers never see the inner variable.
            sender = this;
            // The handler is copied to a local, so a concurrent remove between the null check and
            // the call cannot leave a null to invoke.
            ValueChangedEventHandler handler = this.changedHandler;
            if (handler != null)
            {
                // FromRawValue is passed on rather than applied here, so the event args convert
                // the old and new values each time they are read, using this subclass's
                // conversion.
                handler(ref sender, new ValueChangedEventArgs(e, this.FromRawValue));
            }
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a collection of PLC values, which can be read and written within one operation
    /// (see <see cref="PlcDeviceConnection.ReadValuesUsingCollection">ReadValuesUsingCollection</see>).
    /// </summary>
    [ComVisible(true)]
    [Guid("2A5A4EDE-F03E-43EC-AAB9-76BF01E6EA30")]
    [ProgId("IPS7Adv.PlcValueCollection")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Represents a collection of PLC values, which can be read and written within one operation (see PlcDeviceConnection.ReadValuesUsingCollection).")]
    public class PlcValueCollection : System.Collections.ObjectModel.Collection<PlcValue>, IPlcValueCollection
    {
        public PlcValueCollection() : base()
        {
            
        }
        
        /// <summary>
        /// Access goes through the Collection indexer, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public PlcValue GetItem(int index)
        {
            return this[index];
        }
        public void SetItem(int index, PlcValue item)
        {
            this[index] = item;
        }
        
        /// <summary>
        /// Returns a new array copied from the current items, so later changes to the collection do
        /// not affect it. An empty collection gives a zero-length array.
        /// </summary>
        public PlcValue[] ToArray()
        {
            var inner = new PlcValue[Count];
            Items.CopyTo(inner, 0);
            return inner;
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Creates PLC values such as <see cref="PlcInt32">PlcInt32</see>.
    /// COM has no constructors with parameters; this class replaces them.
    /// </summary>
    [ComVisible(true)]
    [Guid("28826A3D-7397-4AC9-B899-05357C4E4444")]
    [ProgId("IPS7Adv.PlcValueFactory")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Creates PLC values such as PlcInt32. COM has no constructors with parameters; this class replaces them.")]
    public class PlcValueFactory : IPlcValueFactory
    {
        public PlcValueFactory() : base()
        {
            
        }
        /// <summary>
        /// CreateDate and CreateDateTime treat a DateTime equal to this OLE Automation zero date as
        /// the inner type's minimum date.
        /// </summary>
        private static readonly System.DateTime oleAutomationZeroDate = new System.DateTime(1899, 12, 30);
        public PlcBoolean CreateBoolean(string address, bool value = false)
        {
            return new PlcBoolean(address, value);
        }
        public PlcByte CreateByte(string address, byte value = 0)
        {
            return new PlcByte(address, value);
        }
        /// <summary>
        /// Only the first character is used, taken through ValueConverter.FirstChar; the default
        /// argument is null.
        /// </summary>
        public PlcChar CreateChar(string address, string value = null)
        {
            return new PlcChar(address, ValueConverter.FirstChar(value));
        }
        /// <summary>
        /// Only an exact match with the zero date is replaced; any other DateTime, including
        /// default(DateTime), is passed on unchanged.
        /// </summary>
        public PlcDate CreateDate(string address, [Optional] DateTime value)
        {
            if (value == oleAutomationZeroDate)
            {
                value = DateTag.MinDate;
            }
            return new PlcDate(address, value);
        }
        public PlcDateTime CreateDateTime(string address, [Optional] DateTime value)
        {
            if (value == oleAutomationZeroDate)
            {
                value = DateTimeVariable2.MinValue;
            }
            return new PlcDateTime(address, value);
        }
        public PlcDouble CreateDouble(string address, double value = 0)
        {
            return new PlcDouble(address, value);
        }
        public PlcInt16 CreateInt16(string address, short value = 0)
        {
            return new PlcInt16(address, value);
        }
        public PlcInt32 CreateInt32(string address, int value = 0)
        {
            return new PlcInt32(address, value);
        }
        public PlcReal CreateReal(string address, float value = 0)
        {
            return new PlcReal(address, value);
        }
        /// <summary>
        /// Unlike CreateDate and CreateDateTime, the time factories pass the DateTime on without
        /// replacing the zero date.
        /// </summary>
        public PlcS5Time CreateS5Time(string address, [Optional] DateTime value)
        {
            return new PlcS5Time(address, value);
        }
        /// <summary>
        /// length defaults to 0 and is passed to PlcString as given.
        /// </summary>
        public PlcString CreateString(string address, string value = "", int length = 0)
        {
            return new PlcString(address, value, length);
        }
        public PlcTime CreateTime(string address, [Optional] DateTime value)
        {
            return new PlcTime(address, value);
        }
        public PlcTimeOfDay CreateTimeOfDay(string address, [Optional] DateTime value)
        {
            return new PlcTimeOfDay(address, value);
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a WELRATOR S7 controller.
    /// </summary>
    [ComVisible(true)]
    [Guid("348F675F-71E2-4405-A889-CC94F7ACDA61")]
    [ProgId("IPS7Adv.WelratorDevice")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Represents a WELRATOR S7 controller.")]
    public class WelratorDevice : PlcDevice, IWelratorDevice
    {
        /// <summary>
        /// Wraps an inner device built without an end point.
        /// </summary>
        public WelratorDevice() : base(new Welrator.Advanced.WelratorDevice())
        {
            
        }
        internal WelratorDevice(PlcDeviceEndPoint endPoint) : base(new Welrator.Advanced.WelratorDevice(endPoint.InnerEndPoint()))
        {
            EndPoint = endPoint;
        }
        /// <summary>
        /// The inner device already receives the family in its constructor, and setting Type here
        /// writes it again through the property setter.
        /// </summary>
        internal WelratorDevice(PlcDeviceEndPoint endPoint, WelratorDeviceType type) : base(new Welrator.Advanced.WelratorDevice(endPoint.InnerEndPoint(), (PlcFamily) type))
        {
            EndPoint = endPoint;
            Type = type;
        }
        public WelratorChannelType ChannelType { 
            get {
                // The COM enums are cast by number to and from the inner ChannelKind and PlcFamily
                // enums, so their underlying values must line up.
                return ((WelratorChannelType) ((Welrator.Advanced.WelratorDevice) GetWelratorDevice()).ChannelType);
            }
            set {
                ((Welrator.Advanced.WelratorDevice) GetWelratorDevice()).ChannelType = (ChannelKind) value;
            }
        }
        
        public WelratorDeviceType Type { 
            get {
                return ((WelratorDeviceType) ((Welrator.Advanced.WelratorDevice) GetWelratorDevice()).Type);
            }
            set {
                ((Welrator.Advanced.WelratorDevice) GetWelratorDevice()).Type = (PlcFamily) value;
            }
        }
        
        public override PlcDeviceConnection CreateConnection(bool createNew = true)
        {
            // The inner connection is cast to the Welrator.Advanced connection type and wrapped
            // with this device as its owner; createNew is passed through unchanged.
            return new WelratorDeviceConnection((Welrator.Advanced.WelratorDeviceConnection) GetWelratorDevice().CreateConnection(createNew), this);
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a connection to a WELRATOR S7 controller. It cannot be created with
    /// <c>New</c>; use <see cref="WelratorDevice.CreateConnection">WelratorDevice.CreateConnection</see>.
    /// </summary>
    [ComVisible(true)]
    [Guid("939A7ABE-88A5-46C8-AF39-75154DB70F99")]
    [ProgId("IPS7Adv.WelratorDeviceConnection")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcDeviceConnectionEvents))]
    [System.ComponentModel.Description("Represents a connection to a WELRATOR S7 controller. It cannot be created with New; use WelratorDevice.CreateConnection.")]
    public class WelratorDeviceConnection : PlcDeviceConnection, IWelratorDeviceConnection
    {
        internal WelratorDeviceConnection(Welrator.Advanced.WelratorDeviceConnection inner, WelratorDevice owner) : base(inner, owner)
        {
        }
        /// <summary>
        /// On the finalizer path, Dispose(false) marks the call as coming from the finalizer rather
        /// than from user code.
        /// </summary>
        ~WelratorDeviceConnection()
        {
            this.Dispose(false);
        }
        
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Creates <see cref="WelratorDevice">WelratorDevice</see> objects.
    /// COM has no constructors with parameters; this class replaces them.
    /// </summary>
    [ComVisible(true)]
    [Guid("02CFD5F5-635A-4452-8D87-DF386305703F")]
    [ProgId("IPS7Adv.WelratorDeviceFactory")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Creates WelratorDevice objects. COM has no constructors with parameters; this class replaces them.")]
    public class WelratorDeviceFactory : IWelratorDeviceFactory
    {
        public WelratorDeviceFactory() : base()
        {
            
        }
        
        /// <summary>
        /// Without an end point, the device is built with no parameters and the type is set
        /// afterwards; with one, both go to the constructor. The type defaults to S7300_400.
        /// </summary>
        public WelratorDevice Create(PlcDeviceEndPoint endPoint = null, WelratorDeviceType type = WelratorDeviceType.S7300_400)
        {
            if (endPoint == null)
            {
                return new WelratorDevice()
                {
                    Type = type
                };
            }
            return new WelratorDevice(endPoint, type);
        }
    }
}
namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Provides the data of the <see cref="PlcValue.Changed">Changed</see> event of a PLC value.
    /// It cannot be created with <c>New</c>.
    /// </summary>
    [ComVisible(true)]
    [Guid("8B05D0BF-206A-46BD-BEAA-FB145E632A38")]
    [ProgId("IPS7Adv.ValueChangedEventArgs")]
    [ClassInterface(ClassInterfaceType.None)]
    [System.ComponentModel.Description("Provides the data of the Changed event of a PLC value. It cannot be created with New.")]
    public class ValueChangedEventArgs : ComEventArgs, IValueChangedEventArgs
    {
        private ObjectPair inner;
        /// <summary>
        /// Converts an inner value to the value COM sees; the raising PlcValue supplies it, and it
        /// runs on every read of NewValue and OldValue.
        /// </summary>
        private Func<object, object> toOuterValueCallback;
        internal ValueChangedEventArgs(ObjectPair innerEventArgs, Func<object, object> toOuterValueCallback)
        {
            ArgumentGuard.ValidateNotNull(innerEventArgs, "innerEventArgs", false);
            this.inner = innerEventArgs;
            this.toOuterValueCallback= toOuterValueCallback;
        }
        public object NewValue { 
            get {
                return this.toOuterValueCallback(this.inner.GetNewValue()); 
            }
        }
        public object OldValue { 
            get {
                return this.toOuterValueCallback(this.inner.GetOldValue()); 
            }
        }
        
        /// <summary>
        /// Exposes the unconverted pair of old and new values.
        /// </summary>
        internal ObjectPair GetChangeInfo()
        {
            return this.inner;
        }
    }
}
