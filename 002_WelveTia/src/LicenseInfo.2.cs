/*
 * Holds the terms of a license as nullable fields, a 2040-bit feature set and three string-keyed
 * dictionaries, built either from JSON or from built-in defaults. Deserialize reads the JSON into
 * the private LicenseParameters contract and copies each value across through the setters. Along
 * the way it decodes dates, machine code and feature lists, and moves non-null user data fields
 * into the properties dictionary. CreateWithDefaults fills only the properties dictionary. Several
 * setters share a name and differ by parameter type, so the argument type decides which field a
 * call writes.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Linq;
using System;
[System.Reflection.Preserve]
internal sealed class LicenseInfo {
    private DateTime? expiryDate;
    /// <summary>
    /// With 2040 bits, features 1 to 2040 are valid for GetFlag and SetFlag; GetFeatureBits returns
    /// this same array, which is filled in place.
    /// </summary>
    private readonly System.Collections.BitArray featureBits;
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
    /// The dictionaries are created once and handed out by reference, so callers and the factory
    /// methods change them directly.
    /// </summary>
    private readonly Dictionary<string, object> properties;
    private readonly Dictionary<string, object> metadata;
    private readonly Dictionary<string, object> options;
    public LicenseInfo() {
        featureBits = new System.Collections.BitArray(2040);
        properties = new Dictionary<string, object>();
        metadata = new Dictionary<string, object>();
        options = new Dictionary<string, object>();
    }
    public DateTime? GetExpiryDate() {
        return expiryDate;
    }
    public void SetExpiryDate(DateTime? value) {
        expiryDate = value;
    }
    public System.Collections.BitArray GetFeatureBits() {
        return featureBits;
    }
    public bool? GetIsEvaluation() {
        return isEvaluation;
    }
    /// <summary>
    /// This bool? overload of SetExpiryDate writes isEvaluation.
    /// </summary>
    public void SetExpiryDate(bool? value) {
        isEvaluation = value;
    }
    public bool? GetIsSubscription() {
        return isSubscription;
    }
    public void SetIsSubscription(bool? value) {
        isSubscription = value;
    }
    public short? GetMaxExecutions() {
        return maxExecutions;
    }
    /// <summary>
    /// This short? overload of SetExpiryDate writes maxExecutions.
    /// </summary>
    public void SetExpiryDate(short? value) {
        maxExecutions = value;
    }
    public short? GetMaxInstances() {
        return maxInstances;
    }
    /// <summary>
    /// This short? overload of SetIsSubscription writes maxInstances.
    /// </summary>
    public void SetIsSubscription(short? value) {
        maxInstances = value;
    }
    public short? GetMaxRuntime() {
        return maxRuntime;
    }
    public void SetMaxRuntime(short? value) {
        maxRuntime = value;
    }
    public short? GetMaxCumulativeRuntime() {
        return maxCumulativeRuntime;
    }
    public void SetMaxCumulativeRuntime(short? value) {
        maxCumulativeRuntime = value;
    }
    public short? GetMaxUsageDays() {
        return maxUsageDays;
    }
    public void SetMaxUsageDays(short? value) {
        maxUsageDays = value;
    }
    public short? GetMaxUniqueUsageDays() {
        return maxUniqueUsageDays;
    }
    public void SetMaxUniqueUsageDays(short? value) {
        maxUniqueUsageDays = value;
    }
    public byte[] GetMachineCode() {
        return machineCode;
    }
    public void SetMachineCode(byte[] value) {
        machineCode = value;
    }
    public short? GetNumberOfUsers() {
        return numberOfUsers;
    }
    public void SetNumberOfUsers(short? value) {
        numberOfUsers = value;
    }
    public DateTime? GetSupportExpiryDate() {
        return supportExpiryDate;
    }
    /// <summary>
    /// This DateTime? overload of SetIsSubscription writes supportExpiryDate.
    /// </summary>
    public void SetIsSubscription(DateTime? value) {
        supportExpiryDate = value;
    }
    public Dictionary<string, object> GetProperties() {
        return properties;
    }
    public Dictionary<string, object> GetMetadata() {
        return metadata;
    }
    public Dictionary<string, object> GetOptions() {
        return options;
    }
    /// <summary>
    /// Reads only the bytes inside the segment, and the stream is disposed even if ReadObject
    /// throws. Optional values that are missing stay null, but id and dateGenerated are always
    /// parsed, so a missing one makes long.Parse throw.
    /// </summary>
    public static LicenseInfo Deserialize(global::System.ArraySegment<byte> data, out long licenseId, out DateTime generatedAt) {
        global::System.IO.MemoryStream stream;
        global::System.Object value;
        global::System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new global::System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(global::LicenseInfo.LicenseParameters));
        stream = new global::System.IO.MemoryStream(data.Array, data.Offset, data.Count);
        global::LicenseInfo.LicenseParameters parameters;
        try {
            parameters = (global::LicenseInfo.LicenseParameters)serializer.ReadObject((global::System.IO.Stream)stream);
        } finally {
            ((global::System.IDisposable)stream).Dispose();
        }
        licenseId = long.Parse(parameters.id, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
        // dateGenerated is a decimal tick count, parsed with the invariant culture and marked as
        // UTC; 0 gives DateTime.MinValue.
        generatedAt = new DateTime(long.Parse(parameters.dateGenerated, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture), global::System.DateTimeKind.Utc);
        global::LicenseInfo license = new LicenseInfo();
        if (parameters.dateExpires != null) {
            // Both date strings use the same resource format with RoundtripKind, so a time-zone
            // marker in the text decides the resulting DateTimeKind.
            license.SetExpiryDate(new DateTime?(DateTime.ParseExact(parameters.dateExpires, ResourceStrings2.GetString(-1955390040), (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.RoundtripKind)));
        }
        if (parameters.supportExpiryDate != null) {
            license.SetIsSubscription(new DateTime?(DateTime.ParseExact(parameters.supportExpiryDate, ResourceStrings2.GetString(-1955390040), (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.RoundtripKind)));
        }
        // Overload resolution by argument type sends these four calls to isEvaluation,
        // isSubscription, maxExecutions and maxInstances in turn.
        license.SetExpiryDate(parameters.isEvaluation);
        license.SetIsSubscription(parameters.isSubscription);
        license.SetExpiryDate(parameters.maxExecutions);
        license.SetIsSubscription(parameters.maxInstances);
        license.SetMaxRuntime(parameters.maxRuntime);
        license.SetMaxCumulativeRuntime(parameters.maxCumulativeRuntime);
        license.SetMaxUsageDays(parameters.maxUsageDays);
        license.SetMaxUniqueUsageDays(parameters.maxUniqueUsageDays);
        if (parameters.machineCode != null) {
            // Machine code arrives as Base64 text and is stored decoded, and invalid Base64 makes
            // Convert.FromBase64String throw.
            license.SetMachineCode(global::System.Convert.FromBase64String(parameters.machineCode));
        }
        license.SetNumberOfUsers(parameters.numberOfUsers);
        if (parameters.features != null) {
            ApplyFeatures(license.GetFeatureBits(), parameters.features);
        }
        if (parameters.userData != null) {
            // Reflection reads each public instance field declared on the user data type. Each
            // non-null value is stored under the field's name, overwriting any entry with that
            // key.
            foreach (FieldInfo field in typeof(global::LicenseInfo.LicenseParametersUserData).GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)) {
                value = field.GetValue(parameters.userData);
                if (value != null) {
                    license.GetProperties()[field.Name] = value;
                }
            }
        }
        return license;
    }
    public static LicenseInfo CreateDefault() {
        return CreateWithDefaults(LicenseEdition.Standard);
    }
    /// <summary>
    /// Only the properties dictionary is filled. Two values depend on whether the edition is
    /// Standard, and the last two keys get empty strings. Add throws on a duplicate key, so every
    /// resource key here must resolve to distinct text.
    /// </summary>
    internal static LicenseInfo CreateWithDefaults(LicenseEdition edition) {
        bool isStandard = edition == LicenseEdition.Standard;
        LicenseInfo license = new LicenseInfo();
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391431), (object)ResourceStrings2.GetString(-1955391445));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391468), (object)ResourceStrings2.GetString(-1955391484));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391367), (object)ResourceStrings2.GetString(-1955391378));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391389), (object)(isStandard ? ResourceStrings2.GetString(-1955391050) : ResourceStrings2.GetString(-1955391401)));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391076), (object)ResourceStrings2.GetString(-1955391090));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955390980), (object)ResourceStrings2.GetString(-1955390995));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391002), (object)ResourceStrings2.GetString(-1955391020));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391029), (object)ResourceStrings2.GetString(-1955391174));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391191), (object)ResourceStrings2.GetString(-1955391206));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391214), (object)(isStandard ? ResourceStrings2.GetString(-1955391139) : ResourceStrings2.GetString(-1955391105)));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391814), (object)ResourceStrings2.GetString(-1955391206));
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391831), (object)string.Empty);
        license.GetProperties().Add(ResourceStrings2.GetString(-1955391850), (object)string.Empty);
        return license;
    }
    /// <summary>
    /// The first element chooses the format for the whole list: strings of the form startByte,
    /// colon, Base64 mask, or numbers. An empty list changes nothing, and bits are only ever set,
    /// never cleared.
    /// </summary>
    private static void ApplyFeatures(System.Collections.BitArray bits, IEnumerable<object> features) {
        if (!features.Any<object>()) {
            return;
        }
        // Once the first element is a string, every element is cast to string, so a mixed list
        // throws InvalidCastException.
        if (features.First<object>() is string) {
            foreach (string entry in features) {
                int bit, startByte;
                // An entry without a colon gives -1 here, and Substring then throws.
                int separator = entry.IndexOf(':');
                startByte = int.Parse(entry.Substring(0, separator), (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
                byte[] mask = global::System.Convert.FromBase64String(entry.Substring(separator + 1));
                // The loop runs from bit startByte*8 up to the end of the mask or the end of the
                // bit array, whichever comes first. For example, startByte 2 with mask bytes
                // {0x05} checks bits 16 to 23, and since mask bits 0 and 2 are set, bits 16 and 18
                // become true.
                for (bit = startByte * 8; bit < System.Math.Min(startByte * 8 + mask.Length * 8, bits.Length); bit++) {
                    // Tests bit bit%8 of mask byte bit/8 - startByte, counting from the least
                    // significant bit.
                    if ((mask[bit / 8 - startByte] & 1 << bit % 8) != 0) {
                        bits[bit] = true;
                    }
                }
            }
        } else {
            foreach (object feature in features) {
                // Numeric features are 1-based, so feature 1 sets bit 0 and feature 2040 sets bit
                // 2039; 0 or anything above 2040 makes the BitArray indexer throw.
                int number = global::System.Convert.ToInt32(feature, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture);
                bits[number - 1] = true;
            }
        }
    }
    /// <summary>
    /// feature is 1-based and maps to bit feature - 1.
    /// </summary>
    public bool GetFlag(int feature) {
        return GetFeatureBits()[feature - 1];
    }
    public void SetFlag(int feature, bool value) {
        GetFeatureBits()[feature - 1] = value;
    }
    /// <summary>
    /// JSON contract for the license document, with member names used as JSON keys; nullable
    /// members stay null when their key is absent.
    /// </summary>
    [DataContract]
    private sealed class LicenseParameters {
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
        /// Holds either strings or numbers, and ApplyFeatures tells which from the first element.
        /// </summary>
        [DataMember]
        public object[] features;
        [DataMember]
        public LicenseInfo.LicenseParametersUserData userData;
        private LicenseParameters() {
        }
    }
    /// <summary>
    /// Each public field here is copied by reflection into the properties dictionary when non-null,
    /// so a new field becomes a new property key.
    /// </summary>
    [DataContract]
    private sealed class LicenseParametersUserData {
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
        private LicenseParametersUserData() {
        }
    }
}
