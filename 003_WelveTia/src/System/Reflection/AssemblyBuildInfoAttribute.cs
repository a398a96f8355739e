/*
 * Assembly-level attribute holding a build timestamp, a build number and an optional build id,
 * each marked with Preserve.
 */
using System.CodeDom.Compiler;
using System.Globalization;

namespace System.Reflection
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    [Preserve]
    internal sealed class AssemblyBuildInfoAttribute : Attribute
    {
        [Preserve]
        public AssemblyBuildInfoAttribute(string buildDate, int buildNumber)
        {
            // The text must match this exact pattern, with seven fraction digits and a literal Z,
            // in the invariant culture, or ParseExact throws FormatException.
            BuildDate = DateTime.ParseExact(buildDate, "yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffff'Z'",
                CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            BuildNumber = buildNumber;
        }

        [Preserve]
        public AssemblyBuildInfoAttribute(string buildDate, int buildNumber, string buildId)
            : this(buildDate, buildNumber)
        {
            BuildId = buildId;
        }

        [Preserve]
        public DateTime BuildDate { get; }

        [Preserve]
        public int BuildNumber { get; }

        [Preserve]
        public string BuildId { get; }
    }
}
