namespace WelveTia
{
  using System;
  using System.Diagnostics;

  /// <summary>
  /// One entry of a batched write, the counterpart of IPS7RdMulti. The setup overloads describe
  /// where to write and keep the values in the PC type they are given in; the sender converts them
  /// to the S7 type and stores its status in Result.
  /// </summary>
  [CLSCompliant(false)]
  public class IPS7WrMulti
  {
    #region Internal Variables
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IPS7_WR_MULTI request;
    /// <summary>
    /// The values to write, Cnt elements of the PC type, laid out as IPS7RdMulti.GetData hands
    /// them out.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte[] data;
    #endregion Internal variables

    #region Ctor
    public IPS7WrMulti()
    {
      this.request = new IPS7_WR_MULTI();
      // -1 marks "not yet written" until the sender stores its status.
      this.request.Result = -1;
      this.data = new byte[0];
    }
    #endregion ctor

    #region Internal
    private int SetData(char DataArea, int DBNr, int Cnt, int Start, int StartBit, int S7DataType, PCDataType PCDataType, Array Buf)
    {
      request.DataArea = DataArea;
      request.DataType = S7DataType;
      request.DBNr = DBNr;
      request.Cnt = Cnt;
      request.Start = Start;
      request.StartBit = StartBit;
      request.PcDataType = (int)PCDataType;
      data = new byte[IPS7RdMulti.PCDtSize[(int)PCDataType] * Cnt];
      // As in the read overloads, an array shorter than Cnt gives -20.
      if (Buf.GetLength(0) < Cnt)
        return -20;
      Buffer.BlockCopy(Buf, 0, data, 0, data.Length);
      return 0;
    }
    #endregion Internal

    #region Write Setup Overloads
    // The S7 type codes are those of IPS7RdMulti: 0 bit, 1 byte, 2 word, 3 int, 4 dword, 5 dint,
    // 6 real, 9 string, 10 64-bit integer, 11 unsigned 64-bit integer, 12 lreal.
    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, byte[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, StartBit, 0, PCDataType.BYTE, Buf);
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, byte[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 1, PCDataType.BYTE, Buf);
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, char[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 1, PCDataType.INT16, Buf);
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ushort[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 2, PCDataType.WORD16, Buf);
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, short[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 3, PCDataType.INT16, Buf);
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 4, PCDataType.INT32, Buf);
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 4, PCDataType.WORD32, Buf);
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 5, PCDataType.INT32, Buf);
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, long[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 10, PCDataType.INT64, Buf);
    }

    public int UInt64(char DataArea, int DBNr, int Start, int Cnt, ulong[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 11, PCDataType.UINT64, Buf);
    }

    public int Real(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 6, PCDataType.FLOAT, Buf);
    }

    public int Real(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 6, PCDataType.DOUBLE, Buf);
    }

    public int LReal(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      return SetData(DataArea, DBNr, Cnt, Start, 0, 12, PCDataType.DOUBLE, Buf);
    }

    /// <summary>
    /// Writes the characters of Buf as one byte each (codes 0 to 255), as IPS7RdMulti reads them.
    /// </summary>
    public int String(char DataArea, int DBNr, int Start, string Buf)
    {
      byte[] bytes = new byte[Buf == null ? 0 : Buf.Length];
      for (int i = 0; i < bytes.Length; i++)
        bytes[i] = (byte)Buf[i];
      return SetData(DataArea, DBNr, bytes.Length, Start, 0, 9, PCDataType.STRING, bytes);
    }
    #endregion

    #region Properties
    /// <summary>
    /// The sender's status for this entry: 0 when written.
    /// </summary>
    public int Result
    {
      get { return this.request.Result; }
      set { this.request.Result = value; }
    }
    #endregion
  } // class IPS7WrMulti
} // namespace WelveTia
