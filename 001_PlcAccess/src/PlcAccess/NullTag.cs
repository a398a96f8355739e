/*
 * Acts as a placeholder tag that returns fixed empty results. It can't be read or written, reports
 * zero ticks, an empty name, DateTime.MinValue as its timestamp, a null rule, a default data type
 * and no chunks. Its flags add Empty to whatever the base class reports.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
namespace PlcAccess
{
    [Preserve]
    internal sealed class NullTag : TagBase
    {
        public NullTag()
        {
        }
        public override long GetTicks()
        {
            return 0L;
        }
        public override bool CanRead()
        {
            return false;
        }
        public override bool CanWrite()
        {
            return false;
        }
        public override LicenseKind GetDataType()
        {
            return default(LicenseKind);
        }
        public override string GetName()
        {
            return string.Empty;
        }
        public override DateTime GetTimestamp()
        {
            return DateTime.MinValue;
        }
        public override ModuleMetadata GetRule()
        {
            return null;
        }
        public override LicenseStatus GetFlags()
        {
            // The base flags are kept and Empty is added, so callers that test for Empty can
            // recognize this placeholder.
            return base.GetFlags() | LicenseStatus.Empty;
        }
        public override IEnumerable<byte[]> GetChunks()
        {
            // Returns an empty sequence rather than null, so callers can enumerate it directly.
            return Array.Empty<byte[]>();
        }
        public override bool IsTransient()
        {
            return false;
        }
    }
}
