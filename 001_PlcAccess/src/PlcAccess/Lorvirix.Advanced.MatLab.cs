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
    /// Holds one parsed licence: nullable limits and dates, a fixed 2040-bit feature set and three
    /// string-keyed dictionaries, all filled by Deserialize or CreateTemplate, or changed later
    /// through the setters.
    /// </summary>
    [Preserve]
    internal sealed class LicenseInfo
    {
        /// <summary>
        /// A null in any of these nullable fields means the licence data gave no value for it,
        /// because Deserialize copies the parsed nullable members across unchanged.
        /// </summary>
        private DateTime? expiryDate;
        /// <summary>
        /// Holds features by 1-based number: feature n is bit n-1, so the valid numbers are 1 to
        /// 2040.
        /// </summary>
        private readonly BitArray featureBits;
        private bool? isEvaluation;
        private bool? isSubscription;
        private short? maxExecutions;
        private short? maxInstances;
        private short? maxRuntime;
        private short? maxCumulativeRuntime;
        private short? maxUsageDays;
        private short? maxUniqueUsageDays;
        private byte[] machineCode;
        private short? numberOfUsers;
        private DateTime? supportExpiryDate;
        /// <summary>
        /// These dictionaries are created once and never replaced, and the getters hand out the
        /// live instances, so callers change this object's contents directly.
        /// </summary>
        private readonly Dictionary<string, object> attributes;
        private readonly Dictionary<string, object> metadata;
        private readonly Dictionary<string, object> options;

        public LicenseInfo()
        {
            featureBits = new BitArray(2040);
            attributes = new Dictionary<string, object>();
            metadata = new Dictionary<string, object>();
            options = new Dictionary<string, object>();
        }

        public DateTime? GetExpiryDate()
        {
            return expiryDate;
        }

        public void SetExpiryDate(DateTime? value)
        {
            expiryDate = value;
        }

        public BitArray GetFeatureBits()
        {
            return featureBits;
        }

        public bool? GetIsEvaluation()
        {
            return isEvaluation;
        }

        public void SetIsEvaluation(bool? value)
        {
            isEvaluation = value;
        }

        public bool? GetIsSubscription()
        {
            return isSubscription;
        }

        public void SetIsSubscription(bool? value)
        {
            isSubscription = value;
        }

        public short? GetMaxExecutions()
        {
            return maxExecutions;
        }

        public void SetMaxExecutions(short? value)
        {
            maxExecutions = value;
        }

        public short? GetMaxInstances()
        {
            return maxInstances;
        }

        public void SetMaxInstances(short? value)
        {
            maxInstances = value;
        }

        public short? GetMaxRuntime()
        {
            return maxRuntime;
        }

        public void SetMaxRuntime(short? value)
        {
            maxRuntime = value;
        }

        public short? GetMaxCumulativeRuntime()
        {
            return maxCumulativeRuntime;
        }

        public void SetMaxCumulativeRuntime(short? value)
        {
            maxCumulativeRuntime = value;
        }

        public short? GetMaxUsageDays()
        {
            return maxUsageDays;
        }

        public void SetMaxUsageDays(short? value)
        {
            maxUsageDays = value;
        }

        public short? GetMaxUniqueUsageDays()
        {
            return maxUniqueUsageDays;
        }

        public void SetMaxUniqueUsageDays(short? value)
        {
            maxUniqueUsageDays = value;
        }

        public byte[] GetMachineCode()
        {
            return machineCode;
        }

        public void SetMachineCode(byte[] value)
        {
            machineCode = value;
        }

        public short? GetNumberOfUsers()
        {
            return numberOfUsers;
        }

        public void SetNumberOfUsers(short? value)
        {
            numberOfUsers = value;
        }

        public DateTime? GetSupportExpiryDate()
        {
            return supportExpiryDate;
        }

        public void SetSupportExpiryDate(DateTime? value)
        {
            supportExpiryDate = value;
        }

        public Dictionary<string, object> GetAttributes()
        {
            return attributes;
        }

        public Dictionary<string, object> GetMetadata()
        {
            return metadata;
        }

        public Dictionary<string, object> GetOptions()
        {
            return options;
        }

        /// <summary>
        /// Deserializes the JSON segment into LicenseParameters and copies each member into a new
        /// LicenseInfo. id is parsed as a long. dateGenerated is read as a tick count in UTC, so
        /// "0" gives DateTime.MinValue. A missing or non-numeric id or dateGenerated makes
        /// long.Parse throw, and bad Base64 or a date that does not match the resource format also
        /// throws, so no partial LicenseInfo is ever returned. Absent optional members leave their
        /// fields null.
        /// </summary>
        public static LicenseInfo Deserialize(ArraySegment<byte> data, out long id, out DateTime generatedAt)
        {
            LicenseParameters parameters;
            LicenseInfo info;
            MemoryStream stream;
            object fieldValue;
            DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(LicenseParameters));
            // The stream reads only the segment's own range of the array, so bytes outside
            // Offset..Offset+Count are never parsed.
            stream = new MemoryStream(data.Array, data.Offset, data.Count);
            try
            {
                parameters = (LicenseParameters)dataContractJsonSerializer.ReadObject(stream);
            }
            finally
            {
                stream.Dispose();
            }

            // Both out values are set only after the JSON has parsed, so a serializer exception
            // leaves the caller with no LicenseInfo.
            id = long.Parse(parameters.id, CultureInfo.InvariantCulture);
            generatedAt = new DateTime(long.Parse(parameters.dateGenerated, CultureInfo.InvariantCulture), DateTimeKind.Utc);
            info = new LicenseInfo();
            if (parameters.dateExpires != null)
            {
                info.SetExpiryDate(DateTime.ParseExact(parameters.dateExpires, StringResources.GetString(-1445227843), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            }

            if (parameters.supportExpiryDate != null)
            {
                info.SetSupportExpiryDate(DateTime.ParseExact(parameters.supportExpiryDate, StringResources.GetString(-1445227843), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            }

            info.SetIsEvaluation(parameters.isEvaluation);
            info.SetIsSubscription(parameters.isSubscription);
            info.SetMaxExecutions(parameters.maxExecutions);
            info.SetMaxInstances(parameters.maxInstances);
            info.SetMaxRuntime(parameters.maxRuntime);
            info.SetMaxCumulativeRuntime(parameters.maxCumulativeRuntime);
            info.SetMaxUsageDays(parameters.maxUsageDays);
            info.SetMaxUniqueUsageDays(parameters.maxUniqueUsageDays);
            if (parameters.machineCode != null)
            {
                info.SetMachineCode(Convert.FromBase64String(parameters.machineCode));
            }

            info.SetNumberOfUsers(parameters.numberOfUsers);
            if (parameters.features != null)
            {
                // A non-null but empty features array sets no bits, because ApplyFeatures returns
                // early.
                ApplyFeatures(info.GetFeatureBits(), parameters.features);
            }

            if (parameters.userData != null)
            {
                // Copies every non-null public field of the user data into the attributes, keyed
                // by the field's own name, so renaming a field in LicenseParametersUserData
                // changes the attribute key. The indexer overwrites, so any key already present is
                // replaced instead of throwing.
                FieldInfo[] fields = typeof(LicenseParametersUserData).GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < fields.Length; i++)
                {
                    fieldValue = fields[i].GetValue(parameters.userData);
                    if (fieldValue != null)
                    {
                        info.GetAttributes()[fields[i].Name] = fieldValue;
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Gives the template for LicenseLevel.Default, the same as CreateTemplate with that level.
        /// </summary>
        public static LicenseInfo CreateDefault()
        {
            return CreateTemplate(LicenseLevel.Default);
        }

        /// <summary>
        /// Builds a LicenseInfo with no feature bits and null limits, and fills only the attributes
        /// with fixed resource strings. Two of the values depend on whether level is Default, and
        /// the last two keys get empty strings. Each call makes a fresh instance, so Add never
        /// meets a duplicate key here.
        /// </summary>
        internal static LicenseInfo CreateTemplate(LicenseLevel level)
        {
            bool isDefault = level == LicenseLevel.Default;
            LicenseInfo info = new LicenseInfo();
            info.GetAttributes().Add(StringResources.GetString(-1445224926), StringResources.GetString(-1445224900));
            info.GetAttributes().Add(StringResources.GetString(-1445224887), StringResources.GetString(-1445224871));
            info.GetAttributes().Add(StringResources.GetString(-1445224862), StringResources.GetString(-1445224845));
            info.GetAttributes().Add(StringResources.GetString(-1445224828), (isDefault ? StringResources.GetString(-1445224789) : StringResources.GetString(-1445224824)));
            info.GetAttributes().Add(StringResources.GetString(-1445224767), StringResources.GetString(-1445224749));
            info.GetAttributes().Add(StringResources.GetString(-1445224735), StringResources.GetString(-1445224714));
            info.GetAttributes().Add(StringResources.GetString(-1445224709), StringResources.GetString(-1445224695));
            info.GetAttributes().Add(StringResources.GetString(-1445224676), StringResources.GetString(-1445224657));
            info.GetAttributes().Add(StringResources.GetString(-1445224654), StringResources.GetString(-1445224625));
            info.GetAttributes().Add(StringResources.GetString(-1445224617), (isDefault ? StringResources.GetString(-1445224570) : StringResources.GetString(-1445224608)));
            info.GetAttributes().Add(StringResources.GetString(-1445224529), StringResources.GetString(-1445224625));
            info.GetAttributes().Add(StringResources.GetString(-1445224526), string.Empty);
            info.GetAttributes().Add(StringResources.GetString(-1445224501), string.Empty);
            return info;
        }

        /// <summary>
        /// Sets bits from one of two encodings, chosen by the type of the first element. Strings
        /// are "offset:base64", and all others are 1-based feature numbers. Bits are only ever set,
        /// never cleared, so this ORs into what the BitArray already holds.
        /// </summary>
        private static void ApplyFeatures(BitArray bits, IEnumerable<object> features)
        {
            int num = 0;
            if (!Enumerable.Any(features))
            {
                return;
            }

            // A list that starts with a string is treated as all strings. A later non-string
            // element makes the foreach cast throw InvalidCastException.
            if (Enumerable.First(features) is string)
            {
                foreach (string item in features)
                {
                    // The number before ':' is a byte offset into the bit set. A missing ':' gives
                    // IndexOf -1, and Substring(0, -1) then throws ArgumentOutOfRangeException.
                    int num2 = item.IndexOf(':');
                    num = int.Parse(item.Substring(0, num2), CultureInfo.InvariantCulture);
                    byte[] array = Convert.FromBase64String(item.Substring(num2 + 1));
                    // Starting at bit offset*8, each decoded byte fills eight bits, least
                    // significant first, and the Math.Min bound drops bits past 2040. For example,
                    // "2:AQ==" decodes to byte 0x01 and loops i from 16 to 23. At i=16,
                    // array[16/8-2]=array[0] has bit 0 set, so bit 16 (feature 17) is set.
                    for (int i = num * 8; i < Math.Min(num * 8 + array.Length * 8, bits.Length); i++)
                    {
                        if ((array[i / 8 - num] & (1 << i % 8)) != 0)
                        {
                            bits[i] = true;
                        }
                    }
                }
            }
            else
            {
                foreach (object item2 in features)
                {
                    // Each number is a 1-based feature: 5 sets bit 4. A value of 0 or above 2040
                    // gives an index outside the BitArray, which throws
                    // ArgumentOutOfRangeException.
                    int num3 = Convert.ToInt32(item2, CultureInfo.InvariantCulture);
                    bits[num3 - 1] = true;
                }
            }
        }

        /// <summary>
        /// Feature numbers are 1-based, so IsFeatureEnabled(1) reads bit 0. A 0 or a number past
        /// 2040 throws from the BitArray indexer.
        /// </summary>
        public bool IsFeatureEnabled(int feature)
        {
            return GetFeatureBits()[feature - 1];
        }

        public void SetFeatureEnabled(int feature, bool enabled)
        {
            GetFeatureBits()[feature - 1] = enabled;
        }

        /// <summary>
        /// Mirrors the JSON keys one to one by member name. Dates and id arrive as strings and are
        /// converted in Deserialize, not here.
        /// </summary>
        [DataContract]
        private sealed class LicenseParameters
        {
            [DataMember]
            public string id;

            [DataMember]
            public string dateGenerated;

            [DataMember]
            public string dateExpires;

            [DataMember]
            public string supportExpiryDate;

            [DataMember]
            public bool? isEvaluation;

            [DataMember]
            public bool? isSubscription;

            [DataMember]
            public short? maxExecutions;

            [DataMember]
            public short? maxInstances;

            [DataMember]
            public short? maxRuntime;

            [DataMember]
            public short? maxCumulativeRuntime;

            [DataMember]
            public short? maxUsageDays;

            [DataMember]
            public short? maxUniqueUsageDays;

            [DataMember]
            public string machineCode;

            [DataMember]
            public short? numberOfUsers;

            /// <summary>
            /// Declared as object[] so the same member can carry either the string "offset:base64"
            /// entries or plain numbers that ApplyFeatures tells apart.
            /// </summary>
            [DataMember]
            public object[] features;

            [DataMember]
            public LicenseParametersUserData userData;

            /// <summary>
            /// With a private constructor, instances come only from the serializer.
            /// </summary>
            private LicenseParameters()
            {
            }
        }

        /// <summary>
        /// Deserialize copies these field names by reflection to use as attribute keys, so the set
        /// and the names of the public fields define which attributes a licence can carry.
        /// </summary>
        [DataContract]
        private sealed class LicenseParametersUserData
        {
            [DataMember]
            public string CompanyName;

            [DataMember]
            public string FirstName;

            [DataMember]
            public string LastName;

            [DataMember]
            public string Email;

            [DataMember]
            public string CountryName;

            [DataMember]
            public string CityName;

            [DataMember]
            public string ZipCode;

            [DataMember]
            public string StreetName;

            [DataMember]
            public string StreetNumber;

            [DataMember]
            public string RetailerName;

            [DataMember]
            public string Volume;

            [DataMember]
            public string ContactFirstName;

            [DataMember]
            public string ContactLastName;

            private LicenseParametersUserData()
            {
            }
        }
    }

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
    /// Maps an engine's licence state to a LicenseCheckInfo and then to a message or an exception.
    /// A callback given at construction can supply the exception in place of the default one.
    /// </summary>
    [Preserve]
    internal class LicenseValidator
    {
        private readonly LicenseCallback callback;

        /// <summary>
        /// A shared instance with no callback, so its CreateException always builds the default
        /// LicenseException.
        /// </summary>
        private static readonly LicenseValidator defaultInstance;

        static LicenseValidator()
        {
            defaultInstance = new LicenseValidator();
        }

        public LicenseValidator()
        {
        }

        public LicenseValidator(LicenseCallback callback)
            : this()
        {
            this.callback = callback;
        }

        public static LicenseValidator GetDefault()
        {
            return defaultInstance;
        }

        /// <summary>
        /// Checks in a fixed priority: expiry first (reported as SupportExpired), then a locked
        /// engine, then an uninitialised engine. An engine that passes all three is Valid. Within
        /// the locked case, the SubscriptionExpired flag wins over demo mode. Within the
        /// uninitialised case, the flags are tried as machine code, then runtime, then instances,
        /// with Invalid when none is set. For example, a locked demo engine whose flags include
        /// SubscriptionExpired gives SubscriptionExpired. Each flag test needs all of the flag's
        /// bits to be set.
        /// </summary>
        public static LicenseCheckInfo ClassifyLicense(PlcEngine engine)
        {
            Guard2.EnsureNotNull(engine, StringResources.GetString(-1445226479), false);
            LicenseCheckInfo result = LicenseCheckInfo.Valid;
            if (engine.IsLicenseExpired())
            {
                result = LicenseCheckInfo.SupportExpired;
            }
            else if (engine.IsLocked())
            {
                if ((engine.GetFlags() & LicenseStatus.SubscriptionExpired) == LicenseStatus.SubscriptionExpired)
                {
                    result = LicenseCheckInfo.SubscriptionExpired;
                }
                else if (engine.IsDemo())
                {
                    result = LicenseCheckInfo.EvaluationExpired;
                }
                else
                {
                    result = LicenseCheckInfo.Expired;
                }
            }
            else if (!engine.IsInitialized())
            {
                LicenseStatus flags = engine.GetFlags();
                if ((flags & LicenseStatus.MachineCodeMismatch) == LicenseStatus.MachineCodeMismatch)
                {
                    result = LicenseCheckInfo.MachineCodeInvalid;
                }
                else if ((flags & LicenseStatus.RuntimeExceeded) == LicenseStatus.RuntimeExceeded)
                {
                    result = LicenseCheckInfo.RuntimeExceeded;
                }
                else if ((flags & LicenseStatus.InstancesExceeded) == LicenseStatus.InstancesExceeded)
                {
                    result = LicenseCheckInfo.InstancesExceeded;
                }
                else
                {
                    result = LicenseCheckInfo.Invalid;
                }
            }

            return result;
        }

        /// <summary>
        /// Valid, Invalid and any value not listed fall back to the invalid-licence text. The
        /// chosen text is formatted with the engine name as {0} and, as {1}, a resource string that
        /// depends on whether GetLogger returns LicenseLevel.Licensed. That second string is the
        /// same one CreateTemplate uses for non-default levels.
        /// </summary>
        public static string BuildMessage(PlcEngine engine, LicenseCheckInfo result)
        {
            string text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid;
            switch (result)
            {
                case LicenseCheckInfo.Expired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired;
                    break;
                case LicenseCheckInfo.SubscriptionExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired_InSubscription;
                    break;
                case LicenseCheckInfo.EvaluationExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsExpired_InEvaluation;
                    break;
                case LicenseCheckInfo.SupportExpired:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseSupportIsExpired;
                    break;
                case LicenseCheckInfo.MachineCodeInvalid:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_MachineCodeInvalid;
                    break;
                case LicenseCheckInfo.RuntimeExceeded:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_RuntimeExceeded;
                    break;
                case LicenseCheckInfo.InstancesExceeded:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseIsInvalid_InstancesExceeded;
                    break;
                case LicenseCheckInfo.FeatureMissing:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseFeatureIsMissing;
                    break;
                case LicenseCheckInfo.OptionMissing:
                    text = Lorvirix.Licensing.LicenseValidatorResources.LicenseOptionIsMissing;
                    break;
            }

            string text2 = StringResources.GetString(-1445226444);
            if (engine.GetLogger() == LicenseLevel.Licensed)
            {
                text2 = StringResources.GetString(-1445224824);
            }

            return string.Format(CultureInfo.InvariantCulture, text, engine.GetName(), text2);
        }

        /// <summary>
        /// The callback gets the first chance. A missing callback, or one that returns null, falls
        /// back to a LicenseException carrying BuildMessage's text.
        /// </summary>
        public virtual Exception CreateException(PlcEngine engine, LicenseCheckInfo result)
        {
            Exception ex = callback?.Invoke(engine, result);
            if (ex == null)
            {
                ex = new LicenseException(typeof(Nullable), null, BuildMessage(engine, result));
            }

            return ex;
        }

        /// <summary>
        /// Virtual so that subclasses can change how the state is classified. The base version only
        /// delegates to ClassifyLicense.
        /// </summary>
        public virtual LicenseCheckInfo DetermineStatus(PlcEngine engine)
        {
            return ClassifyLicense(engine);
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
