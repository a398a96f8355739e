namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Element type codes; Object is fixed at 100, apart from the sequence.
    /// </summary>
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

        String,

        LInt,

        LWord,

        LReal,

        DateTimeLong,

        /// <summary>
        /// Gap keeps structured types away from primitive codes.
        /// </summary>
        Object = 100
    }
}
