/*
 * Holds one license as nullable limits and dates, a fixed 2040-bit feature set and three
 * string-keyed dictionaries, all exposed through live getters and setters. Deserialize reads a
 * JSON byte segment with DataContractJsonSerializer into the private LicenseParameters contract
 * and returns its id and generation time through out parameters. It then copies each field across,
 * decodes the machine code from base64, turns the features list into bits through ApplyFeatures
 * and copies every non-null user-data field into Attributes under its field name. CreateTemplate
 * instead fills Attributes from the string table, choosing two of the values by whether the
 * edition is 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

#nullable enable

[System.Reflection.Preserve]
internal sealed class LicenseInfo2
{
    /// <summary>
    /// Null when the JSON had no dateExpires or the instance came from CreateTemplate; the other
    /// nullable limits below behave the same way.
    /// </summary>
    private DateTime? expiryDate;

    /// <summary>
    /// Feature flags are numbered from 1, so flag n lives at index n - 1. Valid numbers run from 1
    /// to 2040, and any other number makes the BitArray indexer throw ArgumentOutOfRangeException.
    /// </summary>
    private readonly BitArray flags;

    private bool? isEvaluation;

    private bool? isSubscription;
    private short? maxExecutions;
    private short? maxInstances;
    private short? maxRuntime;
    private short? maxCumulativeRuntime;
    private short? maxUsageDays;
    private short? maxUniqueUsageDays;
    private byte[]? machineCode;
    private short? numberOfUsers;
    private DateTime? supportExpiryDate;

    /// <summary>
    /// Filled by Deserialize with user-data field names as keys, or by CreateTemplate; Deserialize
    /// never stores a null value here because it skips null fields.
    /// </summary>
    private readonly Dictionary<string, object?> attributes;

    private readonly Dictionary<string, object?> extras;

    private readonly Dictionary<string, object?> metadata;

    public LicenseInfo2()
    {
        attributes = [];
        flags = new BitArray(2040);
        extras = [];
        metadata = [];
    }

    public DateTime? GetExpiryDate()
    {
        return expiryDate;
    }

    public void SetExpiryDate(DateTime? value)
    {
        expiryDate = value;
    }

    /// <summary>
    /// Returns the live array, not a copy, so changes made through it alter this license.
    /// </summary>
    public BitArray GetFlags()
    {
        return flags;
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

    /// <summary>
    /// The stored array itself is returned, so writing into it changes this license's machine code.
    /// </summary>
    public byte[]? GetMachineCode()
    {
        return machineCode;
    }

    public void SetMachineCode(byte[]? value)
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

    public Dictionary<string, object?> Attributes()
    {
        return attributes;
    }

    public Dictionary<string, object?> Extras()
    {
        return extras;
    }

    public Dictionary<string, object?> Metadata()
    {
        return metadata;
    }

    /// <summary>
    /// Both id and dateGenerated must be present and numeric, because long.Parse throws on null or
    /// non-numeric text; every other member is optional.
    /// </summary>
    public static LicenseInfo2 Deserialize(ArraySegment<byte> data, out long id, out DateTime generatedDate)
    {
        var serializer = new DataContractJsonSerializer(typeof(LicenseParameters));

        LicenseParameters licenseParameters;

        // The stream reads only the Count bytes starting at Offset, so the segment may be a slice
        // of a larger buffer.
        using (var stream = new MemoryStream(data.Array!, data.Offset, data.Count))
        {
            licenseParameters = (LicenseParameters)serializer.ReadObject(stream);
        }

        id = long.Parse(licenseParameters.id!, System.Globalization.CultureInfo.InvariantCulture);
        // dateGenerated holds raw DateTime ticks in UTC, not formatted text; for example
        // "10000000" (ten million 100-nanosecond ticks) gives one second past DateTime.MinValue,
        // marked UTC.
        generatedDate = new DateTime(long.Parse(licenseParameters.dateGenerated!, System.Globalization.CultureInfo.InvariantCulture), DateTimeKind.Utc);

        var license = new LicenseInfo2();

        // Both dates use the same exact format string, and text that does not match it throws
        // FormatException. RoundtripKind keeps the time-zone Kind the parsed text carries instead
        // of converting it to local time.
        if (licenseParameters.dateExpires != null)
            license.SetExpiryDate(DateTime.ParseExact(licenseParameters.dateExpires, StringTable.aqh(1156711657), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind));
        if (licenseParameters.supportExpiryDate != null)
            license.SetSupportExpiryDate(DateTime.ParseExact(licenseParameters.supportExpiryDate, StringTable.aqh(1156711657), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind));
        // Nullable members are copied as they are, so a limit absent from the JSON stays null
        // rather than becoming zero.
        license.SetIsEvaluation(licenseParameters.isEvaluation);
        license.SetIsSubscription(licenseParameters.isSubscription);
        license.SetMaxExecutions(licenseParameters.maxExecutions);
        license.SetMaxInstances(licenseParameters.maxInstances);
        license.SetMaxRuntime(licenseParameters.maxRuntime);
        license.SetMaxCumulativeRuntime(licenseParameters.maxCumulativeRuntime);
        license.SetMaxUsageDays(licenseParameters.maxUsageDays);
        license.SetMaxUniqueUsageDays(licenseParameters.maxUniqueUsageDays);
        // Invalid base64 throws FormatException and aborts the whole read.
        if (licenseParameters.machineCode != null)
            license.SetMachineCode(Convert.FromBase64String(licenseParameters.machineCode));
        license.SetNumberOfUsers(licenseParameters.numberOfUsers);
        // Without a features member, all 2040 flags stay false.
        if (licenseParameters.features != null)
            ApplyFeatures(license.GetFlags(), licenseParameters.features);

        if (licenseParameters.userData != null)
        {
            // DeclaredOnly with Instance and Public selects just the thirteen public fields of
            // LicenseParametersUserData. Each key is the C# field name, such as CompanyName, and
            // the indexer overwrites a repeated key rather than throwing.
            foreach (var fieldInfo in typeof(LicenseParametersUserData).GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
            {
                object? obj = fieldInfo.GetValue(licenseParameters.userData);
                if (obj != null)
                    license.Attributes()[fieldInfo.Name] = obj;
            }
        }

        return license;
    }

    public static LicenseInfo2 CreateDefault()
    {
        return CreateTemplate(0);
    }

    internal static LicenseInfo2 CreateTemplate(LicenseEdition edition)
    {
        // Only the two attributes below that branch on isDefault differ between edition 0 and any
        // other edition.
        bool isDefault = edition == 0;
        var license = new LicenseInfo2();
        // Dictionary.Add throws ArgumentException on a repeated key, so every key written here
        // must stay distinct.
        license.Attributes().Add(StringTable.aqh(1156712826), StringTable.aqh(1156712808));
        license.Attributes().Add(StringTable.aqh(1156712733), StringTable.aqh(1156712717));
        license.Attributes().Add(StringTable.aqh(1156712762), StringTable.aqh(1156712747));
        license.Attributes().Add(StringTable.aqh(1156712656), (isDefault ? StringTable.aqh(1156712675) : StringTable.aqh(1156712668)));
        license.Attributes().Add(StringTable.aqh(1156712597), StringTable.aqh(1156712587));
        license.Attributes().Add(StringTable.aqh(1156712629), StringTable.aqh(1156712614));
        license.Attributes().Add(StringTable.aqh(1156712531), StringTable.aqh(1156712541));
        license.Attributes().Add(StringTable.aqh(1156712520), StringTable.aqh(1156712575));
        license.Attributes().Add(StringTable.aqh(1156712554), StringTable.aqh(1156712479));
        license.Attributes().Add(StringTable.aqh(1156712455), (isDefault ? StringTable.aqh(1156714454) : StringTable.aqh(1156712500)));
        license.Attributes().Add(StringTable.aqh(1156714495), StringTable.aqh(1156712479));
        license.Attributes().Add(StringTable.aqh(1156714474), string.Empty);
        license.Attributes().Add(StringTable.aqh(1156714371), string.Empty);
        return license;
    }

    /// <summary>
    /// The first element decides the list's format: strings are "offset:base64" byte blocks, and
    /// anything else is a 1-based flag number. In the string branch, a later element that is not a
    /// string throws InvalidCastException.
    /// </summary>
    private static void ApplyFeatures(BitArray bits, IEnumerable<object> features)
    {
        if (!features.Any())
            return;

        if (features.First() is string)
        {
            foreach (string feature in features)
            {
                // Text without ':' gives -1 here, and Substring(0, -1) then throws
                // ArgumentOutOfRangeException.
                int separator = feature.IndexOf(':');
                int offset = int.Parse(feature.Substring(0, separator), System.Globalization.CultureInfo.InvariantCulture);
                byte[] byteArray = Convert.FromBase64String(feature.Substring(separator + 1));
                // The offset counts whole bytes, and bits within each byte go least significant
                // first. For example, "2:AQ==" decodes to the single byte 0x01, so the loop runs
                // over bits 16 to 23 and sets only bit 16 (flag 17). Bits past 2040 are dropped by
                // Math.Min.
                for (int bit = offset * 8; bit < Math.Min(offset * 8 + byteArray.Length * 8, bits.Length); bit++)
                {
                    // Bits are only ever turned on, so several entries covering the same bytes
                    // combine as a bitwise OR.
                    if ((byteArray[bit / 8 - offset] & (1 << (bit % 8))) != 0)
                        bits[bit] = true;
                }
            }
        }
        else
        {
            foreach (object feature in features)
            {
                // Each value is a 1-based flag number: 1 sets index 0, while 0 or a number above
                // 2040 throws ArgumentOutOfRangeException.
                int number = Convert.ToInt32(feature, System.Globalization.CultureInfo.InvariantCulture);
                bits[number - 1] = true;
            }
        }
    }

    public bool GetFlag(int number)
    {
        return GetFlags()[number - 1];
    }

    public void SetFlag(int number, bool value)
    {
        GetFlags()[number - 1] = value;
    }

    /// <summary>
    /// No DataMember sets a Name, so member names double as JSON keys and renaming a field changes
    /// which key is read. The serializer does not run the private constructor.
    /// </summary>
    [DataContract]
    private sealed class LicenseParameters
    {
        [DataMember]
        public string? id;

        [DataMember]
        public string? dateGenerated;

        [DataMember]
        public string? dateExpires;

        [DataMember]
        public string? supportExpiryDate;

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
        public string? machineCode;

        [DataMember]
        public short? numberOfUsers;

        /// <summary>
        /// object[] lets this member accept either strings or numbers, which ApplyFeatures tells
        /// apart.
        /// </summary>
        [DataMember]
        public object[]? features;

        [DataMember]
        public LicenseParametersUserData? userData;

        private LicenseParameters()
        {
        }
    }

    /// <summary>
    /// Field names here become the Attributes keys in Deserialize, so renaming one changes both the
    /// JSON key and the attribute key.
    /// </summary>
    [DataContract]
    private sealed class LicenseParametersUserData
    {
        [DataMember]
        public string? CompanyName;

        [DataMember]
        public string? FirstName;

        [DataMember]
        public string? LastName;

        [DataMember]
        public string? Email;

        [DataMember]
        public string? CountryName;

        [DataMember]
        public string? CityName;

        [DataMember]
        public string? ZipCode;

        [DataMember]
        public string? StreetName;

        [DataMember]
        public string? StreetNumber;

        [DataMember]
        public string? RetailerName;

        [DataMember]
        public string? Volume;

        [DataMember]
        public string? ContactFirstName;

        [DataMember]
        public string? ContactLastName;

        private LicenseParametersUserData()
        {
        }
    }
}
