/*
 * Raw data widths from Bit to LWord, numbered 0 to 4 in order.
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
