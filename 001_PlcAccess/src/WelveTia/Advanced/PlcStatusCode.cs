/*
 * NoError 0, Success 1 and NoData 2 are the only non-negative codes; every other member is
 * negative. Members are not in numeric order, so each code is fixed by its explicit value.
 */
namespace WelveTia.Advanced
{
    internal enum PlcStatusCode
    {
        AccessMode = -10,
        AlreadyOpened = -21,
        BadDataCount = -32,
        BadDataType = -30,
        BlockNotFound = -34,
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
