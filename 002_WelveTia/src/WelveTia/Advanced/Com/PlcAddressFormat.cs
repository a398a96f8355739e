/*
 * COM enum of two address formats, FullQualified as 0 and Reduced as 1.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("56C13F88-D19E-4012-BE7A-FF616DACBF14")]
    [ComVisible(true)]
    public enum PlcAddressFormat
    {
        FullQualified,
        Reduced
    }
}
