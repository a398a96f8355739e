/*
 * COM enum of sixteen type codes, implicitly numbered from Empty as 0 to String as 15, so
 * inserting a member renumbers every later one.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("38FF9585-6CC6-4565-95CF-C186304D488A")]
    [ComVisible(true)]
    public enum PlcTypeCode
    {
        Empty,
        Bool,
        Byte,
        Char,
        Int,
        Word,
        DInt,
        DWord,
        Real,
        Double,
        Date,
        Time,
        TimeOfDay,
        S5Time,
        DateTime,
        String
    }
}
