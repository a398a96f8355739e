/*
 * Describes one read of PLC data and copies the received bytes into caller buffers of many element
 * types. A setup call such as Bit, Byte, Word, Real, Timer or String chooses a fixed S7 type code
 * and a PC data type. It stores area, block number, start, bit, count and the derived byte count
 * RealDataBytes in the shared request object. Once request.Result is 0 and request.DataBuf holds
 * the received bytes, a GetData overload copies RealDataBytes bytes into the caller's variable or
 * array, or builds a string. Setup must therefore come before GetData, and each setup call
 * overwrites every parameter stored by the previous one.
 */
namespace WelveTia
{
  using System;
  using System.Diagnostics;
  using WelveTia.Advanced;

  /// <summary>
  /// The public surface takes and returns sbyte, ushort, uint and ulong, which are not
  /// CLS-compliant types, so the class is marked non-compliant.
  /// </summary>
  [CLSCompliant(false)]
  public class IPS7RdMulti
  {
    #region Internal Variables
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IPS7_RQ_MULTI request;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int lastError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int spare;
    #endregion Internal variables

    #region Ctor
    public IPS7RdMulti()
    {
      // The request object is created once per instance and reused by every later setup call;
      // SetData only overwrites its fields.
      this.request = new IPS7_RQ_MULTI();
      // Result -1 makes every GetData overload return -1 without copying anything until a Result
      // of 0 is stored, through the Result property or through the request field.
      this.request.Result = -1;
      this.lastError = 0;
      // With RealDataBytes 0, a copy made before any setup call would move no bytes.
      this.request.RealDataBytes = 0;
    }
    #endregion ctor

    #region Internal 
    /// <summary>
    /// Element width in bytes for each PC data type, indexed by the type's integer value, so the
    /// enum's values must stay within 0 to 9 and in this order. SetData multiplies the width by Cnt
    /// to get RealDataBytes.
    /// </summary>
    internal static readonly int[] PCDtSize = { 1, 2, 2, 4, 4, 4, 8, 1, 8, 8 };
    private static string GetStrVal( byte[] array )
    {
      // The length defaults to the whole array, which is used when the data holds no zero byte.
      int len = array.Length;
      // The first zero byte ends the text, so a terminated value inside a larger buffer yields
      // only its characters. Example: bytes 65 66 0 67 give index 2, length 2, and the string
      // "AB"; the 67 is ignored.
      int index = Array.IndexOf( array, (byte) 0 );
      if (index >= 0)
        len = index;
      char[] res = new char[ len ];
      for (int i = 0; i < len; i++)
        res[i] = (char) array[i];
      return new string( res );
    }
    #endregion Internal

    #region Public
    #region AreaType ConvertType pw
    /// <summary>
    /// Stores all read parameters in request; the only derived value is RealDataBytes, the PCDtSize
    /// width of the PC type times Cnt. Example: a PC type whose integer value is 3 has width 4, so
    /// Cnt 5 gives 20 bytes. This count later sets both the GetData copy length and the array size
    /// check. A PC type value outside 0 to 9 throws IndexOutOfRangeException at the last line,
    /// after the other request fields have already been overwritten.
    /// </summary>
    public void SetData(char DataArea, int DBNr, int Cnt, int Start, int StartBit, int S7DataType, PCDataType PCDataType)
    {
      request.DataArea = DataArea;
      request.DataType = S7DataType;
      request.DBNr = DBNr;
      request.Cnt = Cnt;
      request.Start = Start;
      request.StartBit = StartBit;
      request.PcDataType = (int)PCDataType;
      // RealDataBytes is the only value here computed rather than copied.
      request.RealDataBytes = PCDtSize[(int)PCDataType] * Cnt;
     }
    private void SetDataInternal( // only internal for everything ...
       char DataArea, int DBNr, int Cnt, int Start,
       int StartBit, int S7DataType, PCDataType PCDataType)
    {
      // Forwards all arguments unchanged; every private wrapper below goes through this one path
      // to SetData.
      SetData(DataArea, DBNr, Cnt, Start, StartBit, S7DataType, PCDataType);
    }
    // Set the Datatype for a Bit
    private void SetData08(char DataArea, int DBNr, int Cnt, int Start, int StartBit, PCDataType PCDataType)
    {
      // The bit wrapper is the only one that passes the caller's StartBit on; it uses S7 type code
      // 0.
      SetDataInternal(DataArea, DBNr, Cnt, Start, StartBit, 0, PCDataType);
    }
    private void SetData8(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // This wrapper and the ones after it pass StartBit 0 and each hard-code one S7 type code,
      // here 1. A public setup method chooses the code by choosing its wrapper.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 1, PCDataType);
    }
    private void SetData16(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 2 is used by the Word setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 2, PCDataType);
    }
    private void SetData16_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 3 is used by the Int16 setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 3, PCDataType);
    }
    private void SetData32(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 4 is used by the DWord setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 4, PCDataType);
    }
    private void SetData32_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 5 is used by the Int32 setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 5, PCDataType);
    }
    private void SetData32F_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 6 is used by the Real setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 6, PCDataType);
    }
    private void SetData64(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 11 is reached only from the UInt64 setups, while Int64 goes through SetData64_ with
      // code 10.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 11, PCDataType);
    }
    private void SetData64_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 10 is used by every Int64 overload, including those that deliver float or double on
      // the PC side.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 10, PCDataType);
    }
    private void SetData64F_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 12 is used by the LReal setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 12, PCDataType);
    }
    // Set the Datatype for the Timer
    private void SetDataTmr_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 7 is used by the Timer setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 7, PCDataType);
    }
    // Set the Datatype for the Counter
    private void SetDataCntr_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 8 is used by the Counter setups.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 8, PCDataType);
    }
    // Set the Datatype for the String
    private void SetDataStr_(char DataArea, int DBNr, int Cnt, int Start, PCDataType PCDataType)
    {
      // Code 9 is used by String, which passes Cnt + 1 as the count.
      SetDataInternal(DataArea, DBNr, Cnt, Start, 0, 9, PCDataType);
    }
    #endregion

    #region CopyBytes
    /// <summary>
    /// Copies cnt bytes from the first pointer to the second and stays correct when the two ranges
    /// overlap. When the pointers are equal, or cnt is 0, nothing is written.
    /// </summary>
    internal unsafe void CopyBytes(void* src, void* dst, int cnt)
    // same as (memmove((void*)dst, (void*)src, cnt);)
    {
      unsafe
      {
        byte* psrc = (byte*) src;
        byte* pdst = (byte*) dst;
        // When the source lies above the destination, a forward copy reads each source byte before
        // any write can reach it.
        if (psrc > pdst)
        {
          while (cnt-- != 0) *pdst++ = *psrc++;
        }
        else if (psrc < pdst)
        {
          // When the source lies below the destination, copying starts from the end. Example:
          // source at 100, destination at 102, cnt 4: byte 103 goes to 105 first, then 102 to 104,
          // so bytes 102 and 103 are read before they are overwritten.
          for (psrc += cnt, pdst += cnt; cnt-- != 0; )
            *--pdst = *--psrc;
        }
      }
    }
    #endregion CopyBytes

    #region Read
    #region DataBuf
    /// <summary>
    /// Copies the received bytes into the storage starting at the referenced byte and returns
    /// Result. Unlike the array overloads, no length comparison is made; RealDataBytes bytes are
    /// written starting at that variable's address.
    /// </summary>
    public unsafe int GetData(ref byte Buf)
    {
      // A non-zero Result, including the initial -1, is returned as it is and nothing is copied.
      if (request.Result == 0)
        unsafe
        {
          // Both pins keep the garbage collector from moving the buffers while raw pointers to
          // them are in use.
          fixed (byte* dst = &request.DataBuf[0])
          fixed (byte* src = &Buf)
          {
            // Despite the local names, the data flows from request.DataBuf, the first argument,
            // into the caller's storage, the second argument, because CopyBytes copies from its
            // first pointer to its second.
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    
    /// <summary>
    /// Array version: the size check compares bytes, and a byte array's Length is already its byte
    /// count.
    /// </summary>
    public unsafe int GetData(byte[] Buf)
    {
      // The size check runs only on success, so a failed read returns its own Result rather than
      // -20. Example: RealDataBytes 12 and a 10-byte array give -20 with nothing copied.
      if (request.Result == 0 && Buf.Length < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (byte* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }

    /// <summary>
    /// Signed bytes share the unsigned byte layout, so the received bytes are copied as they are.
    /// </summary>
    public unsafe int GetData(ref sbyte Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (sbyte* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(sbyte[] Buf)
    {
      // Buffer.ByteLength gives the array's size in bytes, not its element count, so the check
      // stays in the same unit as RealDataBytes.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (sbyte* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    /// <summary>
    /// The copy is byte-wise, so two received bytes fill each char with no character decoding.
    /// </summary>
    public unsafe int GetData(ref char Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (char* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(char[] Buf)
    {
      // A char array holds 2 bytes per element. Example: RealDataBytes 8 needs at least 4 chars; a
      // 3-char array (6 bytes) returns -20.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (char* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }


    /// <summary>
    /// Copies RealDataBytes raw bytes into the referenced short and what follows it in memory; the
    /// byte order is not changed.
    /// </summary>
    public unsafe int GetData(ref short Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (short* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(short[] Buf)
    {
      // Example: a short[5] has ByteLength 10, so RealDataBytes 12 returns -20, while
      // RealDataBytes 10 is copied in full.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (short* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(ref ushort Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (ushort* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(ushort[] Buf)
    {
      // The same byte-based check as for short; the element type only changes how the caller later
      // reads the copied bytes.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (ushort* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }

    /// <summary>
    /// The bytes are copied as they are into the 4-byte int storage; no numeric conversion takes
    /// place in GetData.
    /// </summary>
    public unsafe int GetData(ref int Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (int* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(int[] Buf)
    {
      // Example: an int[3] has ByteLength 12, which fits RealDataBytes up to 12.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (int* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(ref uint Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (uint* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(uint[] Buf)
    {
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (uint* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }

    /// <summary>
    /// 8-byte elements: a ulong[2] has ByteLength 16, so it holds RealDataBytes up to 16.
    /// </summary>
    public unsafe int GetData(ref ulong Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (ulong* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(ulong[] Buf)
    {
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (ulong* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(ref long Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (long* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(long[] Buf)
    {
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (long* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }

    /// <summary>
    /// A float receives the raw bytes; any reinterpretation is the caller's business, because this
    /// method does no conversion.
    /// </summary>
    public unsafe int GetData(ref float Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (float* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(float[] Buf)
    {
      // Same byte-count rule as the other arrays; a float[4] accepts RealDataBytes up to 16.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (float* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    /// <summary>
    /// Replaces Buf with the text read from the whole DataBuf up to its first zero byte. Unlike the
    /// other overloads, RealDataBytes plays no part here.
    /// </summary>
    public int GetData(ref string Buf)
    {
      if (request.Result == 0)
      {
        // Buf is assigned only on success; on failure the caller's string is left as it was.
        Buf = GetStrVal( request.DataBuf );
      }
      return request.Result;
    }
    /// <summary>
    /// Raw 8-byte copy into the referenced double, with the same lack of a length check as the
    /// other ref overloads.
    /// </summary>
    public unsafe int GetData(ref double Buf)
    {
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (double* src = &Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    public unsafe int GetData(double[] Buf)
    {
      // Example: a double[2] has ByteLength 16, so RealDataBytes 24 returns -20.
      if (request.Result == 0 && Buffer.ByteLength(Buf) < request.RealDataBytes)
        return -20;
      if (request.Result == 0)
        unsafe
        {
          fixed (byte* dst = &request.DataBuf[0])
          fixed (double* src = Buf)
          {
            CopyBytes(dst, src, request.RealDataBytes);
          }
        }
      return request.Result;
    }
    #endregion DataBuf

    #region Read Setup Overloads
    /// <summary>
    /// Configures a bit read: S7 code 0, the given StartBit and byte-wide PC elements. Buf is never
    /// written here; its type only picks the PC data type, and GetData fills it later.
    /// </summary>
    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref byte Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.BYTE);
      // A single ref variable cannot be measured, so ref overloads always report 0 and reset any
      // earlier -20.
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, byte[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.BYTE);
      // The request is already overwritten before the check, so -20 reports a short array but does
      // not undo the setup. Example: Cnt 8 with a 6-element array gives -20.
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref sbyte Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.BYTE);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, sbyte[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.BYTE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    /// <summary>
    /// A char target is set up as INT16, the 2-byte PC type, matching char's size.
    /// </summary>
    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref char Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, char[] Buf)
    {
      // The array check counts elements against Cnt, not bytes; the byte-level check happens again
      // in GetData against RealDataBytes.
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref short Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, short[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref ushort Buf)
    {
      // Unsigned 16-bit targets use WORD16 rather than INT16, so only the PC type code differs
      // from the short overload.
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.WORD16);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ushort[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.WORD16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref int Buf)
    {
      // A 32-bit target makes RealDataBytes Cnt times the INT32 width, so each bit value occupies
      // a full int on the PC side.
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, int[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref uint Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, uint[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref float Buf)
    {
      // Floating targets pick FLOAT or DOUBLE as the PC type while the S7 side stays a bit read.
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, float[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, ref double Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Bit(char DataArea, int DBNr, int Start, int StartBit, int Cnt, double[] Buf)
    {
      SetData08(DataArea, DBNr, Cnt, Start, StartBit, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Byte / BYTE -----------------------------
    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref byte Buf)
    {
      // Byte setups use S7 code 1 with StartBit forced to 0. The PC type follows Buf's element
      // type exactly as in the Bit overloads.
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.BYTE);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, byte[] Buf)
    {
      // Example: Cnt 10 with a 10-element array passes with 0; with 9 elements it returns -20.
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.BYTE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref sbyte Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.BYTE);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, sbyte[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.BYTE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref short Buf)
    {
      // A short target widens each PLC byte to a 2-byte INT16 element, so RealDataBytes becomes 2
      // times Cnt if INT16's table width is 2.
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, short[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref char Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, char[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref ushort Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ushort[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      // DOUBLE gives each element 8 bytes in RealDataBytes, regardless of the 1-byte S7 size.
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Byte(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData8(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Word / WORD -----------------------------
    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref short Buf)
    {
      // Word setups use S7 code 2. No byte overload exists for this group, so the narrowest PC
      // type offered is 16-bit.
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, short[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref char Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, char[] Buf)
    {
      // As in the Byte group, a char array is treated as INT16 elements and checked by element
      // count.
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref ushort Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ushort[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      // Each word lands in a 4-byte INT32 element, so RealDataBytes grows by the INT32 width per
      // count.
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Word(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData16(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Int / Int -----------------------------
    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref short Buf)
    {
      // Int16 setups use S7 code 3; the PC type list matches the Word group, and only the S7 code
      // differs.
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;

      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, short[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref char Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, char[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref ushort Buf)
    {
      // Unsigned targets use WORD16 here too, even though the S7 side uses the signed code 3.
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ushort[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Int16(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData16_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- DWord / DWord -----------------------------
    public int DWord(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      // DWord setups use S7 code 4. There is no 16-bit target in this group, so the narrowest PC
      // type is 32 bits.
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      // WORD32 is chosen for uint, so the PC type, not the S7 code, marks the value as unsigned.
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int DWord(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData32(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Int Int -----------------------------
    public int Int32(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      // Int32 setups use S7 code 5 with the same PC type choices as DWord.
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      // A float target with an Int32 source still records FLOAT as the PC type; the S7 code and
      // the PC type are chosen independently.
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Int32(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData32_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Int Int -----------------------------
    public int Int64(char DataArea, int DBNr, int Start, int Cnt, ref long Buf)
    {
      // Int64 setups use S7 code 10 and the INT64 PC type for long targets.
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.INT64);
      lastError = 0;
      return lastError;
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, long[] Buf)
    {
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.INT64);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int UInt64(char DataArea, int DBNr, int Start, int Cnt, ref ulong Buf)
    {
      // UInt64 is a separate method name because its ulong overloads use S7 code 11 through
      // SetData64, not code 10.
      SetData64(DataArea, DBNr, Cnt, Start, PCDataType.UINT64);
      lastError = 0;
      return lastError;
    }

    public int UInt64(char DataArea, int DBNr, int Start, int Cnt, ulong[] Buf)
    {
      SetData64(DataArea, DBNr, Cnt, Start, PCDataType.UINT64);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      // Float and double targets keep the Int64 S7 code 10 and change only the PC type.
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Int64(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData64_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Float / Float -----------------------------
    public int Real(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      // Real setups use S7 code 6; a float target gives the FLOAT width per element.
      SetData32F_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Real(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetData32F_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Real(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      // A double target keeps S7 code 6 but makes each element 8 bytes in RealDataBytes, through
      // the DOUBLE width.
      SetData32F_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Real(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData32F_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- Double / LReal -----------------------------
    public int LReal(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      // LReal setups use S7 code 12 and only accept double targets.
      SetData64F_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int LReal(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetData64F_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    // ------------------------- String Setup -----------------------------
    public int String(char DataArea, int DBNr, int Start, int Cnt, ref string Buf)
    {
      // The count passed on is Cnt + 1, so RealDataBytes covers one more than the requested length
      // at the STRING width. Example: Cnt 10 stores 11. The method returns 0 without touching
      // lastError and never checks or writes Buf.
      SetDataStr_(DataArea, DBNr, Cnt + 1, Start, PCDataType.STRING);
      return 0;
    }

    // ------------------------- Timer -----------------------------
    public int Timer(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      // Timer setups use S7 code 7 with 32-bit or floating PC types; there is no 16-bit target in
      // this group.
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      // Example: Cnt 4 with an int[3] returns -20 after the request has already been set up.
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Timer(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetDataTmr_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }
    // ------------------------- Counter -----------------------------
    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref short Buf)
    {
      // Counter setups use S7 code 8. Unlike Timer, they also accept 16-bit targets as INT16 or
      // WORD16.
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, short[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref char Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, char[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref ushort Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ushort[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD16);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref int Buf)
    {
      // A 32-bit target gives each counter value an INT32 element, widening RealDataBytes to that
      // width times Cnt.
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, int[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.INT32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref uint Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, uint[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.WORD32);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref float Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, float[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.FLOAT);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, ref double Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = 0;
      return lastError;
    }

    public int Counter(char DataArea, int DBNr, int Start, int Cnt, double[] Buf)
    {
      SetDataCntr_(DataArea, DBNr, Cnt, Start, PCDataType.DOUBLE);
      lastError = Buf.GetLength(0) >= Cnt ? 0 : -20;
      return lastError;
    }

    /// <summary>
    /// Exposes lastError, so it reads 0 or -20 from the last setup call and can be reset by the
    /// caller.
    /// </summary>
    public int ErrMemSize
    {
      get { return this.lastError; }
      set { this.lastError = value; }
    }
    #endregion
    #endregion
    #region Setup properties
    /// <summary>
    /// A pass-through to the request field; unlike SetData, writing it here changes no other field.
    /// </summary>
    public int DataArea
    {
      get { return this.request.DataArea; }
      set { this.request.DataArea = value; }
    }

    /// <summary>
    /// Reads or overrides the S7 type code the wrappers chose, without touching RealDataBytes or
    /// PcDataType.
    /// </summary>
    public int DataType
    {
      get { return this.request.DataType; }
      set { this.request.DataType = value; }
    }

    /// <summary>
    /// A plain pass-through to the block number stored in the request.
    /// </summary>
    public int DBNr
    {
      get { return this.request.DBNr; }
      set { this.request.DBNr = value; }
    }

    /// <summary>
    /// Setting Cnt here changes only request.Cnt. RealDataBytes keeps the value from the last
    /// SetData, so the GetData copy length and size check do not follow the new count.
    /// </summary>
    public int Cnt
    {
      get { return this.request.Cnt; }
      set { this.request.Cnt = value; }
    }

    /// <summary>
    /// A plain pass-through to the start address stored in the request.
    /// </summary>
    public int Start
    {
      get { return this.request.Start; }
      set { this.request.Start = value; }
    }

    /// <summary>
    /// This is the only way to set a non-zero StartBit for the non-bit S7 codes, because their
    /// wrappers always pass 0.
    /// </summary>
    public int StartBit
    {
      get { return this.request.StartBit; }
      set { this.request.StartBit = value; }
    }

    /// <summary>
    /// As with Cnt, changing the PC type here leaves RealDataBytes at the width computed by the
    /// last SetData.
    /// </summary>
    public int PcDataType
    {
      get { return this.request.PcDataType; }
      set { this.request.PcDataType = value; }
    }
    #endregion
    #region Data properties
    /// <summary>
    /// GetData copies only while this is 0; the constructor starts it at -1, and any other value is
    /// returned unchanged by each GetData overload.
    /// </summary>
    public int Result
    {
      get { return this.request.Result; }
      set { this.request.Result = value; }
    }

    /// <summary>
    /// Stored in the request alongside the read parameters; nothing in this class reads it.
    /// </summary>
    public int UserData0
    {
      get { return this.request.UserData_0; }
      set { this.request.UserData_0 = value; }
    }

    /// <summary>
    /// Like UserData0, it is passed through to the request and not used by this class.
    /// </summary>
    public int UserData1
    {
      get { return this.request.UserData_1; }
      set { this.request.UserData_1 = value; }
    }
    #endregion
    #endregion Public
    #region Object Overrides
    /// <summary>
    /// Shows the request as a PLC address when possible, otherwise returns the request's own text
    /// unchanged.
    /// </summary>
    public override string ToString()
    {
      string r = this.request.ToString();
      // Only the text before the first comma is taken as the address candidate. Example: "A,B"
      // yields "A", and text without a comma is returned as it is.
      int i = r.IndexOf(',');
      if (i == -1)
        return r;
      // A successful parse returns the address in PlcAddress's own format, dropping everything
      // after the comma; a failed parse falls back to the full request text.
      if (PlcAddress.TryParse(r.Substring(0, i), out PlcAddress address))
      {
        return address.ToString();
      }
      return r;
    }
    #endregion
  } // class IPS7RdMulti
} // namespace WelveTia
