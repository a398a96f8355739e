/*
 * Records the licence, build time and version label of an assembly. Create builds the stamp from
 * the assembly that holds a given type.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PlcAccess
{
    [Preserve]
    internal struct BuildStamp
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LicenseInfo license;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DateTime timestamp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string version;

        public BuildStamp(LicenseInfo license, DateTime timestamp, string version)
        {
            this.license = license;
            this.timestamp = timestamp;
            this.version = version;
        }

        public readonly LicenseInfo GetSource()
        {
            return license;
        }

        public readonly DateTime GetTimestamp()
        {
            return timestamp;
        }

        public readonly string GetVersion()
        {
            return version;
        }

        public static BuildStamp Create<T>(LicenseInfo license)
        {
            Guard2.EnsureNotNull(license, StringResources.GetString(-1445224963), false);
            AssemblyInfo info = new AssemblyInfo(typeof(T).Assembly);
            // The build date falls back to the current local time. The label falls back to the
            // title plus the build number in invariant culture, so title "A" and build 12 give
            // "A12". A missing build number leaves just the title, because ?. yields null and
            // concatenation treats null as empty.
            return new BuildStamp(license, info.BuildDate() ?? DateTime.Now, info.BuildLabel() ?? (info.Title() + info.BuildNumber()?.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
