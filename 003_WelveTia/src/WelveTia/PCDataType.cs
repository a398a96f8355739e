namespace WelveTia
{
    /// <summary>
    /// Host-side numeric types values are converted to or from.
    /// </summary>
    public enum PCDataType
    {
        BYTE,
        WORD16,
        INT16,
        WORD32,
        INT32,
        FLOAT,
        DOUBLE,
        STRING,
        INT64,
        UINT64
    }

}
