/*
 * Enumerates raw access widths, from a single bit to a long word.
 */
namespace WelveTia.Advanced
{
    using System;

    public enum PlcRawType
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord
    }
}
