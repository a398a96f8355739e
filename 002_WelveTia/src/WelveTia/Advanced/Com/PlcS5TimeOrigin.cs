/*
 * COM enum of four S5Time origins, implicitly numbered from TenMilliseconds as 0 to TenSeconds as
 * 3.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("D25F82E2-9142-4E4C-B7DF-94A21519B461")]
    [ComVisible(true)]
    public enum PlcS5TimeOrigin
    {
        TenMilliseconds,
        OneHundredMilliseconds,
        OneSecond,
        TenSeconds
    }
}
