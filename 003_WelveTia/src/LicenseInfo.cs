/*
 * Holds the decoded terms of a license: optional expiry and support-expiry dates, evaluation and
 * subscription flags, nullable short limits, a machine code, a user count, a 2040-bit feature set
 * and three string-keyed dictionaries. Deserialize reads a JSON payload into the private
 * LicensePayload contract through DataContractJsonSerializer. It then converts the payload's
 * strings into dates, bytes and feature bits, and copies non-null customer fields into the
 * properties dictionary by reflection. CreateForMode builds an instance without any JSON, filling
 * properties with fixed resolved strings. Feature numbers are 1-based at the public methods and
 * 0-based inside the BitArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

[Preserve]
internal sealed class LicenseInfo
{
	public LicenseInfo()
	{
		// 2040 bits cover feature numbers 1 through 2040; IsFeatureEnabled and SetFeatureEnabled
		// throw ArgumentOutOfRangeException for any number outside that range.
		this.featureBits = new BitArray(2040);
		this.properties = new Dictionary<string, object>();
		this.tags = new Dictionary<string, object>();
		this.metadata = new Dictionary<string, object>();
	}

	public DateTime? GetExpiresOn()
	{
		return this.expiresOn;
	}

	public void SetExpiresOn(DateTime? value)
	{
		this.expiresOn = value;
	}

	/// <summary>
	/// Returns the live BitArray, so callers change this instance's features directly; Deserialize
	/// relies on this when it hands the array to ApplyFeatures.
	/// </summary>
	public BitArray GetFeatureBits()
	{
		return this.featureBits;
	}

	public bool? GetIsEvaluation()
	{
		return this.isEvaluation;
	}

	public void SetIsEvaluation(bool? value)
	{
		this.isEvaluation = value;
	}

	public bool? GetIsSubscription()
	{
		return this.isSubscription;
	}

	public void SetIsSubscription(bool? value)
	{
		this.isSubscription = value;
	}

	public short? GetMaxExecutions()
	{
		return this.maxExecutions;
	}

	public void SetMaxExecutions(short? value)
	{
		this.maxExecutions = value;
	}

	public short? GetMaxInstances()
	{
		return this.maxInstances;
	}

	public void SetMaxInstances(short? value)
	{
		this.maxInstances = value;
	}

	public short? GetMaxRuntime()
	{
		return this.maxRuntime;
	}

	public void SetMaxRuntime(short? value)
	{
		this.maxRuntime = value;
	}

	public short? GetMaxCumulativeRuntime()
	{
		return this.maxCumulativeRuntime;
	}

	public void SetMaxCumulativeRuntime(short? value)
	{
		this.maxCumulativeRuntime = value;
	}

	public short? GetMaxUsageDays()
	{
		return this.maxUsageDays;
	}

	public void SetMaxUsageDays(short? value)
	{
		this.maxUsageDays = value;
	}

	public short? GetMaxUniqueUsageDays()
	{
		return this.maxUniqueUsageDays;
	}

	public void SetMaxUniqueUsageDays(short? value)
	{
		this.maxUniqueUsageDays = value;
	}

	public byte[] GetMachineCode()
	{
		return this.machineCode;
	}

	public void SetMachineCode(byte[] value)
	{
		this.machineCode = value;
	}

	public short? GetNumberOfUsers()
	{
		return this.numberOfUsers;
	}

	public void SetNumberOfUsers(short? value)
	{
		this.numberOfUsers = value;
	}

	public DateTime? GetSupportExpiryDate()
	{
		return this.supportExpiryDate;
	}

	public void SetSupportExpiryDate(DateTime? value)
	{
		this.supportExpiryDate = value;
	}

	/// <summary>
	/// The dictionaries are returned by reference and are the only way to fill them, since the
	/// fields are readonly and created once in the constructor.
	/// </summary>
	public Dictionary<string, object> GetProperties()
	{
		return this.properties;
	}

	public Dictionary<string, object> GetTags()
	{
		return this.tags;
	}

	public Dictionary<string, object> GetMetadata()
	{
		return this.metadata;
	}

	/// <summary>
	/// Reads only the segment's bytes, from Offset for Count bytes. id and dateGenerated must be
	/// present, because long.Parse throws on null; dateGenerated is a tick count taken as UTC.
	/// </summary>
	public static LicenseInfo Deserialize(ArraySegment<byte> data, out long id, out DateTime generatedOn)
	{
		LicenseInfo result;
		using (MemoryStream memoryStream = new MemoryStream(data.Array, data.Offset, data.Count))
		{
			LicenseInfo.LicensePayload val = (LicenseInfo.LicensePayload)new DataContractJsonSerializer(typeof(LicenseInfo.LicensePayload)).ReadObject(memoryStream);
			id = long.Parse(val.id, CultureInfo.InvariantCulture);
			generatedOn = new DateTime(long.Parse(val.dateGenerated, CultureInfo.InvariantCulture), DateTimeKind.Utc);
			LicenseInfo info = new LicenseInfo();
			// Both expiry strings use the same resolved exact format with RoundtripKind, so a zone
			// marker in the text decides the resulting Kind. A null field leaves the value null,
			// while text that does not match the format throws FormatException.
			if (val.dateExpires != null)
			{
				info.SetExpiresOn(new DateTime?(DateTime.ParseExact(val.dateExpires, StringResolver.GetString(1596904912), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)));
			}
			if (val.supportExpiryDate != null)
			{
				info.SetSupportExpiryDate(new DateTime?(DateTime.ParseExact(val.supportExpiryDate, StringResolver.GetString(1596904912), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)));
			}
			// Limits copy straight across, so a member absent from the JSON stays null rather than
			// becoming zero.
			info.SetIsEvaluation(val.isEvaluation);
			info.SetIsSubscription(val.isSubscription);
			info.SetMaxExecutions(val.maxExecutions);
			info.SetMaxInstances(val.maxInstances);
			info.SetMaxRuntime(val.maxRuntime);
			info.SetMaxCumulativeRuntime(val.maxCumulativeRuntime);
			info.SetMaxUsageDays(val.maxUsageDays);
			info.SetMaxUniqueUsageDays(val.maxUniqueUsageDays);
			// The machine code travels as Base64, and invalid Base64 throws FormatException.
			string text = val.machineCode;
			if (text != null)
			{
				info.SetMachineCode(Convert.FromBase64String(text));
			}
			info.SetNumberOfUsers(val.numberOfUsers);
			object[] array = val.features;
			if (array != null)
			{
				LicenseInfo.ApplyFeatures(info.GetFeatureBits(), array);
			}
			// Each non-null public instance field of CustomerDetails is stored under its field
			// name. For example, a payload with only Email set yields one properties entry keyed
			// "Email"; null fields add no key.
			LicenseInfo.CustomerDetails userData = val.userData;
			if (userData != null)
			{
				foreach (FieldInfo fieldInfo in typeof(LicenseInfo.CustomerDetails).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					object value = fieldInfo.GetValue(userData);
					if (value != null)
					{
						info.GetProperties()[fieldInfo.Name] = value;
					}
				}
			}
			result = info;
		}
		return result;
	}

	/// <summary>
	/// default(LicenseMode) is the enum's zero value, so this is CreateForMode with the flag below
	/// true.
	/// </summary>
	public static LicenseInfo CreateDefault()
	{
		return LicenseInfo.CreateForMode(default(LicenseMode));
	}

	internal static LicenseInfo CreateForMode(LicenseMode mode)
	{
		// The flag only chooses between two resolved values for two of the keys; every other entry
		// is the same for each mode.
		bool flag = mode == default(LicenseMode);
		LicenseInfo info = new LicenseInfo();
		// Uses Add, so two keys resolving to the same string would throw ArgumentException.
		info.GetProperties().Add(StringResolver.GetString(1596904001), StringResolver.GetString(1596904023));
		info.GetProperties().Add(StringResolver.GetString(1596904036), StringResolver.GetString(1596904052));
		info.GetProperties().Add(StringResolver.GetString(1596903809), StringResolver.GetString(1596903826));
		info.GetProperties().Add(StringResolver.GetString(1596903855), flag ? StringResolver.GetString(1596903898) : StringResolver.GetString(1596903867));
		info.GetProperties().Add(StringResolver.GetString(1596903916), StringResolver.GetString(1596903922));
		info.GetProperties().Add(StringResolver.GetString(1596903692), StringResolver.GetString(1596903709));
		info.GetProperties().Add(StringResolver.GetString(1596903722), StringResolver.GetString(1596903716));
		info.GetProperties().Add(StringResolver.GetString(1596903735), StringResolver.GetString(1596903750));
		info.GetProperties().Add(StringResolver.GetString(1596903761), StringResolver.GetString(1596903782));
		info.GetProperties().Add(StringResolver.GetString(1596903806), flag ? StringResolver.GetString(1596903597) : StringResolver.GetString(1596903555));
		info.GetProperties().Add(StringResolver.GetString(1596903622), StringResolver.GetString(1596903782));
		info.GetProperties().Add(StringResolver.GetString(1596903633), string.Empty);
		info.GetProperties().Add(StringResolver.GetString(1596903674), string.Empty);
		return info;
	}

	/// <summary>
	/// The type of the first element alone picks the encoding. Strings shaped "byteOffset:base64"
	/// OR whole bytes into the bits; numbers each set one 1-based feature. Bits are only ever set,
	/// never cleared, and an empty sequence does nothing.
	/// </summary>
	private static void ApplyFeatures(BitArray bits, IEnumerable<object> features)
	{
		if (Enumerable.Any<object>(features))
		{
			if (Enumerable.First<object>(features) is string)
			{
				foreach (object obj in features)
				{
					string s = (string)obj;
					// Example: "2:Aw==" gives offset 2 and bytes {0x03}, so i runs 16 to 23. Bits
					// 16 and 17 are set because byte 0 has its two low bits on, low bit first.
					// Math.Min clips bits past bits.Length. A string with no colon makes IndexOf
					// return -1, and Substring then throws.
					int num = s.IndexOf(':');
					int num2 = int.Parse(s.Substring(0, num), CultureInfo.InvariantCulture);
					byte[] array = Convert.FromBase64String(s.Substring(num + 1));
					for (int i = num2 * 8; i < Math.Min(num2 * 8 + array.Length * 8, bits.Length); i++)
					{
						if ((array[i / 8 - num2] & (byte)(1 << i % 8)) != 0)
						{
							bits[i] = true;
						}
					}
				}
				return;
			}
			// A number such as 5 sets bits[4]; a 0 or a value above 2040 throws.
			foreach (object value in features)
			{
				int index = Convert.ToInt32(value, CultureInfo.InvariantCulture) - 1;
				bits[index] = true;
			}
		}
	}

	/// <summary>
	/// feature 1 reads bits[0].
	/// </summary>
	public bool IsFeatureEnabled(int feature)
	{
		return this.GetFeatureBits()[feature - 1];
	}

	public void SetFeatureEnabled(int feature, bool enabled)
	{
		this.GetFeatureBits()[feature - 1] = enabled;
	}

	private DateTime? expiresOn;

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

	private readonly Dictionary<string, object> properties;

	private readonly Dictionary<string, object> tags;

	private readonly Dictionary<string, object> metadata;

	/// <summary>
	/// Private JSON contract whose member names are the JSON keys; features is object[] so that
	/// both encodings ApplyFeatures handles can deserialize into it.
	/// </summary>
	[DataContract]
	private sealed class LicensePayload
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

		[DataMember]
		public object[] features;

		[DataMember]
		public LicenseInfo.CustomerDetails userData;

		private LicensePayload()
		{
		}
	}

	[DataContract]
	private sealed class CustomerDetails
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

		private CustomerDetails()
		{
		}
	}
}
