/*
 * Moved from Lorvirix.Advanced.MatLab.cs: reads licence data from JSON into a LicenseInfo;
 * Deserialize is the entry for licence data, CreateDefault and CreateTemplate give the built-in data.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Globalization;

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
}
