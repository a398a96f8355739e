/*
 * Plain mutable record of eleven public Int32 fields and no logic, which only stores values that
 * other code sets and reads.
 */
using System;

namespace WelveTia
{
    #region IPS7_WR_MULTI_Cls
    public class IPS7_WR_MULTI
    {
        public Int32 DataArea;
        public Int32 DataType;
        public Int32 DBNr;

        public Int32 Cnt;
        public Int32 Start;
        public Int32 StartBit;

        public Int32 PcDataType;
        public Int32 Result;

        public Int32 UserData_0;
        public Int32 UserData_1;
        public Int32 DataIndex;

        public IPS7_WR_MULTI()
        {
        }
    }
    #endregion // IPS7_WR_MULTI_Cls
}
