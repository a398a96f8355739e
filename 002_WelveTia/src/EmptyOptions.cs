/*
 * Null-object settings provider that reports no content, no access, no name and no product
 * information. It is never valid, and its status flags are the base flags plus Empty.
 */
using System;
using System.Collections.Generic;

[System.Reflection.Preserve]
internal sealed class EmptyOptions : StateProviderBase
{
    public EmptyOptions()
    {
    }

    public override long GetLength()
    {
        return 0L;
    }

    public override bool IsReadable()
    {
        return false;
    }

    public override bool IsWritable()
    {
        return false;
    }

    public override LicenseKind GetEndpointType()
    {
        return LicenseKind.None;
    }

    public override string GetName()
    {
        return string.Empty;
    }

    public override DateTime GetTimestamp()
    {
        return DateTime.MinValue;
    }

    public override ProductInfo GetConfigValues()
    {
        // Callers receive no ProductInfo from this provider and must handle the null.
        return null;
    }

    public override LicenseStatus GetStatusFlags()
    {
        return base.GetStatusFlags() | LicenseStatus.Empty;
    }

    public override IEnumerable<byte[]> GetChunks()
    {
        // Returns an empty array rather than null, so enumerating the chunks runs zero times.
        return Array.Empty<byte[]>();
    }

    public override bool IsValid()
    {
        return false;
    }
}
