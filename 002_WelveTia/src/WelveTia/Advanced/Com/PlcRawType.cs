/*
 * COM enum of raw sizes, implicitly numbered from Bit as 0 to DWord as 3.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("A3DD1BEF-99AE-4B4E-9BF1-B1B40DAFE690")]
    [ComVisible(true)]
    public enum PlcRawType
    {
        Bit,
        Byte,
        Word,
        DWord
    }
}
