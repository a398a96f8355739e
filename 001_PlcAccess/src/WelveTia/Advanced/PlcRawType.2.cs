/*
 * Lists raw data widths from a single bit up to LWord, numbered 0 to 4.
 */
namespace WelveTia.Advanced
{
    internal enum PlcRawType
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord
    }
}
