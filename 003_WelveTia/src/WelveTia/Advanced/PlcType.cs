/*
 * Describes a typed region of PLC memory: a type code, its CLR counterpart, an optional start and
 * end address, a length (-1 for a single value) and, for structured types, a list of members. The
 * static Of overloads fill in defaults and funnel into one factory that builds a
 * PlcTypeDescriptor, looks it up in a shared cache under a lock and otherwise picks the concrete
 * subclass by type code and length. The constructor then computes sizes and addresses and adds the
 * new instance to that cache. Static helpers map between type codes, raw memory units and CLR
 * types and give their sizes. MakeAbsoluteType and Relocate derive new types bound to concrete
 * addresses, laying members out through the layout and linking an absolute type back to the
 * relative one it came from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

namespace WelveTia.Advanced
{
  /// <summary>
  /// Instances built through Of are shared: each is cached under its descriptor, so requests whose
  /// descriptors the cache treats as equal get the same object, and Equals and GetHashCode also go
  /// through the descriptor.
  /// </summary>
  public abstract class PlcType: IPlcSymbol, IPlcEntity, IPlcRelocatable<PlcType>, IPlcRelocatable
  {
    // Constants

    public const int MaxLength = 65535;

    public const int MinLength = 0;

    // Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcAddress address;

    /// <summary>
    /// Address of the last element or member. It equals address for scalars and is moved forward
    /// for arrays and taken from the last member for objects.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcAddress endAddress;

    /// <summary>
    /// Descriptor holding code, CLR type, identity, name, length, layout and members. Most
    /// properties read straight from it, and it is the key in the type cache.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcTypeDescriptor source;

    /// <summary>
    /// Unit of memory the address is expressed in. It comes from the identity's address when there
    /// is one and is otherwise derived from the type code. Relocate only accepts addresses of this
    /// same unit.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcRawType rawType;

    /// <summary>
    /// Set only by MakeAbsoluteType on the type it returns. Relocate then rebuilds from this
    /// relative descriptor instead of the absolute one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcType relativeType;

    /// <summary>
    /// Byte size, worked out once in the constructor: the member sum for objects, the element size
    /// times the length for arrays, plus two for strings.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int size;

    /// <summary>
    /// Bit size. For Bool arrays it counts each bit exactly, while all other arrays take the byte
    /// size times 8.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int sizeInBits;

    // Constructors

    internal PlcType(PlcTypeDescriptor source) 
    {
      ArgumentGuard.ValidateNotNull(source, "source", false);        
      this.source = source;
      // The identity is tested both ways. An address fixes the raw type directly, while a bare
      // operand only gets a zero-offset address below.
      PlcAddress absoluteAddress = this.source.GetIdentity() as PlcAddress;      
      var operand = this.source.GetIdentity() as PlcOperand;      
      if (absoluteAddress == null)
      {        
        // GetRawType throws for codes it does not map, such as Empty, so no type with such a code
        // can be constructed.
        this.rawType = GetRawType(this.source.GetTypeCode());
        // Operands of user-defined types get no address, which leaves the type relative. Any other
        // operand is anchored at byte 0, or at bit 0 of byte 0 for Bool.
        if (operand != null && operand.Type != PlcOperandType.UserDefinedType) 
        {
          if (this.rawType == PlcRawType.Bit)
          {
            absoluteAddress = new PlcBitAddress(operand, 0, 0);            
          }
          else if (this.rawType == PlcRawType.Byte)
          {
            absoluteAddress = new PlcByteAddress(operand, 0);            
          }
          else if (this.rawType == PlcRawType.Word)
          {
            absoluteAddress = new PlcWordAddress(operand, 0);            
          }
          else if (this.rawType == PlcRawType.DWord)
          {
            absoluteAddress = new PlcDWordAddress(operand, 0);            
          }
        } 
      }
      else
      {
        this.rawType = absoluteAddress.RawType;
      }

      this.address = absoluteAddress;
      // The end starts equal to the start. That is already the final value for scalars, except for
      // objects with members.
      this.endAddress = this.address;
      int objectByteSize;
      int objectBitSize = 0;
      objectByteSize = 0;
      if (this.source.GetTypeCode() == PlcTypeCode.Object)
      {        
        // An object's size is the sum of its members' already computed sizes, so members must be
        // fully built types. An object with no members gets 0 bytes and 0 bits.
        objectBitSize = this.source.GetMembers().Sum(m => m.Type.sizeInBits);
        objectByteSize = this.source.GetMembers().Sum(m => m.Type.size);
      }
      else
      {
        var typeCode = this.source.GetTypeCode();        
        // Other codes use the fixed per-element size. DateTime and DateTimeLong are 8 and 12 bytes
        // (64 and 96 bits); the rest come from their raw type.
        objectBitSize = GetSize(typeCode, false);
        objectByteSize = GetSize(typeCode, true);
      }

      // A length of -1 marks a single value rather than an array.
      if (this.source.GetSize() == -1)
      {
        this.size = objectByteSize;
        this.sizeInBits = objectBitSize;
        if (this.source.GetTypeCode() == PlcTypeCode.Object)
        {          
          IPlcMemberInfo[] members = this.source.GetMembers();
          if (members.Length != 0)
          {            
            // An object's span comes from its members: the first member's start and the last
            // member's end. Either falls back to the type's own value when the member's is null.
            this.address = (members[0].Type.address ?? this.address);            
            this.endAddress = (members[members.Length - 1].Type.endAddress ?? this.endAddress);                      
          }
        }
      } 
      else if (this.source.GetTypeCode() == PlcTypeCode.Bool)
      {        
        // Bools pack eight to a byte, so the byte count rounds up per group of eight while the bit
        // count covers each element. Ten Bools give ceil(10 / 8) = 2 times the element byte size
        // and 10 times the element bit size.
        this.size = objectByteSize * (int)Math.Ceiling((double)this.source.GetSize() / 8);
        this.sizeInBits = objectBitSize * this.source.GetSize();
      }
      else
      {
        this.size = objectByteSize * this.source.GetSize();
        if (this.source.GetTypeCode() == PlcTypeCode.String)
        {
          // Strings reserve two extra bytes. With a one-byte element, a string of length 10 gets
          // 10 + 2 = 12 bytes.
          this.size += 2;
        }

        // Because bits are derived from bytes here, non-Bool arrays always report whole bytes. The
        // 12-byte string above reports 96 bits.
        this.sizeInBits = this.size * 8;
      }            
      
      // Only arrays move the end address; scalars keep the end equal to the start.
      if (this.address != null && this.source.GetSize() != -1)
      {
        // Length n gives an offset of n - 1 elements. A length of 0 stays at 0, so an empty array
        // ends where it starts, and a DInt array of 4 ends 3 element widths past its start.
        int deltaLength = this.source.GetSize();
        if (deltaLength > 0) 
        { 
          deltaLength -= 1; 
        }
        
        if (this.source.GetTypeCode() == PlcTypeCode.String)
        {          
          // Strings add two more elements of offset, matching the two extra bytes counted in size.
          deltaLength += 2;
        }

        // Bit-based types step in bits, all others in bytes. A Bool array of 10 therefore ends 9
        // bit widths past its start.
        if (this.rawType == PlcRawType.Bit)
        {          
          this.endAddress = this.address.Offset(0, 0, deltaLength * objectBitSize);
        }
        else 
        {          
          this.endAddress = this.address.Offset(0, deltaLength * objectByteSize);               
        }
      }
      
      // Registers this instance under its descriptor. HybridDictionary.Add throws on a key already
      // present, so a second construction with an equal descriptor fails. Of avoids that by
      // looking up first inside the same lock, and because C# locks are re-entrant, taking Sync
      // again here while Of holds it does not block.
      lock (Sync) { TypesByIdentity.Add(this.source, this); }
    }

    // Static Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static HybridDictionary TypesByIdentity = new HybridDictionary();

    /// <summary>
    /// Single lock around every read and write of TypesByIdentity, the static per-descriptor cache
    /// of built types. No code in this class ever removes an entry from it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static object Sync = new object();

    // Static Methods

    public static PlcRawType GetRawType(PlcTypeCode typeCode)
    {
      // Maps each type code to the memory unit its addresses are built from. Strings, objects and
      // both date-time codes are byte-based although they span several bytes. Codes with no entry,
      // such as Empty, throw ArgumentException.
      if (typeCode == PlcTypeCode.Bool)
      {
        return PlcRawType.Bit;
      }

      if (typeCode == PlcTypeCode.Byte ||
          typeCode == PlcTypeCode.Char ||
          typeCode == PlcTypeCode.DateTime ||
          typeCode == PlcTypeCode.DateTimeLong ||
          typeCode == PlcTypeCode.String ||
          typeCode == PlcTypeCode.Object)
      {
        return PlcRawType.Byte;
      }

      if (typeCode == PlcTypeCode.Int ||
          typeCode == PlcTypeCode.Word ||
          typeCode == PlcTypeCode.Date ||
          typeCode == PlcTypeCode.S5Time)
      {
        return PlcRawType.Word;
      }

      if (typeCode == PlcTypeCode.DInt ||
          typeCode == PlcTypeCode.LInt ||
          typeCode == PlcTypeCode.DWord ||
          typeCode == PlcTypeCode.LWord ||
          typeCode == PlcTypeCode.Real ||
          typeCode == PlcTypeCode.LReal ||
          typeCode == PlcTypeCode.Double ||
          typeCode == PlcTypeCode.Time ||
          typeCode == PlcTypeCode.TimeOfDay)
      {        
        return PlcRawType.DWord;
      }

      throw new ArgumentException(ResourceStrings.GetLocalizedText11());
    }

    public static PlcRawType GetRawType(Type type)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      // Goes through GetTypeCode, so an unsupported CLR type throws there before any raw type is
      // looked up.
      return GetRawType(GetTypeCode(type));
    }

    public static int GetSize(PlcRawType rawType)
    {
      return GetSize(rawType, true);
    }

    public static int GetSize(PlcRawType rawType, bool inBytes)
    {
      return PlcRawTypes.GetSize(rawType, inBytes);
    }

    public static int GetSize(PlcTypeCode typeCode)
    {
      return GetSize(typeCode, true);
    }

    public static int GetSize(PlcTypeCode typeCode, bool inBytes)
    {
      // DateTime and DateTimeLong get fixed widths here. Every other code, including String and
      // Object, falls through to the size of its raw type, so for those this is the per-element
      // size only.
      if (typeCode == PlcTypeCode.DateTime)
      {
        if (inBytes)
        {
          return 8;
        }

        return 64;        
      }
      
      if (typeCode == PlcTypeCode.DateTimeLong)
      {
        if (inBytes)
        {
          return 12;
        }

        return 96;        
      }

      return GetSize(GetRawType(typeCode), inBytes);
    }

    public static int GetSize(Type type)
    {
      return GetSize(type, true);
    }

    public static int GetSize(Type type, bool inBytes)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return GetSize(GetTypeCode(type), inBytes);
    }

    public static PlcRawType[] GetSupportedRawTypes(PlcTypeCode typeCode)
    {
      var resultCount = 0;
      var result = new PlcRawType[0];

      // Empty yields an empty array rather than throwing; any other unmapped code throws inside
      // GetSize.
      if (typeCode != PlcTypeCode.Empty)
      {
        var size = GetSize(typeCode, false);

        // Counts the raw units whose bit width is at most the type's width. For DateTime, every
        // unit up to 64 bits is counted.
        foreach (var rawType in Enum.GetValues(typeof(PlcRawType)))
        {
          if (GetSize((PlcRawType)rawType, false) <= size)
          {
            resultCount += 1;
          }
        }

        if (resultCount > 0)
        {
          result = new PlcRawType[resultCount];
          // The result holds the first resultCount values in the order Enum.GetValues returns
          // them, which is ascending by underlying value. The values are not picked one by one by
          // the size test.
          Array.Copy(Enum.GetValues(typeof(PlcRawType)), result, result.Length);
        }
      }

      return result;
    }

    public static PlcRawType[] GetSupportedRawTypes(Type type)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return GetSupportedRawTypes(GetTypeCode(type));
    }

    /// <summary>
    /// Works in the opposite direction to GetTypeCode but is not a round trip. LReal and Double
    /// both give Double; Time, TimeOfDay and S5Time give TimeSpan; Date, DateTime and DateTimeLong
    /// give DateTime. GetTypeCode maps those CLR types back only to Double, TimeOfDay and DateTime.
    /// </summary>
    public static Type GetType(PlcTypeCode typeCode)
    {
      if (typeCode == PlcTypeCode.Empty) { return typeof(void); }
      if (typeCode == PlcTypeCode.Bool) { return typeof(Boolean); }
      if (typeCode == PlcTypeCode.Byte) { return typeof(Byte); }
      if (typeCode == PlcTypeCode.Char) { return typeof(Char); }
      if (typeCode == PlcTypeCode.Int) { return typeof(Int16); }
      if (typeCode == PlcTypeCode.Word) { return typeof(UInt16); }
      if (typeCode == PlcTypeCode.DInt) { return typeof(Int32); }
      if (typeCode == PlcTypeCode.DWord) { return typeof(UInt32); }
      if (typeCode == PlcTypeCode.LInt) { return typeof(Int64); }
      if (typeCode == PlcTypeCode.LWord) { return typeof(UInt64); }
      if (typeCode == PlcTypeCode.Real) { return typeof(Single); }
      if (typeCode == PlcTypeCode.LReal) { return typeof(Double); }
      if (typeCode == PlcTypeCode.Double) { return typeof(Double); }
      if (typeCode == PlcTypeCode.Time) { return typeof(TimeSpan); }
      if (typeCode == PlcTypeCode.TimeOfDay) { return typeof(TimeSpan); }
      if (typeCode == PlcTypeCode.S5Time) { return typeof(TimeSpan); }
      if (typeCode == PlcTypeCode.Date) { return typeof(DateTime); }      
      if (typeCode == PlcTypeCode.DateTime) { return typeof(DateTime); }
      if (typeCode == PlcTypeCode.DateTimeLong) { return typeof(DateTime); }
      if (typeCode == PlcTypeCode.String) { return typeof(String); }      
      if (typeCode == PlcTypeCode.Object) { return typeof(PlcObject); }            
      throw new ArgumentException(ResourceStrings.GetLocalizedText11());
    }

    public static PlcTypeCode GetTypeCode(Type type)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);            
      // Primitive arrays map to their element's code, so being an array must come from the length,
      // not the code. Arrays of TimeSpan, DateTime or String match nothing here and throw.
      if (type == typeof(Boolean) || type == typeof(Boolean[])) { return PlcTypeCode.Bool; }
      if (type == typeof(Byte) || type == typeof(Byte[])) { return PlcTypeCode.Byte; }
      if (type == typeof(Char) || type == typeof(Char[])) { return PlcTypeCode.Char; }
      if (type == typeof(Int16) || type == typeof(Int16[])) { return PlcTypeCode.Int; }
      if (type == typeof(UInt16) || type == typeof(UInt16[])) { return PlcTypeCode.Word; }
      if (type == typeof(Int32) || type == typeof(Int32[])) { return PlcTypeCode.DInt; }
      if (type == typeof(UInt32) || type == typeof(UInt32[])) { return PlcTypeCode.DWord; }
      if (type == typeof(Int64) || type == typeof(Int64[])) { return PlcTypeCode.LInt; }
      if (type == typeof(UInt64) || type == typeof(UInt64[])) { return PlcTypeCode.LWord; }
      if (type == typeof(Single) || type == typeof(Single[])) { return PlcTypeCode.Real; }
      if (type == typeof(Double) || type == typeof(Double[])) { return PlcTypeCode.Double; }
      if (type == typeof(TimeSpan)) { return PlcTypeCode.TimeOfDay; }      
      if (type == typeof(DateTime)) { return PlcTypeCode.DateTime; }            
      if (type == typeof(String)) { return PlcTypeCode.String; }      
      // IsSubclassOf excludes the type itself. So typeof(PlcObject), which GetType returns for
      // Object, throws here, and only classes derived from it map to Object.
      if (type.IsClass && type.IsSubclassOf(typeof(PlcObject))) { return PlcTypeCode.Object; }            
      throw new ArgumentException(ResourceStrings.GetLocalizedText6());
    }

    public static bool IsSupported(PlcTypeCode typeCode, PlcRawType rawType)
    {      
      // True when the raw unit's bit width fits within the type code's width. GetSize throws first
      // for codes that have no raw type.
      var size = GetSize(typeCode, false);
      return GetSize(rawType, false) <= size;
    }

    public static bool IsSupportedArrayType(PlcTypeCode typeCode)
    {
      // Strings, the date and time codes and Object are left out, so MakeArrayType refuses them.
      return typeCode == PlcTypeCode.Bool ||
        typeCode == PlcTypeCode.Byte ||
        typeCode == PlcTypeCode.Char ||
        typeCode == PlcTypeCode.Word ||
        typeCode == PlcTypeCode.DWord ||
        typeCode == PlcTypeCode.LWord ||
        typeCode == PlcTypeCode.Int ||
        typeCode == PlcTypeCode.DInt ||
        typeCode == PlcTypeCode.LInt ||
        typeCode == PlcTypeCode.Real ||
        typeCode == PlcTypeCode.LReal ||
        typeCode == PlcTypeCode.Double;        
    }

    // Properties

    public virtual object DefaultValue
    {
      get
      {
        // Arrays are created through the array type's length constructor with Length elements.
        // Everything else is created with no arguments, which gives the zero value for value
        // types.
        if (this.IsArray)
        {
          return Activator.CreateInstance(this.FrameworkType, new object[] { this.Length });
        }

        return Activator.CreateInstance(this.FrameworkType);
      }
    }

    public PlcAddress Address { get { return this.address; } }

    public string Description { get; set; }

    public PlcAddress EndAddress { get { return this.endAddress; } }

    /// <summary>
    /// CLR type recorded in the descriptor. It may be an array type, which is what IsArray and
    /// DefaultValue check.
    /// </summary>
    public Type FrameworkType { get { return this.source.GetClrType(); } }

    public bool HasElementType 
    { 
      get 
      {
        // Zero-length arrays report no element type, so GetElementType returns null for them.
        return this.IsArray && this.source.GetSize() > 0;
      } 
    }

    public PlcIdentity Identity { get { return this.source.GetIdentity(); } }

    public bool IsAbsolute 
    {
      get 
      {
        var hasAbsoluteAddress = false;

        // The type has an absolute address if it owns one, or if its identity is a data-block
        // operand, which ResolveAddress can anchor at byte 0.
        if (this.address != null) 
        { 
          hasAbsoluteAddress = true;          
        }
        else
        {
          var operand = this.source.GetIdentity() as PlcOperand;
          if (operand != null)
          {
            hasAbsoluteAddress = operand.Type == PlcOperandType.DataBlock;
          }
        }

        // Every member must be absolute too, and each member is checked through its own
        // IsAbsolute. With no members this is true.
        var hasAbsoluteMembers = !this.source.GetMembers().Any(m => !m.Type.IsAbsolute);
        // For objects only the members decide, so an object whose members are all absolute is
        // absolute even without its own address.
        if (this.TypeCode == PlcTypeCode.Object)
        {
          return hasAbsoluteMembers;
        }
        
        return hasAbsoluteAddress && hasAbsoluteMembers;      
      }
    }

    public bool IsArray { get { return this.source.GetClrType().IsArray; } }

    public bool IsClass { get { return this.source.GetClrType().IsClass; } }

    public PlcTypeLayout Layout { get { return this.source.GetLayout(); } }

    /// <summary>
    /// -1 for a scalar; arrays carry their element count, which may be 0.
    /// </summary>
    public int Length { get { return this.source.GetSize(); } }

    public IPlcMemberInfo[] Members { get { return this.source.GetMembers(); } }

    public PlcName Name { get { return this.source.GetName(); } }

    public PlcType RelativeType { get { return this.relativeType; } }

    public int Size { get { return this.size; } }

    // The size of instances of this type, in bits.
    public int SizeInBits { get { return this.sizeInBits; } }

    /// <summary>
    /// An entity's type is the type itself.
    /// </summary>
    PlcType IPlcEntity.Type { get { return this; } }

    public PlcTypeCode TypeCode { get { return this.source.GetTypeCode(); } }

    // Methods
            
    public virtual IPlcEntity CreateEntity()
    {
      // Base types cannot create entities. CreateValue depends on subclasses overriding this.
      throw new NotSupportedException();
    }

    public IPlcValue CreateValue()
    {
      // An entity that is not an IPlcValue yields InvalidOperationException. The base
      // NotSupportedException passes through unchanged.
      var result = this.CreateEntity() as IPlcValue;
      if (result != null) 
      { 
        return result; 
      }

      throw new InvalidOperationException();
    }

    public override bool Equals(object other)
    {
      return this.Equals(other as PlcType);
    }

    public bool Equals(PlcType other)
    {
      if (other == null) 
      { 
        return false; 
      }

      // Delegating to the descriptor keeps equality consistent with GetHashCode and with the cache
      // key.
      return this.source.EqualsDescriptor(other.source);
    }

    public PlcType GetElementType(int index)
    {
      PlcType result = null;
      // Scalars and empty arrays return null. Otherwise index must lie in 0 to Length - 1, so an
      // array of 4 accepts 0 to 3.
      if (this.HasElementType)
      {
        ArgumentGuard.ValidateInRange<int>(index, "index", 0, (this.source.GetSize() - 1));
        PlcAddress newElementAddress = null;
        if (this.rawType == PlcRawType.Bit)
        {
          var size = GetSize(this.source.GetTypeCode(), false);
          // Bool arrays step in bits, so element 5 lies 5 bit widths past the start.
          newElementAddress = this.address.Offset(0, 0, size * index);
        }
        else
        {
          var size = GetSize(this.source.GetTypeCode(), true);
          // Other arrays step in whole elements. Index 3 of an Int array lies 3 Int byte widths
          // past the array's start.
          newElementAddress = this.address.Offset(0, (size * index));          
        }
        
        // The element is a scalar of the same code built through Of at that address, so it is
        // taken from or added to the cache.
        result = Of(this.source.GetTypeCode(), newElementAddress);
      }
      return result;
    }
    
    public override int GetHashCode()
    {
      return this.source.GetHashCode();
    }

    // MakeAbsoluteType 

    public PlcType MakeAbsoluteType(PlcIdentity identity)
    {
      ArgumentGuard.ValidateNotNull(identity, "identity", false);
      // An already absolute type is returned unchanged, and the identity is ignored for it.
      if (this.IsAbsolute) 
      { 
        return this; 
      }

      // Throws ArgumentException unless the identity is an address or a data-block operand.
      PlcAddress absoluteAddress = ResolveAddress(identity, this.source.GetTypeCode());
      // Members are placed by the layout from the resolved address. The sequence is lazy, so the
      // layout runs only when it is enumerated.
      IEnumerable<IPlcMemberInfo> absoluteMembers = EnumerateMembers(absoluteAddress, this.source.GetLayout(), this.source.GetMembers());
      // A name used as the identity takes precedence over the descriptor's name, so the absolute
      // type keeps the symbolic name.
      var name = this.source.GetIdentity() as PlcName ?? this.source.GetName();          
      PlcType result = Of(this.source.GetTypeCode(), this.source.GetClrType(), absoluteAddress, name, this.source.GetSize(), this.source.GetLayout(), absoluteMembers);
      if (result  != null) 
      { 
        // Links the result back to this relative type so Relocate can rebuild from it later.
        // Because Of may return a cached instance, the link is set on that shared instance even if
        // it was built earlier.
        result.relativeType = this; 
      }

      return result;
    }

    // MakeArrayType   

    public PlcType MakeArrayType()
    {
      // Length 0 gives an array with no element type.
      return this.MakeArrayType(0);
    }

    public PlcType MakeArrayType(int length)
    {
      if (this.IsArray) 
      { 
        throw new NotSupportedException(); 
      }

      if (!IsSupportedArrayType(this.TypeCode)) 
      { 
        throw new NotSupportedException(); 
      }

      // The new array keeps this type's identity and takes the element count as its length.
      return Of(this.TypeCode, this.Identity, length);
    }

    // Relocate 

    public PlcType Relocate(int operandNumber)
    {
      return this.Relocate(operandNumber, 0);
    }

    IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber)
    {
      return this.Relocate(operandNumber);
    }

    public PlcType Relocate(int operandNumber, int byteNumber)
    {
      return this.Relocate(operandNumber, byteNumber, 0);
    }

    IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber)
    {
      return this.Relocate(operandNumber, byteNumber);
    }

    public PlcType Relocate(int operandNumber, int byteNumber, int bitNumber)
    {
      // Only absolute types can be shifted, since the offsets are applied to the current address.
      if (!this.IsAbsolute)
      {
        throw new InvalidOperationException(ResourceStrings.GetLocalizedText3());
      }

      // The operand number, byte and bit offsets are applied through Offset, and the result goes
      // through Relocate(PlcAddress).
      return this.Relocate(this.address.Offset(operandNumber, byteNumber, bitNumber));
    }

    IPlcRelocatable IPlcRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
    {
      return this.Relocate(operandNumber, byteNumber, bitNumber);
    }

    public PlcType Relocate(PlcAddress address)
    {
      ArgumentGuard.ValidateNotNull(address, "address", false);
      // The new address must use the same raw unit as this type, for example a Word address for an
      // Int.
      if (this.rawType != address.RawType)
      {
        throw new ArgumentException(ResourceStrings.GetLocalizedText1());
      }

      var source = this.source;      
      // For an absolute type made by MakeAbsoluteType, the relative original is used.
      // EnumerateMembers passes absolute members through unchanged, so only the relative members
      // can be laid out afresh at the new address. An absolute object with no such link cannot be
      // relocated.
      if (this.IsAbsolute)
      {
        if (this.relativeType == null)
        {
          if (this.source.GetTypeCode() == PlcTypeCode.Object) 
          { 
            throw new InvalidOperationException(ResourceStrings.GetLocalizedText2()); 
          }
        }
        else
        {
          source = this.relativeType.source;          
        }
      }
      
      // Same naming rule as MakeAbsoluteType: a name used as the identity takes precedence.
      var newName = source.GetIdentity() as PlcName ?? source.GetName();
      return PlcType.Of(source.GetTypeCode(), source.GetClrType(), address, newName, source.GetSize(), source.GetLayout(), EnumerateMembers(address, source.GetLayout(), source.GetMembers()));
    }

    IPlcRelocatable IPlcRelocatable.Relocate(PlcAddress address)
    {
      return this.Relocate(address);
    }

    public override string ToString()
    {
      string result = null;
      // With an address the text is "start name", or "start to end name" when the span has two
      // different ends. "[length]" is appended for arrays.
      if (this.address != null)
      {
        if (this.address == this.endAddress)
        {
          if (this.source.GetSize() == -1 /* ~IsArray */)
          {
            result = String.Format("{0} {1}", this.address, this.source.GetName());
          }
          else
          {
            result = String.Format("{0} {1}[{2}]", this.address, this.source.GetName(), this.source.GetSize());
          }                    
        }
        else if (this.source.GetSize() == -1 /* ~IsArray */)
        {
          result = String.Format("{0} to {1} {2}", this.address, this.endAddress, this.source.GetName());
        }
        else
        {
          result = String.Format("{0} to {1} {2}[{3}]", this.address, this.endAddress, this.source.GetName(), this.source.GetSize());
        }              
      }
      else if (this.source.GetIdentity() == this.source.GetName())
      {
        if (this.source.GetSize() == -1 /* ~IsArray */)        
        {
          result = this.source.GetName().ToString();
        }
        else
        {
          result = String.Format("{0}[{1}]", this.source.GetName(), this.source.GetSize());
        }
      }
      else if (this.source.GetSize() == -1 /* ~IsArray */)
      {
        result = String.Format("{0} {1}", this.source.GetIdentity(), this.source.GetName());
      }
      else
      {
        result = String.Format("{0} {1}[{2}]", this.source.GetIdentity(), this.source.GetName(), this.source.GetSize());
      }
      
      return result;
    }

    // Static Methods for Overloaded Of 

    public static PlcType Of<T>()
    {
      // T is the CLR type; GetTypeCode finds its code and throws for types it does not support.
      return Of(typeof(T));
    }

    public static PlcType Of<T>(PlcIdentity identity)
    {
      return Of(typeof(T), identity);
    }

    public static PlcType Of<T>(PlcIdentity identity, int length)
    {
      return Of(typeof(T), identity, length);
    }

    public static PlcType Of<T>(PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      return Of(typeof(T), layout, members);
    }

    public static PlcType Of<T>(PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      // The cast is needed so the call binds to the IEnumerable overload. Passing the array as it
      // is would bind back to this params overload and recurse.
      return Of<T>(layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      return Of(typeof(T), identity, layout, members);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of<T>(identity, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcName name)
    {
      return Of(typeof(T), identity, name);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      return Of(typeof(T), identity, name, layout, members);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of<T>(identity, name, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of<T>(PlcIdentity identity, PlcName name, int length)
    {
      return Of(typeof(T), identity, name, length);
    }

    public static PlcType Of(Type type)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);                  
      // Overloads taking a Type derive the code with GetTypeCode. Those taking a code derive the
      // CLR type with GetType.
      return Of(GetTypeCode(type), type);
    }

    public static PlcType Of(Type type, PlcIdentity identity)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity);
    }

    public static PlcType Of(Type type, PlcIdentity identity, int length)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity, length);
    }

    public static PlcType Of(Type type, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, layout, members);
    }

    public static PlcType Of(Type type, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      // The cast selects the IEnumerable overload instead of recursing into this one.
      return Of(type, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity, layout, members);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(type, identity, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcName name)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity, name);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcName name, int length)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity, name, length);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      ArgumentGuard.ValidateNotNull(type, "type", false);
      return Of(GetTypeCode(type), type, identity, name, layout, members);
    }

    public static PlcType Of(Type type, PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(type, identity, name, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode)
    {
      // GetType throws for codes it does not know, so this call fails before a descriptor is made.
      var type = GetType(typeCode);
      return Of(typeCode, type);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, int length)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity, length);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, identity, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcName name)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity, name);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcName name, int length)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity, name, length);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      var type = GetType(typeCode);
      return Of(typeCode, type, identity, name, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, identity, name, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType)
    {
      // With no identity, the type code's name is passed as the identity, and length -1 makes a
      // scalar.
      return Of(typeCode, frameworkType, typeCode.ToString(), -1);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity)
    {
      return Of(typeCode, frameworkType, identity, -1);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, int length)
    {
      // Types given without members get layout Default and an empty member list.
      return Of(typeCode, frameworkType, identity, length, PlcTypeLayout.Default, new IPlcMemberInfo[0]);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      // Length -1 keeps a type built from members a single value, not an array.
      return Of(typeCode, frameworkType, -1, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, -1, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      return Of(typeCode, frameworkType, identity, -1, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, identity, -1, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length)
    {
      return Of(typeCode, frameworkType, length, PlcTypeLayout.Default, new IPlcMemberInfo[0]);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      // The code's name is passed as the identity here and, through the next overload, as the name
      // too.
      return Of(typeCode, frameworkType, typeCode.ToString(), length, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, length, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, int length, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      // When only an identity is given, the name defaults to the code's name.
      return Of(typeCode, frameworkType, identity, typeCode.ToString(), length, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, int length, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, identity, length, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name)
    {
      return Of(typeCode, frameworkType, identity, name, -1);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name, int length)
    {
      return Of(typeCode, frameworkType, identity, name, length, PlcTypeLayout.Default, new IPlcMemberInfo[0]);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      return Of(typeCode, frameworkType, identity, name, -1, layout, members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, identity, name, -1, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name, int length, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
      // Every public Of overload ends here. The arguments are bundled into a descriptor, and the
      // cached or newly built type is returned.
      return Of<PlcType>(new PlcTypeDescriptor(typeCode, frameworkType, identity, name, length, layout, members));
    }

    public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcIdentity identity, PlcName name, int length, PlcTypeLayout layout, params IPlcMemberInfo[] members)
    {
      return Of(typeCode, frameworkType, identity, name, length, layout, (IEnumerable<IPlcMemberInfo>)members);
    }

    private static T Of<T>(PlcTypeDescriptor source) where T : PlcType
    {
      ArgumentGuard.ValidateNotNull(source, "source", false);
      // Picks the subclass by code and, for codes with array forms, by length -1 versus any other
      // length. Date, DateTime, DateTimeLong, S5Time, Time, TimeOfDay, String and Object always
      // get their single class. Codes not listed, such as Empty, return null and nothing is
      // cached.
      return Of<T>(source, s =>
        {
          if (s.GetTypeCode() == PlcTypeCode.Bool)
          {
            if (s.GetSize() == -1)
            {
              return new PlcBooleanType(s) as T;
            }

            return new PlcBooleanArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Byte)
          {
            if (s.GetSize() == -1)
            {
              return new PlcByteType(s) as T;
            }

            return new PlcByteArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Char)
          {
            if (s.GetSize() == -1)
            {
              return new PlcCharType(s) as T;
            }

            return new PlcCharArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Date)
          {
            return new PlcDateType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.DateTime)
          {
            return new PlcDateTimeType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.DateTimeLong)
          {
            return new PlcDateTimeLongType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.S5Time)
          {
            return new PlcS5TimeType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Time)
          {
            return new PlcTimeType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.TimeOfDay)
          {
            return new PlcTimeOfDayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Int)
          {
            if (s.GetSize() == -1)
            {
              return new PlcInt16Type(s) as T;
            }

            return new PlcInt16ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.DInt)
          {
            if (s.GetSize() == -1)
            {
              return new PlcInt32Type(s) as T;
            }

            return new PlcInt32ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.LInt)
          {
            if (s.GetSize() == -1)
            {
              return new PlcInt64Type(s) as T;
            }

            return new PlcInt64ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Real)
          {
            if (s.GetSize() == -1)
            {
              return new PlcRealType(s) as T;
            }

            return new PlcRealArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.LReal)
          {
            if (s.GetSize() == -1)
            {
              return new PlcLRealType(s) as T;
            }

            return new PlcLRealArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Double)
          {
            if (s.GetSize() == -1)
            {
              return new PlcDoubleType(s) as T;
            }

            return new PlcDoubleArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Word)
          {
            if (s.GetSize() == -1)
            {
              return new PlcUInt16Type(s) as T;
            }

            return new PlcUInt16ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.DWord)
          {
            if (s.GetSize() == -1)
            {
              return new PlcUInt32Type(s) as T;
            }

            return new PlcUInt32ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.LWord)
          {
            if (s.GetSize() == -1)
            {
              return new PlcUInt64Type(s) as T;
            }

            return new PlcUInt64ArrayType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.String)
          {
            return new PlcStringType(s) as T;
          }

          if (s.GetTypeCode() == PlcTypeCode.Object)
          {
            return new PlcObjectType(s) as T;
          }

          return null;
        });
    }

    private static T Of<T>(PlcTypeDescriptor source, Func<PlcTypeDescriptor, T> factory) where T : PlcType
    {
      ArgumentGuard.ValidateNotNull(source, "source", false);
      ArgumentGuard.ValidateNotNull(factory, "factory", false);
      T instance = null;
      // Lookup and construction happen inside one lock, so two threads asking for the same
      // descriptor cannot both build it. A hit returns without calling the factory, and the cast
      // assumes the cached instance is a T.
      lock (Sync)
      {
        instance = (T)TypesByIdentity[source];
        if (instance == null) { instance = factory(source); }
      }

      return instance;
    }

    /// <summary>
    /// Places relative members one after another from the identity's address (byte 0 of a bare
    /// operand) as the layout says; members that are absolute already keep their address.
    /// </summary>
    internal static IEnumerable<IPlcMemberInfo> GetAbsoluteMembers(PlcIdentity identity, PlcTypeLayout layout, IPlcMemberInfo[] members)
    {
      // An identity that is neither an address nor an operand fails the cast with
      // InvalidCastException. Being an iterator, this throws only when enumeration starts.
      PlcAddress start = identity as PlcAddress ?? new PlcByteAddress((PlcOperand)identity, 0);
      // The layout returns one address per member, in member order.
      PlcAddress[] addresses = layout.GetAddresses(start, members);
      for (int index = 0; index < members.Length; index++)
      {
        yield return members[index].MakeAbsoluteMember(addresses[index]);
      }
    }

    internal static PlcAddress ResolveAddress(PlcIdentity identity, PlcTypeCode typeCode)
    {
      var absoluteAddress = identity as PlcAddress;
      var operand = identity as PlcOperand;
      var rawType = GetRawType(typeCode);
      if (absoluteAddress != null)
      {
        // An address identity keeps its operand and byte and is rewrapped in the unit the type
        // code needs.
        operand = absoluteAddress.Operand;
        if (rawType == PlcRawType.Bit)
        {
          if (absoluteAddress.RawType != PlcRawType.Bit)
          {
            // A non-bit address used for a Bool becomes bit 0 of the same byte.
            absoluteAddress = new PlcBitAddress(operand, absoluteAddress.ByteNumber, 0);
          }
        }
        else
        {
          if (absoluteAddress.RawType == PlcRawType.Bit)
          {
            // A bit address used for a byte-based type first moves one byte forward. A bit in byte
            // 4 yields, for an Int, a Word address at byte 5.
            absoluteAddress = absoluteAddress.Offset(0, 1);
          }

          // The Byte, Word or DWord address is rebuilt at that byte number, dropping the incoming
          // unit.
          if (rawType == PlcRawType.Byte)
          {
            absoluteAddress = new PlcByteAddress(operand, absoluteAddress.ByteNumber);
          }
          else if (rawType == PlcRawType.Word)
          {
            absoluteAddress = new PlcWordAddress(operand, absoluteAddress.ByteNumber);
          }
          else if (rawType == PlcRawType.DWord)
          {
            absoluteAddress = new PlcDWordAddress(operand, absoluteAddress.ByteNumber);
          }
        }
      }
      else if (operand != null && operand.Type == PlcOperandType.DataBlock)
      {
        // A bare data-block operand is anchored at byte 0, or at bit 0 of byte 0 for Bool.
        if (rawType == PlcRawType.Bit)
        {
          absoluteAddress = new PlcBitAddress(operand, 0, 0);
        }
        else if (rawType == PlcRawType.Byte)
        {
          absoluteAddress = new PlcByteAddress(operand, 0);
        }
        else if (rawType == PlcRawType.Word)
        {
          absoluteAddress = new PlcWordAddress(operand, 0);
        }
        else if (rawType == PlcRawType.DWord)
        {
          absoluteAddress = new PlcDWordAddress(operand, 0);
        }
      }
      else
      {
        // Any other identity is rejected, including null, names and operands that are not data
        // blocks.
        throw new ArgumentException();
      }

      return absoluteAddress;
    }

    internal static IEnumerable<IPlcMemberInfo> EnumerateMembers(PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {      
      // Members are always placed from a byte address, whatever the type's own unit, so a Word
      // start at byte 6 becomes a Byte address at byte 6. As an iterator, nothing here runs, not
      // even ResolveAddress's exception, until the sequence is first enumerated.
      var absoluteElementByteIdentity = ResolveAddress(identity, PlcTypeCode.Byte);
      // The members are copied to an array once, so the layout and the loop see the same members
      // in the same order.
      IPlcMemberInfo[] memberArray = members.ToArray();
      PlcAddress[] memberAddresses = layout.GetAddresses(absoluteElementByteIdentity, memberArray);
      for (var i = 0; i < memberArray.Length; i++)
      {
        var relativeMember = memberArray[i];
        PlcAddress memberAddress;
        // Already absolute members are passed through unchanged; only relative ones take their
        // layout slot.
        if (!relativeMember.Type.IsAbsolute)
        {
          memberAddress = memberAddresses[i];
          relativeMember = relativeMember.MakeAbsoluteMember(memberAddress);
        }

        yield return relativeMember;
      }
    }
  }
}
