using System;

namespace System.Reflection
{
	// BuildInfo looks this type up by its full name inside the assembly it inspects, so each
	// assembly carries its own copy (001's stands in its System/Reflection/DeviceTypeCode.cs).
	/// <summary>Holds information about the actual build of the assembly.</summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	[Preserve]
	internal sealed class AssemblyBuildInfoAttribute : Attribute
	{

		/// <summary>Initializes a new instance of the <see cref="AssemblyBuildInfoAttribute"/> class.</summary>
		/// <param name="buildDate">The unique timestamp of the build in UTC.</param>
		/// <param name="buildNumber">The build number of the assembly.</param>
		[Preserve]
		public AssemblyBuildInfoAttribute(string buildDate, int buildNumber)
		{
			// The "o" round-trip format with RoundtripKind keeps the string's UTC or offset kind.
			// Any other layout makes ParseExact throw FormatException, so construction of the
			// attribute fails.
			BuildDate = DateTime.ParseExact(buildDate, "o", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
			BuildNumber = buildNumber;
		}

		/// <summary>Initializes a new instance of the <see cref="AssemblyBuildInfoAttribute"/> class.</summary>
		/// <param name="buildDate">The unique timestamp of the build in UTC.</param>
		/// <param name="buildNumber">The build number of the assembly.</param>
		/// <param name="buildId">The unique identifier of the build consisting of alphanumeric characters and underscores.</param>
		[Preserve]
		public AssemblyBuildInfoAttribute(string buildDate, int buildNumber, string buildId)
			: this(buildDate, buildNumber)
		{
			BuildId = buildId;
		}

		/// <summary>Gets the unique timestamp of the build in UTC.</summary>
		[Preserve]
		public DateTime BuildDate
		{
			get;
		}

		/// <summary>Gets the build number of the assembly.</summary>
		[Preserve]
		public int BuildNumber
		{
			get;
		}

		/// <summary>Gets the unique identifier of the build consisting of alphanumeric characters and underscores.</summary>
		[Preserve]
		public string BuildId
		{
			// Null when the two-argument constructor was used.
			get;
		}

	}
}
