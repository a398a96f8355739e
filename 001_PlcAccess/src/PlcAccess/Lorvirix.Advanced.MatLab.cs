/*
 * Reads licence data from JSON into a LicenseInfo, classifies an engine's licence state and turns
 * it into an exception message, and converts timer values to and from a packed BCD word with a
 * two-bit time base. LicenseInfo.Deserialize is the entry for licence data: it parses the JSON,
 * then copies limits, dates, feature bits and user fields into one object that callers read and
 * change through its getters. LicenseValidator checks an engine in a fixed priority order and maps
 * the result to a message. The rest are small helpers: Windows-only TCP socket tuning, a span
 * length guard, a value pair, and typed operand and value classes that validate values and go
 * through a device connection.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using WelveTia.Advanced;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Runtime.Serialization;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Linq.Expressions;
using Lorvirix.Licensing;
using System.Buffers;

namespace PlcAccess
{

    /// <summary>
    /// A timer value kept as a TimeSpan, limited to MinTime..MaxTime, together with the time base
    /// its size falls into. Every path that stores a value (constructors, the Value setter and
    /// ReadFromDevice) range-checks first and then refreshes the time base.
    /// </summary>
    internal sealed class S5TimeValue : PlcVariable<TimeSpan>
    {
        public S5TimeValue(PlcTarget target)
            : this(target, MinTime)
        {
        }

        public S5TimeValue(WelveTia.Advanced.PlcS5TimeType type)
            : this(type, MinTime)
        {
        }

        public S5TimeValue(PlcTarget target, TimeSpan value)
            : this(WelveTia.Advanced.PlcS5TimeType.Of(target), value)
        {
        }

        /// <summary>
        /// The range check runs after the base constructor, so an out-of-range value still throws
        /// ArgumentOutOfRangeException and no object is returned.
        /// </summary>
        public S5TimeValue(WelveTia.Advanced.PlcS5TimeType type, TimeSpan value)
            : base(type, value)
        {
            if (value < MinTime || value > MaxTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445224125));
            }

            UpdateTimeBase(value);
        }

        public S5TimeValue(PlcTarget target, PlcIdentifier name)
            : this(target, name, MinTime)
        {
        }

        public S5TimeValue(WelveTia.Advanced.PlcS5TimeType type, PlcIdentifier name)
            : this(type, name, MinTime)
        {
        }

        public S5TimeValue(PlcTarget target, PlcIdentifier name, TimeSpan value)
            : this(WelveTia.Advanced.PlcS5TimeType.Of(target), name, value)
        {
        }

        public S5TimeValue(WelveTia.Advanced.PlcS5TimeType type, PlcIdentifier name, TimeSpan value)
            : base(type, name, value)
        {
            if (value < MinTime || value > MaxTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445224108));
            }

            UpdateTimeBase(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MaxTime = WelveTia.Advanced.PlcS5TimeType.MaxValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MinTime = WelveTia.Advanced.PlcS5TimeType.MinValue;

        /// <summary>
        /// Null when no preset range holds the current value. GetTimeBase then throws
        /// InvalidOperationException from Nullable.Value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private S5TimeBase? timeBase;

        public S5TimeBase GetTimeBase()
        {
            return timeBase.Value;
        }

        /// <summary>
        /// The setter checks the range before storing, so a rejected value leaves the old value and
        /// time base unchanged. The time base is refreshed only after base.Value has accepted the
        /// new value.
        /// </summary>
        public override TimeSpan Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                if (value < MinTime || value > MaxTime)
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(-1445224103));
                }

                base.Value = value;
                UpdateTimeBase(value);
            }
        }

        /// <summary>
        /// The base check runs first, so the unboxing cast to TimeSpan is reached only when the
        /// base has accepted the object. The range test then narrows the result.
        /// </summary>
        public override bool IsValidValue(object value)
        {
            bool result = base.IsValidValue(value);
            if (result)
            {
                TimeSpan timeSpan = (TimeSpan)value;
                result = timeSpan >= MinTime && timeSpan <= MaxTime;
            }

            return result;
        }

        /// <summary>
        /// Reads the low 12 bits as three BCD digits and bits 12-13 as the time base; bits 14-15
        /// are ignored. For example, digits 0x123 give 3 + 2*10 + 1*100 = 123 counts, which with
        /// the 100 ms base is 12300 ms. Values outside the four named bases give TimeSpan.Zero.
        /// </summary>
        internal static TimeSpan DecodeS5Time(ushort value)
        {
            uint num = (uint)(value & 0xFFF);
            uint num2 = num & 0xF;
            num2 += ((num & 0xF0) >> 4) * 10;
            num2 += ((num & 0xF00) >> 8) * 100;
            switch (((S5TimeBase)(((value & 0xF000) >> 12) & 3)))
            {
                case S5TimeBase.ConversionBase10Ms:
                    return TimeSpan.FromMilliseconds(num2 * 10);
                case S5TimeBase.ConversionBase100Ms:
                    return TimeSpan.FromMilliseconds(num2 * 100);
                case S5TimeBase.ConversionBase1S:
                    return TimeSpan.FromMilliseconds(num2 * 1000);
                case S5TimeBase.ConversionBase10S:
                    return TimeSpan.FromMilliseconds(num2 * 10000);
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Picks the first preset range that holds the value, checked from the tiny range to the
        /// long one, and divides by that range's base with truncation. It adds one only when the
        /// remainder is more than half the base, so a remainder of exactly half rounds down. For
        /// example, 1236 ms in the 10 ms base gives 123 and remainder 6, so the count is 124. A
        /// value in no range throws ArgumentOutOfRangeException.
        /// </summary>
        internal static ushort EncodeS5Time(TimeSpan value)
        {
            S5TimeBase? selectedBase = default(S5TimeBase?);
            ushort num = 0;
            if (TimeoutPresets.GetTinyTimeout().Contains(value))
            {
                selectedBase = S5TimeBase.ConversionBase10Ms;
                num = (ushort)(value.TotalMilliseconds / 10.0);
                if (value.TotalMilliseconds % 10.0 > 5.0)
                {
                    num++;
                }
            }
            else if (TimeoutPresets.GetShortTimeout().Contains(value))
            {
                selectedBase = S5TimeBase.ConversionBase100Ms;
                num = (ushort)(value.TotalMilliseconds / 100.0);
                if (value.TotalMilliseconds % 100.0 > 50.0)
                {
                    num++;
                }
            }
            else if (TimeoutPresets.GetMediumTimeout().Contains(value))
            {
                selectedBase = S5TimeBase.ConversionBase1S;
                num = (ushort)(value.TotalMilliseconds / 1000.0);
                if (value.TotalMilliseconds % 1000.0 > 500.0)
                {
                    num++;
                }
            }
            else if (TimeoutPresets.GetLongTimeout().Contains(value))
            {
                selectedBase = S5TimeBase.ConversionBase10S;
                num = (ushort)(value.TotalMilliseconds / 10000.0);
                if (value.TotalMilliseconds % 10000.0 > 5000.0)
                {
                    num++;
                }
            }

            if (!selectedBase.HasValue)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445224094));
            }

            // Packs the count as three BCD digits: 123 gives hundreds 1 into bits 8-11, tens 2
            // into bits 4-7 and units 3 into bits 0-3, which is 0x123. The base is then ORed into
            // bits 12-15.
            ushort num2 = 0;
            int num3 = num / 100;
            num2 = (ushort)(num3 << 8);
            num = (ushort)(num - num3 * 100);
            num3 = num / 10;
            num2 |= (ushort)(num3 << 4);
            num = (ushort)(num - num3 * 10);
            num2 |= num;
            return (ushort)((((ushort)selectedBase.Value) & 0xF) << 12 | num2);
        }

        /// <summary>
        /// Assigning through Value sends data read from the device through the same range check and
        /// time-base update as caller values.
        /// </summary>
        protected override TimeSpan ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection)
        {
            Value = connection.ReadS5Time((WelveTia.Advanced.PlcS5TimeType)(object)Type);
            return Value;
        }

        /// <summary>
        /// The relocated copy keeps the name and current value. The new constructor checks the
        /// value's range again.
        /// </summary>
        protected override IPlcValue CreateRelocated(WelveTia.Advanced.PlcAddress address)
        {
            return new S5TimeValue((PlcTarget)address, Name, Value);
        }

        /// <summary>
        /// The cached Value is updated only after the device write returns, so a failing write
        /// leaves the old value in place.
        /// </summary>
        protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection connection, TimeSpan value)
        {
            connection.WriteS5Time((WelveTia.Advanced.PlcS5TimeType)(object)Type, value);
            Value = value;
        }

        /// <summary>
        /// Values below the tiny range's start also get the 10 ms base. Values above every range
        /// leave timeBase null.
        /// </summary>
        private void UpdateTimeBase(TimeSpan value)
        {
            if (value < TimeoutPresets.GetTinyTimeout().Start())
            {
                timeBase = S5TimeBase.ConversionBase10Ms;
            }
            else if (TimeoutPresets.GetTinyTimeout().Contains(value))
            {
                timeBase = S5TimeBase.ConversionBase10Ms;
            }
            else if (TimeoutPresets.GetShortTimeout().Contains(value))
            {
                timeBase = S5TimeBase.ConversionBase100Ms;
            }
            else if (TimeoutPresets.GetMediumTimeout().Contains(value))
            {
                timeBase = S5TimeBase.ConversionBase1S;
            }
            else if (TimeoutPresets.GetLongTimeout().Contains(value))
            {
                timeBase = S5TimeBase.ConversionBase10S;
            }
            else
            {
                timeBase = default(S5TimeBase?);
            }
        }
    }

    /// <summary>
    /// Windows-only socket tuning. On any other platform both methods only check for null and do
    /// nothing else.
    /// </summary>
    internal static class SocketExtensions
    {
        private const int AckFrequencyControlCode = -1744830441;

        /// <summary>
        /// The four bytes of the int 1 in machine byte order, sent as the input buffer for the
        /// ack-frequency control code.
        /// </summary>
        private static readonly byte[] ackFrequencyValue = BitConverter.GetBytes(1);

        /// <summary>
        /// Builds the 12-byte Windows keep-alive structure: an on/off flag in bytes 0-3, the idle
        /// time in milliseconds in bytes 4-7 and the interval in milliseconds in bytes 8-11, each
        /// little-endian. Times are given in seconds, and a null counts as 0. Multiplying by 1000
        /// is checked, so a value above 2147483 seconds throws OverflowException.
        /// </summary>
        public static void SetKeepAlive(this Socket socket, bool enabled, int? keepAliveTime, int? keepAliveInterval, int? retryCount)
        {
            Guard2.EnsureNotNull(socket, StringResources.GetString(-1445231115), false);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                byte[] array = new byte[12];
                int num = checked(keepAliveTime.GetValueOrDefault() * 1000);
                int num2 = checked(keepAliveInterval.GetValueOrDefault() * 1000);
                array[0] = (byte)(enabled ? 1 : 0);
                array[4] = (byte)num;
                array[5] = (byte)(num >> 8);
                array[6] = (byte)(num >> 16);
                array[7] = (byte)(num >> 24);
                array[8] = (byte)num2;
                array[9] = (byte)(num2 >> 8);
                array[10] = (byte)(num2 >> 16);
                array[11] = (byte)(num2 >> 24);
                socket.IOControl(IOControlCode.KeepAliveValues, array, null);
            }
        }

        /// <summary>
        /// Applies the ack-frequency control code only to TCP sockets on Windows. A SocketException
        /// is swallowed, so a stack that rejects the code does not stop the socket from being used.
        /// </summary>
        public static void ConfigureTcpSocket(this Socket socket)
        {
            Guard2.EnsureNotNull(socket, StringResources.GetString(-1445231115), false);
            if (socket.ProtocolType == ProtocolType.Tcp && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    socket.IOControl(AckFrequencyControlCode, ackFrequencyValue, Array.Empty<byte>());
                }
                catch (SocketException)
                {
                }
            }
        }
    }
    /// <summary>
    /// An operand of the Counter kind whose comparison and equality come from the base
    /// PlcOperand.CompareTo, so ordering, ==, Equals and sorting all agree. The four *At methods
    /// build address objects over this operand at a given index.
    /// </summary>
    [Serializable]
    internal sealed class TypedOperand : WelveTia.Advanced.PlcOperand, IEquatable<TypedOperand>, IComparable<TypedOperand>
    {
        [DebuggerStepThrough]
        internal TypedOperand()
            : base(OperandType.Counter)
        {
        }

        [DebuggerStepThrough]
        protected TypedOperand(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Only left is guarded, so a null left throws, while a null right is handed to CompareTo.
        /// Because &gt; and &gt;= swap their arguments, for them it is the right operand that must
        /// be non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(TypedOperand left, TypedOperand right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(TypedOperand left, TypedOperand right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(TypedOperand left, TypedOperand right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Two nulls are equal, and a null left is never equal to a non-null right. Otherwise the
        /// result comes from Equals, which is CompareTo == 0.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(TypedOperand left, TypedOperand right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        [DebuggerStepThrough]
        public static bool operator >(TypedOperand left, TypedOperand right)
        {
            return right < left;
        }

        [DebuggerStepThrough]
        public static bool operator >=(TypedOperand left, TypedOperand right)
        {
            return right <= left;
        }

        /// <summary>
        /// Parses any operand text but accepts only the Counter kind, and throws FormatException
        /// for any other kind.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator TypedOperand(string value)
        {
            WelveTia.Advanced.PlcOperand plcOperand = WelveTia.Advanced.PlcOperand.Parse(value);
            if (plcOperand.Type != OperandType.Counter)
            {
                throw new FormatException(StringResources.GetString(-1445224272));
            }

            return (TypedOperand)(object)plcOperand;
        }

        /// <summary>
        /// Any object that is not a TypedOperand is compared as null.
        /// </summary>
        public override int CompareTo(object other)
        {
            return CompareTo(other as TypedOperand);
        }

        public int CompareTo(TypedOperand other)
        {
            return base.CompareTo((WelveTia.Advanced.PlcOperand)other);
        }

        public override bool Equals(object other)
        {
            return Equals(other as TypedOperand);
        }

        public bool Equals(TypedOperand other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Uses the base hash, so two operands that compare equal through the base CompareTo are
        /// expected to share it.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public ByteAddress BitAt(int index)
        {
            return new ByteAddress((WelveTia.Advanced.PlcOperand)this, index);
        }

        public PlcWordAddress ByteAt(int index)
        {
            return new PlcWordAddress((WelveTia.Advanced.PlcOperand)this, index);
        }

        public PlcDWordAddress WordAt(int index)
        {
            return new PlcDWordAddress((WelveTia.Advanced.PlcOperand)this, index);
        }

        public LWordAddress DoubleWordAt(int index)
        {
            return new LWordAddress((WelveTia.Advanced.PlcOperand)this, index);
        }
    }

    /// <summary>
    /// An immutable pair compared by value: both components use their default equality comparers,
    /// and the same instance is always equal to itself.
    /// </summary>
    internal sealed class Pair3<T0, T1>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 first;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 second;

        [DebuggerHidden]
        public Pair3(T0 first, T1 second)
        {
            this.first = first;
            this.second = second;
        }

        public T0 GetFirst()
        {
            return first;
        }

        public T1 GetSecond()
        {
            return second;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            Pair3<T0, T1> other = obj as Pair3<T0, T1>;
            if ((object)this != other)
            {
                if (other != null && EqualityComparer<T0>.Default.Equals(first, other.first))
                {
                    return EqualityComparer<T1>.Default.Equals(second, other.second);
                }

                return false;
            }

            return true;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Mixes the first component's hash with a fixed offset and multiplier before adding
            // the second's, so swapping the components usually changes the hash.
            return (EqualityComparer<T0>.Default.GetHashCode(first) + 108047622) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // Formats both components with a resource format string. A null component is passed as
            // null instead of throwing.
            string format = StringResources.GetString(-1445219001);
            object[] args = new object[2]
            {
                first?.ToString(),
                second?.ToString()
            };
            return string.Format(null, format, args);
        }
    }

    /// <summary>
    /// A boolean tag whose value defaults to false. Constructors given only a name use the relative
    /// boolean type, and a target makes the type absolute for that target.
    /// </summary>
    internal sealed class BooleanOperand : PlcTag<bool>
    {
        public BooleanOperand(PlcIdentifier name)
            : this(name, false)
        {
        }

        public BooleanOperand(PlcIdentifier name, bool value)
            : this(WelveTia.Advanced.PlcBooleanType.Relative, name, value)
        {
        }

        public BooleanOperand(PlcTarget target, PlcIdentifier name)
            : this(WelveTia.Advanced.PlcBooleanType.Of(target), name)
        {
        }

        public BooleanOperand(PlcTarget target, PlcIdentifier name, bool value)
            : this(WelveTia.Advanced.PlcBooleanType.Of(target), name, value)
        {
        }

        public BooleanOperand(WelveTia.Advanced.PlcBooleanType type, PlcIdentifier name)
            : this(type, name, false)
        {
        }

        public BooleanOperand(WelveTia.Advanced.PlcBooleanType type, PlcIdentifier name, bool value)
            : base(type, name, value)
        {
        }

        /// <summary>
        /// An absolute type is already tied to a target, so the same instance is returned. A
        /// relative type yields a new operand with the absolute type for target, keeping scope,
        /// value and name. The name is set after construction because no constructor takes it
        /// separately from the scope.
        /// </summary>
        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
            {
                return this;
            }

            BooleanOperand operand = new BooleanOperand((WelveTia.Advanced.PlcBooleanType)(object)DataType().MakeAbsoluteType(target), Scope(), GetValue());
            operand.SetName(Name());
            return operand;
        }

        /// <summary>
        /// Makes a copy with the given type but the same scope, value and name. Like
        /// RelocateOperand, it sets the name after construction.
        /// </summary>
        protected override PlcVariable3 CreateVariable(WelveTia.Advanced.PlcType type)
        {
            BooleanOperand operand = new BooleanOperand((WelveTia.Advanced.PlcBooleanType)(object)type, Scope(), GetValue());
            operand.SetName(Name());
            return operand;
        }
    }

    /// <summary>
    /// A 64-bit floating-point value that defaults to 0.0. Unlike S5TimeValue it has no range
    /// check, so any double, including NaN and infinities, is stored as given.
    /// </summary>
    internal sealed class LRealValue : PlcVariable<double>
    {
        public LRealValue(PlcTarget target)
            : this(target, 0.0)
        {
        }

        public LRealValue(WelveTia.Advanced.PlcLRealType type)
            : this(type, 0.0)
        {
        }

        public LRealValue(PlcTarget target, double value)
            : this(WelveTia.Advanced.PlcLRealType.Of(target), value)
        {
        }

        public LRealValue(WelveTia.Advanced.PlcLRealType type, double value)
            : base(type, value)
        {
        }

        public LRealValue(PlcTarget target, PlcIdentifier name)
            : this(target, name, 0.0)
        {
        }

        public LRealValue(WelveTia.Advanced.PlcLRealType type, PlcIdentifier name)
            : this(type, name, 0.0)
        {
        }

        public LRealValue(PlcTarget target, PlcIdentifier name, double value)
            : this(WelveTia.Advanced.PlcLRealType.Of(target), name, value)
        {
        }

        public LRealValue(WelveTia.Advanced.PlcLRealType type, PlcIdentifier name, double value)
            : base(type, name, value)
        {
        }

        /// <summary>
        /// The value read from the device replaces the cached Value and is also returned.
        /// </summary>
        protected override double ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection)
        {
            Value = connection.ReadLReal((WelveTia.Advanced.PlcLRealType)(object)Type);
            return Value;
        }

        protected override IPlcValue CreateRelocated(WelveTia.Advanced.PlcAddress address)
        {
            return new LRealValue((PlcTarget)address, Name, Value);
        }

        /// <summary>
        /// The cached Value is updated only after WriteLReal returns, so a failing write leaves the
        /// previous value cached.
        /// </summary>
        protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection connection, double value)
        {
            connection.WriteLReal((WelveTia.Advanced.PlcLRealType)(object)Type, value);
            Value = value;
        }
    }
}
