using System;
using System.Globalization;

namespace WelveTia
{
    #region IPS7_RQ_MULTI_Cls
    /// <summary>
    /// One entry of a multi-read request, the read counterpart of IPS7_WR_MULTI. The request fields
    /// are those of the write entry; DataBuf receives the values read, already converted to the PC
    /// type, and RealDataBytes is their byte count.
    /// </summary>
    public class IPS7_RQ_MULTI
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

        public Int32 RealDataBytes;
        public Byte[] DataBuf = new Byte[0];

        public IPS7_RQ_MULTI()
        {
        }

        /// <summary>
        /// The area, block, start byte and bit first, then count, S7 and PC type and result.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}.{3}, {4}, {5}, {6}, {7}",
                (char)DataArea, DBNr, Start, StartBit, Cnt, DataType, PcDataType, Result);
        }
    }
    #endregion // IPS7_RQ_MULTI_Cls
}
