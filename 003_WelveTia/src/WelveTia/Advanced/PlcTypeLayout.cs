/*
 * Computes PLC addresses for a sequence of members laid out one after another. GetAddresses walks
 * the members in order with a running offset. Absolute members keep their own address. The first
 * relative member is converted to its raw type by Rectify, and each later one is moved by Relocate
 * and then padded according to Kind and Pack. Each placed member's end address becomes the start
 * of the next, and the type placed last steers the Welrator padding.
 */
using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
  public class PlcTypeLayout
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly PlcTypeLayoutKind _kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int _pack;

    public PlcTypeLayout(PlcTypeLayoutKind kind)
    {
      this._kind = kind;
      // Kinds other than Sequential and Welrator keep _pack at 0. GetAddresses then adds no
      // padding.
      switch(kind)
      {
        case PlcTypeLayoutKind.Sequential:
          this._pack = 0;
          break;
        case PlcTypeLayoutKind.Welrator:
          this._pack = 2;
          break;
      }
    }
    /// <summary>
    /// Pack must lie between 0 and 16, and a Pack of 0 turns off padding in GetAddresses whatever
    /// the kind.
    /// </summary>
    public PlcTypeLayout(PlcTypeLayoutKind kind, int pack)
    {
      ArgumentGuard.ValidateInRange<int>(pack, nameof(pack), 0, 16);
      this._kind = kind;
      this._pack = pack;
    }

    public static readonly PlcTypeLayout Default = new PlcTypeLayout(PlcTypeLayoutKind.Sequential);
    public PlcTypeLayoutKind Kind
    {
      get { return _kind; }
    }

    public int Pack
    {
      get { return _pack; }
    }
    /// <summary>
    /// Returns an address of the member's raw type at the same byte, with a bit address starting at
    /// bit 0. The address comes back unchanged if the raw types already match or if the raw type is
    /// none of the four handled.
    /// </summary>
    private static PlcAddress Rectify(PlcAddress a, PlcType b)
    {
      var r = PlcType.GetRawType(b.TypeCode);
      if(a.RawType != r)
      {
        if(r == PlcRawType.Bit)
        {
          return new PlcBitAddress(a.Operand, a.ByteNumber, 0);
        }
        if(r == PlcRawType.Byte)
        {
          return new PlcByteAddress(a.Operand, a.ByteNumber);
        }
        if(r == PlcRawType.Word)
        {
          return new PlcWordAddress(a.Operand, a.ByteNumber);
        }
        if(r == PlcRawType.DWord)
        {
          return new PlcDWordAddress(a.Operand, a.ByteNumber);
        }
      }
      return a;
    }
    /// <summary>
    /// Object members get the untyped Exclusive result and others use Exclusive with their raw
    /// type. A DateTime that lands on an odd byte moves up one, so byte 7 becomes byte 8.
    /// </summary>
    private static PlcAddress Relocate(PlcAddress a, PlcType b)
    {
      if(b.TypeCode == PlcTypeCode.Object)
      {
        return a.Exclusive();
      }
      PlcRawType r = PlcType.GetRawType(b.TypeCode);
      a = a.Exclusive(r);
      if(b.TypeCode == PlcTypeCode.DateTime && (a.ByteNumber % 2) != 0)
      {
        a = a.Offset(0, 1);
      }
      return a;
    }
    public PlcAddress[] GetAddresses(PlcAddress startAddress, params IPlcMemberInfo[] members)
    {
      ArgumentGuard.ValidateNotNull(startAddress, nameof(startAddress), false);
      ArgumentGuard.ValidateNotNull(members, nameof(members), true);
    
      PlcAddress offset = startAddress;
      PlcType plcType, lastType = null;
      int i, localAddressCount = 0;
      PlcAddress[] addresses = new PlcAddress[members.Length];
      for(i = 0; i < members.Length; i++)
      {
        plcType = members[i].Type;
        // Absolute members change neither the running offset nor lastType.
        if(plcType.IsAbsolute)
        {
          addresses[i] = plcType.Address;
        }
        else
        {
          // The first relative member starts exactly at the rectified start address, with no
          // relocation or padding.
          if(localAddressCount++ == 0)
          {
            offset = Rectify(offset, plcType);
          }
          else
          {
            offset = Relocate(offset, plcType);
            if(this.Pack != 0)
            {
              if(this.Kind == PlcTypeLayoutKind.Welrator)
              {
                offset = GetNextAddressForWelrator(offset, plcType, lastType);
              }
              else
              {
                offset = GetNextAddressForSequential(offset);
              }
            }
          }
          addresses[i] = offset;
          plcType = plcType.MakeAbsoluteType(offset);
          // The member's absolute type supplies EndAddress, so the next member starts right after
          // this one.
          offset = plcType.EndAddress;
          lastType = plcType;
        }
      }
      return addresses;
    }
    private PlcAddress GetNextAddressForSequential(PlcAddress address)
    {
      // Rounds the byte number up to a multiple of Pack. Byte 5 with Pack 4 has overflow 1 and
      // moves 3 to byte 8.
      int overflow = address.ByteNumber % this.Pack;
      if(overflow != 0)
      {
        address = address.Offset(0, this.Pack - overflow);
      }
      return address;
    }
    private PlcAddress GetNextAddressForWelrator(PlcAddress address, PlcType targetType, PlcType lastType)
    {
      // Welrator padding is counted in bits. With Pack 2, needle is 16. Byte 3 bit 2 gives offset
      // 26 % 16 = 10 and next 16, so the address moves 6 bits.
      int needle = this.Pack * 8;
      int offset = ((address.ByteNumber * 8) + Math.Max(0, address.BitNumber)) % needle;
      // When offset is 0, next is also 0, so no branch below moves the address.
      int next = ((offset + (needle - 1)) / needle) * needle;
      if(offset != 0 && targetType.IsArray)
      {
        address = address.Offset(0, 0, next - offset);
      }
      else
      {
        int size = PlcRawTypes.GetSize(address.RawType);
        // A non-array target is aligned only if its raw size is at least Pack or the previous
        // member was an array.
        if(offset != 0 && (size >= this.Pack))
        {
          address = address.Offset(0, 0, next - offset);
        }
        else if(lastType != null && lastType.IsArray)
        {
          address = address.Offset(0, 0, next - offset);
        }
      }
      // After a DateTime the address moves by 8 minus the raw size, so a raw size of 2 moves it 6.
      if(lastType != null && lastType.TypeCode == PlcTypeCode.DateTime)
      {
        int size = PlcRawTypes.GetSize(address.RawType);
        address = address.Offset(0, 8 - size);
      }
      // When a string follows a string, the second one starts on an even byte.
      if(lastType != null && lastType.TypeCode == PlcTypeCode.String && targetType.TypeCode == PlcTypeCode.String)
      {
        if((address.ByteNumber % 2) != 0)
        {
          address = address.Offset(0, 1);
        }
      }
      return address;
    }


  }
}
