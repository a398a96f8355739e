namespace WelveTia.Advanced
{
    /// <summary>
    /// Zero is no error; positives are informational; negatives are failures.
    /// </summary>
    public enum PlcStatusCode
    {

        AccessMode = -10,

        AlreadyOpened = -21,

        BadDataCount = -32,

        BadDataType = -30,

        BlockNotFound = -34,

        CpuNotFound = -6,

        /// <summary>
        /// -100 reports that the evaluation period has ended.
        /// </summary>
        DemoOver = -100,

        General = -5,

        MemoryError = -8,

        /// <summary>
        /// Positive 2: the call completed but returned no data.
        /// </summary>
        NoData = 2,

        NoError = 0,

        Success = 1,

        NoResource = -2,

        /// <summary>
        /// -88: the request has not been processed yet.
        /// </summary>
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
