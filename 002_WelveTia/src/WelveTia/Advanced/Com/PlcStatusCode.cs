/*
 * COM enum of status codes with explicit values, where only NoError 0, Success 1 and NoData 2 are
 * non-negative and every other code is negative. Because each number is explicit, members may be
 * reordered freely, but changing a value changes what COM clients receive.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("B266BBAB-60AC-4D34-879F-72961F561A11")]
    [ComVisible(true)]
    public enum PlcStatusCode
    {
        AccessMode = -10,
        AlreadyOpened = -21,
        BadDataCount = -32,
        BadDataType = -30,
        CpuNotFound = -6,
        DemoOver = -100,
        General = -5,
        MemoryError = -8,
        NoData = 2,
        NoError = 0,
        Success = 1,
        NoResource = -2,
        NotYetProcessed = -88,
        PcBufferSize = -20,
        PcS7DataTypeBadRelation = -31,
        RangeError = -9,
        ReferenceNotOpen = -3,
        SocketError = -7,
        NoBitArraySupport = -33,
        Timeout = -1,
        TypeNotSupported = -11,
        BadReference = -99
    }
}
