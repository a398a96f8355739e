/*
 * Internal enum of raw sizes, implicitly numbered from Bit as 0 to LWord as 4.
 */
namespace Welrator.Advanced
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
