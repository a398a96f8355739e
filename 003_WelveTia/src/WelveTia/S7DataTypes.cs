namespace WelveTia
{
    using System;

    /// <summary>
    /// Integer data-type codes, 0 for bit up to 12 for 64-bit real.
    /// </summary>
    public struct S7DataTypes
    {
        public const Int32 IPS7_BIT = 0;
        public const Int32 IPS7_BYTE = 1;
        public const Int32 IPS7_WORD = 2;
        public const Int32 IPS7_INT = 3;
        public const Int32 IPS7_DWORD = 4;
        public const Int32 IPS7_DINT = 5;
        public const Int32 IPS7_REAL = 6;
        public const Int32 IPS7_TIMER = 7;
        public const Int32 IPS7_COUNTER = 8;
        /// <summary>
        /// STRING sits between COUNTER and the 64-bit types; codes are not ordered by width.
        /// </summary>
        public const Int32 IPS7_STRING = 9;
        public const Int32 IPS7_LINT = 10;
        public const Int32 IPS7_ULINT = 11;
        public const Int32 IPS7_LREAL = 12;
    }

}
