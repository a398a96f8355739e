/*
 * Describes a typed value in controller memory by wrapping a TagDescriptor. From that descriptor
 * it derives a raw access width, a first and last address, and sizes in bits and bytes. The
 * constructor computes these once and adds every new instance to a shared registry keyed by
 * descriptor. GetOrCreate checks that registry under the same lock before it builds a subclass
 * through CreateTag. Static helpers translate between controller data types, raw widths and CLR
 * types and report sizes, while WithSource, GetElement and GetChild derive new tags placed at
 * computed addresses.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Welrator.Advanced;

internal abstract partial class PlcTag : INamed, ITyped, IPlcIndexable2<PlcTag>, IPlcIndexable
{
    #region Static definition
    /// <summary>
    /// Maps each TagDescriptor to the PlcTag built for it. It is shared by all instances and
    /// threads, so every read and write happens while holding registryLock.
    /// </summary>
    static HybridDictionary registry = new HybridDictionary();
    /// <summary>
    /// The constructor adds under this lock and GetOrCreate reads under it. Monitor locks are
    /// reentrant, so a constructor running inside GetOrCreate's lock can take it again without
    /// blocking.
    /// </summary>
    static object registryLock = new object();
    #endregion

    #region Fields
    /// <summary>
    /// Address of the first element, or null when the container is neither an address nor a block
    /// address the constructor can turn into one. ToString, GetElement and IsDirectlyAddressable
    /// branch on this being null.
    /// </summary>
    PlcAddress2 firstAddress;

    string description;

    /// <summary>
    /// Address of the last element. It equals firstAddress for scalars, moves forward for arrays
    /// and strings, and for objects comes from the last child.
    /// </summary>
    PlcAddress2 lastAddress;

    TagDescriptor descriptor;

    /// <summary>
    /// Taken from the container address when one is given, otherwise derived from the data type.
    /// GetChild(PlcAddress2) only accepts addresses of this same width.
    /// </summary>
    PlcRawType rawType;

    /// <summary>
    /// Set only by WithSource, on the tag it returns, and points back to the tag it was derived
    /// from. It is null on tags built any other way, which GetChild uses to tell root tags from
    /// derived ones.
    /// </summary>
    PlcTag parent;

    /// <summary>
    /// Bytes the value occupies, including the two length bytes of strings; for objects it is the
    /// sum of the children's byte sizes.
    /// </summary>
    int byteSize;

    /// <summary>
    /// Bits the value occupies. It sums the children for objects, and for non-bool arrays it is
    /// byteSize times 8.
    /// </summary>
    int bitSize;

    #endregion

    #region Constructors
    /// <summary>
    /// Computes the raw width, the addresses and the sizes from the descriptor, then adds this
    /// instance to the registry. registry.Add throws for a descriptor already present, so building
    /// a second tag for an equal descriptor directly fails; GetOrCreate avoids this by looking the
    /// descriptor up first.
    /// </summary>
    internal PlcTag(TagDescriptor tagDescriptor)
    {
        ArgumentGuard.ValidateNotNull(tagDescriptor, StringTable.aqh(0x44F23D32), false);

        descriptor = tagDescriptor;

        PlcAddress2 imgOffsetType = descriptor.Container() as PlcAddress2;
        BlockAddress parentSubAreaType = descriptor.Container() as BlockAddress;

        // When the container is not already an address, the width comes from the data type. A
        // block address whose kind is not BlockKind.Unknown then gets a zero-offset address of that
        // width; any other container leaves firstAddress null.
        if (imgOffsetType == null)
        {
            rawType = ToRawType(descriptor.DataType());

            // Object maps to Byte, so an object placed on such a block gets a byte-wide address at
            // offset 0.
            if (parentSubAreaType != null && parentSubAreaType.GetKind() != BlockKind.Unknown)
            {
                if (rawType == PlcRawType.Bit)
                {
                    imgOffsetType = new BitValue(parentSubAreaType, 0, 0);
                }
                else if (rawType == PlcRawType.Byte)
                {
                    imgOffsetType = new PlcByte2(parentSubAreaType, 0);
                }
                else if (rawType == PlcRawType.Word)
                {
                    imgOffsetType = new WordTag(parentSubAreaType, 0);
                }
                else if (rawType == PlcRawType.DWord)
                {
                    imgOffsetType = new DWordValue(parentSubAreaType, 0);
                }
                else if (rawType == PlcRawType.LWord)
                {
                    imgOffsetType = new LWordTag(parentSubAreaType, 0);
                }
            }
        }
        else
        {
            // An explicit address wins over the data type, so an Int tag given a byte-wide address
            // gets a Byte raw type.
            rawType = imgOffsetType.GetDataType();
        }

        firstAddress = imgOffsetType;
        // Scalars keep lastAddress equal to firstAddress unless the object branch or the array
        // branch below moves it.
        lastAddress = firstAddress;

        int typecount;

        // itemsPerByte ends up holding one element's size in bits and stepOverBytes its size in
        // bytes.
        int itemsPerByte = 0;
        int stepOverBytes = 0;

        if (descriptor.DataType() == PlcDataType.Object)
        {
            // For an object, the element size is the sum of its children's sizes: children of 16
            // and 32 bits give 48 bits.
            itemsPerByte = descriptor.Children().Sum(child => child.GetDataType().bitSize);
            stepOverBytes = descriptor.Children().Sum(child => child.GetDataType().byteSize);
        }
        else
        {
            PlcDataType pt = descriptor.DataType();
            // GetSizeOf throws for Empty, so a descriptor of that type fails here.
            itemsPerByte = GetSizeOf(pt, false);
            stepOverBytes = GetSizeOf(pt, true);
        }

        // Length -1 marks a scalar; any other value, including 0, is treated as an array length.
        if (descriptor.Length() == -1)
        {
            //scalar
            byteSize = stepOverBytes;
            bitSize = itemsPerByte;

            // if the tag is a object try to get the bit/byte offset from the child tags
            if (descriptor.DataType() == PlcDataType.Object)
            {
                IPlcNode[] childTags = descriptor.Children();

                if (childTags.Length > 0)
                {
                    // For an object, the range runs from its first child's first address to its
                    // last child's last address. The container-derived address is kept where a
                    // child has none, and the address stays as is when there are no children.
                    firstAddress = childTags[0].GetDataType().firstAddress ?? firstAddress;

                    lastAddress = childTags[childTags.Length - 1].GetDataType().lastAddress ?? lastAddress;
                }
            }
        }
        else if (descriptor.DataType() == PlcDataType.Bool)
        {   //round up to nearest num bytes
            // Bool arrays are packed eight to a byte. Length 10 gives Math.Ceiling(10 / 8.0) = 2
            // byte steps, while bitSize is ten times the element's bit size.
            byteSize = (int)(stepOverBytes * Math.Ceiling(((double)descriptor.Length()) / 8));
            bitSize = itemsPerByte * descriptor.Length();
        }
        else
        {   //num bytes for array of strings or standard types
            // With a 2-byte element and Length 10, byteSize is 20.
            byteSize = stepOverBytes * descriptor.Length();

            //strings add 2 bytes for data len since only actual data len is written in image
            if (descriptor.DataType() == PlcDataType.String)
            {
                // A byte-sized step of 1 and Length 10 would give 12 bytes.
                byteSize += 2;
            }

            // Because it is derived from bytes, bitSize includes the string length bytes.
            bitSize = byteSize * 8; //8 bits per byte
        }

        // Only arrays move lastAddress, and only when there is an address to offset from.
        if (firstAddress != null && descriptor.Length() != -1)
        {
            typecount = descriptor.Length();

            // Length n places the last element at index n - 1. Length 0 keeps typecount at 0, so a
            // non-string array ends where it starts.
            if (typecount > 0)
                typecount--;

            if (descriptor.DataType() == PlcDataType.String)
            {
                // Strings add two steps for the length bytes, so Length 10 gives typecount 9 + 2 =
                // 11.
                typecount += 2;
            }

            if (rawType == PlcRawType.Bit)
            {
                // Bit arrays are offset in bits: a 1-bit element with Length 10 puts the last
                // address 9 bits past the first.
                lastAddress = firstAddress.Offset(0, 0, typecount * itemsPerByte);
            }
            else
            {
                // With a 2-byte element and Length 10, the last element starts 9 * 2 = 18 bytes
                // past the first.
                lastAddress = firstAddress.Offset(0, typecount * stepOverBytes);
            }
        }

        // Registration is the last step, so a tag whose size or address calculation throws is
        // never added to the registry.
        lock (registryLock)
        {
            registry.Add(descriptor, this);
        }
    }
    #endregion

    #region Methods(Static)

    /// <summary>
    /// Maps a data type to the access width used to read it. Byte, Char, DateTimeLong, String and
    /// Object all read byte-wise, and Empty or any unlisted value throws ArgumentException.
    /// </summary>
    public static PlcRawType ToRawType(PlcDataType dataType)
    {
        if (dataType == PlcDataType.Bool)
        {
            return PlcRawType.Bit;
        }
        if (dataType == PlcDataType.Byte || dataType == PlcDataType.Char || dataType == PlcDataType.DateTimeLong || dataType == PlcDataType.String || dataType == PlcDataType.Object)
        {
            return PlcRawType.Byte;
        }
        if (dataType == PlcDataType.Int || dataType == PlcDataType.Word || dataType == PlcDataType.Date || dataType == PlcDataType.S5Time)
        {
            return PlcRawType.Word;
        }
        if (dataType == PlcDataType.DInt || dataType == PlcDataType.DWord || dataType == PlcDataType.Real || dataType == PlcDataType.Double || dataType == PlcDataType.Time || dataType == PlcDataType.TimeOfDay)
        {
            return PlcRawType.DWord;
        }
        if (dataType == PlcDataType.DateTime || dataType == PlcDataType.LInt || dataType == PlcDataType.LWord || dataType == PlcDataType.LReal)
        {
            return PlcRawType.LWord;
        }

        throw new ArgumentException(ResourceStrings.GetLocalizedText11());
    }

    /// <summary>
    /// Goes through ToDataType first, so an unsupported CLR type throws there before any width is
    /// chosen.
    /// </summary>
    public static PlcRawType ToRawType(Type type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return ToRawType(ToDataType(type));
    }

    public static int GetSizeOf(PlcRawType plcRawType)
    {
        return GetSizeOf(plcRawType, true);
    }

    /// <summary>
    /// Returns the size of the type specified in bytes or in bits
    /// </summary>
    /// <param name="plcRawType"></param>
    /// <param name="inBytes">If true returns the size in bytes otherwise in bits</param>
    /// <returns></returns>
    public static int GetSizeOf(PlcRawType plcRawType, bool inBytes)
    {
        // The size comes entirely from RawTypeConverter; the inBytes flag selects bytes or bits.
        return RawTypeConverter.GetSize(plcRawType, inBytes);
    }

    public static int GetSizeOf(PlcDataType dataType)
    {
        return GetSizeOf(dataType, true);
    }

    /// <summary>
    /// Returns the size of the type specified in bytes or in bits
    /// </summary>
    /// <param name="dataType"></param>
    /// <param name="inBytes">If true returns the size in bytes otherwise in bits</param>
    /// <returns></returns>
    public static int GetSizeOf(PlcDataType dataType, bool inBytes)
    {
        // DateTimeLong is special-cased because ToRawType maps it to Byte, which would report one
        // byte's size instead of the full 12 bytes or 96 bits.
        if (dataType == PlcDataType.DateTimeLong)
        {
            return inBytes ? 12 : 96;
        }

        return GetSizeOf(ToRawType(dataType), inBytes);
    }

    public static int GetSizeOf(Type type)
    {
        return GetSizeOf(type, true);
    }

    public static int GetSizeOf(Type type, bool inBytes)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return GetSizeOf(ToDataType(type), inBytes);
    }

    /// <summary>
    /// Counts the raw widths whose bit size is at most the data type's bit size. It then returns
    /// that many values taken from the start of the PlcRawType declaration order. Empty skips the
    /// count and yields an empty array, since GetSizeOf would throw for it.
    /// </summary>
    public static PlcRawType[] GetCompatibleRawTypes(PlcDataType dataType)
    {
        int typeCount = 0;
        PlcRawType[] plcRawTypes = new PlcRawType[0];
        if (dataType != PlcDataType.Empty)
        {
            int byteCount = GetSizeOf(dataType, false);

            foreach (object plcRawType in Enum.GetValues(typeof(PlcRawType)))
            {
                if (GetSizeOf((PlcRawType)plcRawType, false) <= byteCount)
                {
                    typeCount++;
                }
            }

            if (typeCount > 0)
            {
                plcRawTypes = new PlcRawType[typeCount];
                Array.Copy(Enum.GetValues(typeof(PlcRawType)), plcRawTypes, plcRawTypes.Length);
            }
        }

        return plcRawTypes;
    }

    public static PlcRawType[] GetCompatibleRawTypes(Type type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return GetCompatibleRawTypes(ToDataType(type));
    }

    /// <summary>
    /// Not an exact inverse of ToDataType: LReal maps to double, which ToDataType turns into
    /// Double. Time and S5Time map to TimeSpan, which comes back as TimeOfDay, and Date and
    /// DateTimeLong come back as DateTime. Unlisted values throw ArgumentException.
    /// </summary>
    public static Type ToClrType(PlcDataType dataType)
    {
        if (dataType == PlcDataType.Empty)
        {
            return typeof(void);
        }
        if (dataType == PlcDataType.Bool)
        {
            return typeof(bool);
        }
        if (dataType == PlcDataType.Byte)
        {
            return typeof(byte);
        }
        if (dataType == PlcDataType.Char)
        {
            return typeof(char);
        }
        if (dataType == PlcDataType.Int)
        {
            return typeof(short);
        }
        if (dataType == PlcDataType.Word)
        {
            return typeof(ushort);
        }
        if (dataType == PlcDataType.DInt)
        {
            return typeof(int);
        }
        if (dataType == PlcDataType.DWord)
        {
            return typeof(uint);
        }
        if (dataType == PlcDataType.LInt)
        {
            return typeof(long);
        }
        if (dataType == PlcDataType.LWord)
        {
            return typeof(ulong);
        }
        if (dataType == PlcDataType.Real)
        {
            return typeof(float);
        }
        if (dataType == PlcDataType.LReal || dataType == PlcDataType.Double)
        {
            return typeof(double);
        }
        if (dataType == PlcDataType.Time || dataType == PlcDataType.TimeOfDay || dataType == PlcDataType.S5Time)
        {
            return typeof(TimeSpan);
        }
        if (dataType == PlcDataType.Date || dataType == PlcDataType.DateTime || dataType == PlcDataType.DateTimeLong)
        {
            return typeof(DateTime);
        }
        if (dataType == PlcDataType.String)
        {
            return typeof(string);
        }
        if (dataType == PlcDataType.Object)
        {
            return typeof(DynamicRecord);
        }

        throw new ArgumentException(ResourceStrings.GetLocalizedText11());
    }

    /// <summary>
    /// A scalar and a one-dimensional array of the same primitive give one data type, so int and
    /// int[] both give DInt. Arrays of TimeSpan, DateTime or string are not matched and throw
    /// ArgumentException.
    /// </summary>
    public static PlcDataType ToDataType(Type type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        if (type == typeof(bool) || type == typeof(bool[]))
        {
            return PlcDataType.Bool;
        }
        if (type == typeof(byte) || type == typeof(byte[]))
        {
            return PlcDataType.Byte;
        }
        if (type == typeof(char) || type == typeof(char[]))
        {
            return PlcDataType.Char;
        }
        if (type == typeof(short) || type == typeof(short[]))
        {
            return PlcDataType.Int;
        }
        if (type == typeof(ushort) || type == typeof(ushort[]))
        {
            return PlcDataType.Word;
        }
        if (type == typeof(int) || type == typeof(int[]))
        {
            return PlcDataType.DInt;
        }
        if (type == typeof(uint) || type == typeof(uint[]))
        {
            return PlcDataType.DWord;
        }
        if (type == typeof(long) || type == typeof(long[]))
        {
            return PlcDataType.LInt;
        }
        if (type == typeof(ulong) || type == typeof(ulong[]))
        {
            return PlcDataType.LWord;
        }
        if (type == typeof(float) || type == typeof(float[]))
        {
            return PlcDataType.Real;
        }
        if (type == typeof(double) || type == typeof(double[]))
        {
            return PlcDataType.Double;
        }
        if (type == typeof(TimeSpan))
        {
            return PlcDataType.TimeOfDay;
        }
        if (type == typeof(DateTime))
        {
            return PlcDataType.DateTime;
        }
        if (type == typeof(string))
        {
            return PlcDataType.String;
        }
        // IsSubclassOf is false for the type itself, so DynamicRecord itself throws and only
        // derived classes map to Object.
        if (type.IsClass && type.IsSubclassOf(typeof(DynamicRecord)))
        {
            return PlcDataType.Object;
        }

        throw new ArgumentException(ResourceStrings.GetLocalizedText6());
    }

    public static bool IsCompatible(PlcDataType dataType, PlcRawType plcRawType)
    {
        // A raw width is compatible when its bit size does not exceed the data type's. Empty throws
        // here through ToRawType.
        int maxSizeForType = GetSizeOf(dataType, false);
        return GetSizeOf(plcRawType, false) <= maxSizeForType;
    }

    /// <summary>
    /// Bool and Char count as numeric here. Date, time, string and object types do not, which makes
    /// GetElementAt reject them.
    /// </summary>
    public static bool IsNumeric(PlcDataType dataType)
    {
        switch (dataType)
        {
            case PlcDataType.Bool:
            case PlcDataType.Byte:
            case PlcDataType.Char:
            case PlcDataType.Word:
            case PlcDataType.DWord:
            case PlcDataType.LWord:
            case PlcDataType.Int:
            case PlcDataType.DInt:
            case PlcDataType.LInt:
            case PlcDataType.Real:
            case PlcDataType.LReal:
            case PlcDataType.Double:
                return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Returns the first address, which is null when the constructor could not derive one.
    /// </summary>
    public PlcAddress2 Create()
    {
        return firstAddress;
    }

    public virtual object CreateInstance()
    {
        // For arrays, Activator.CreateInstance receives the descriptor's Length and makes an array
        // with that many elements. Scalars need a value type or a parameterless constructor.
        if (IsArray())
        {
            return Activator.CreateInstance(GetClrType(), GetArrayLength());
        }

        return Activator.CreateInstance(GetClrType());
    }

    public string Description { get { return description; } set { description = value; } }

    #region ap
    public PlcAddress2 GetLastRawData()
    {
        return lastAddress;
    }

    public Type GetClrType()
    {
        return descriptor.ValueType();
    }

    public bool IsSizedArray()
    {
        // Length -1 or 0 makes this false even when the CLR type is an array; GetElement then
        // returns null.
        return IsArray() && descriptor.Length() > 0;
    }

    public PlcValue2 GetSource()
    {
        return descriptor.Container();
    }

    /// <summary>
    /// A tag needs no relocation when it has an address, or its container is a block address of
    /// kind BlockKind.DataBlock, and no child occupies any bits. Objects ignore the address part and
    /// depend only on their children, so a childless object is addressable. WithSource returns the
    /// tag unchanged when this is true, and GetChild(int, int, int) requires it.
    /// </summary>
    public bool IsDirectlyAddressable()
    {
        bool directOffsetType = false;

        if (firstAddress != null)
        {
            directOffsetType = true;
        }
        else
        {
            BlockAddress parentSubAreaType = descriptor.Container() as BlockAddress;
            if (parentSubAreaType != null)
            {
                directOffsetType = parentSubAreaType.GetKind() == BlockKind.DataBlock;
            }
        }

        bool noChildTags = !descriptor.Children().Any(child => child.GetDataType().bitSize > 0);

        if (GetDataType() == PlcDataType.Object)
        {
            return noChildTags;
        }
        else
        {
            return directOffsetType && noChildTags;
        }
    }

    public bool IsArray()
    {
        return descriptor.ValueType().IsArray;
    }

    public bool IsClassType()
    {
        return descriptor.ValueType().IsClass;
    }

    public ArrayLayout GetLayout()
    {
        return descriptor.Owner();
    }

    public int GetArrayLength()
    {
        return descriptor.Length();
    }

    public IPlcNode[] GetChildren()
    {
        return descriptor.Children();
    }

    public TrimmedName Name
    {
        get
        {
            return descriptor.Identifier();
        }
    }

    public PlcTag GetParent()
    {
        return parent;
    }

    public int GetByteSize()
    {
        return byteSize;
    }

    public int GetBitSize()
    {
        return bitSize;
    }

    PlcTag ITyped.Type
    {
        get
        {
            return this;
        }
    }

    #region ap
    public PlcDataType GetDataType()
    {
        return descriptor.DataType();
    }
    #endregion

    /// <summary>
    /// The base throws NotSupportedException and subclasses may override it; GetArrayData succeeds
    /// only when the result is an IPlcVariable.
    /// </summary>
    public virtual ITyped GetTypeInfo()
    {
        throw new NotSupportedException(StringTable.aqh(0x44F23D23));
    }

    public IPlcVariable GetArrayData()
    {
        IPlcVariable result = GetTypeInfo() as IPlcVariable;
        if (result != null)
        {
            return result;
        }
        // Reached both when GetTypeInfo returns null and when it returns something that is not an
        // IPlcVariable.
        throw new InvalidOperationException(StringTable.aqh(0x44F23C8F));
    }

    #endregion

    #region Type/object methods
    /// <summary>
    /// Equals and GetHashCode both delegate to the descriptor, so tags with equal descriptors are
    /// equal and hash alike. This matches how the registry keys them.
    /// </summary>
    public override bool Equals(object obj)
    {
        return IsSameAs(obj as PlcTag);
    }

    public bool IsSameAs(PlcTag other)
    {
        if (other == null)
        {
            return false;
        }
        return descriptor.IsEqualTo(other.descriptor);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns null unless this is a sized array, and the index must lie in 0..Length-1. Each
    /// element is a new scalar tag of the same data type placed index elements past firstAddress.
    /// </summary>
    public PlcTag GetElement(int index)
    {
        PlcTag element = null;

        if (IsSizedArray())
        {
            ArgumentGuard.ValidateInRange<int>(index, StringTable.aqh(0x44F22839), 0, descriptor.Length() - 1);

            //This time we need the offset type before indexing so the network type
            //is correct for multiple bit types
            PlcAddress2 imgOffsetType = null;

            // Bit arrays step in bits, so index 5 with a 1-bit element lands 5 bits past the first
            // address. Other types step in whole bytes, so index 3 of a 4-byte type lands 12 bytes
            // past it.
            if (rawType == PlcRawType.Bit)
            {
                int bitCountForType = GetSizeOf(descriptor.DataType(), false);
                imgOffsetType = firstAddress.Offset(0, 0, bitCountForType * index);
            }
            else
            {
                int byteCountForType = GetSizeOf(descriptor.DataType(), true);
                imgOffsetType = firstAddress.Offset(0, byteCountForType * index);
            }

            // Goes through Create(PlcDataType, PlcValue2), so the element gets the default CLR
            // type from ToClrType and Length -1.
            element = Create(descriptor.DataType(), (PlcValue2)imgOffsetType);
        }
        return element;
    }

    public override int GetHashCode()
    {
        return descriptor.GetHashCode();
    }

    /// <summary>
    /// Tags that are already directly addressable come back unchanged. Otherwise an address of this
    /// tag's width is derived from the source, and the children are laid out from the start of the
    /// source. A new tag is then built with the same data type, CLR type, length and layout, and
    /// its parent is set to this tag. The source must be an address or a block address of kind
    /// BlockKind.DataBlock, or CreateRawData throws.
    /// </summary>
    public PlcTag WithSource(PlcValue2 source)
    {
        ArgumentGuard.ValidateNotNull(source, StringTable.aqh(0x44F22F97), false);
        if (IsDirectlyAddressable())
        {
            return this;
        }

        //build offset type
        PlcAddress2 imgOffsetType = CreateRawData(source, descriptor.DataType());

        //build tag subitem list and build tag associated with tag that the subitems are generated from
        IEnumerable<IPlcNode> childTags = EnumerateChildren((PlcValue2)imgOffsetType, descriptor.Owner(), descriptor.Children());

        // The name is the container when that is a TrimmedName, otherwise the identifier.
        TrimmedName parentKey = descriptor.Container() as TrimmedName ?? descriptor.Identifier();
        PlcTag tag = Create(descriptor.DataType(), descriptor.ValueType(), (PlcValue2)imgOffsetType, parentKey, descriptor.Length(), descriptor.Owner(), childTags);

        if (tag != null)
        {
            // Only this derived tag records a parent. GetChild later uses it to rebuild from the
            // original descriptor.
            tag.parent = this;
        }
        return tag;
    }

    public PlcTag GetFirstElement()
    {
        return GetElementAt(0);
    }

    /// <summary>
    /// Rejects arrays and non-numeric types. It then builds a tag of the same data type over the
    /// same container with count as its Length, so count -1 gives a scalar and any other value an
    /// array.
    /// </summary>
    public PlcTag GetElementAt(int count)
    {
        if (IsArray())
        {
            throw new NotSupportedException(StringTable.aqh(0x44F23C41));
        }
        if (!IsNumeric(GetDataType()))
        {
            throw new NotSupportedException(StringTable.aqh(0x44F23C7C));
        }

        return Create(GetDataType(), GetSource(), count);
    }

    public PlcTag GetChild(int index)
    {
        return GetChild(index, 0);
    }

    IPlcIndexable IPlcIndexable.GetChild(int index)
    {
        return GetChild(index);
    }

    public PlcTag GetChild(int index, int byteOffset)
    {
        return GetChild(index, byteOffset, 0);
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int byteOffset)
    {
        return GetChild(index, byteOffset);
    }

    /// <summary>
    /// Requires a directly addressable tag. It offsets firstAddress by the element index, bytes and
    /// bits, then hands the result to GetChild(PlcAddress2).
    /// </summary>
    public PlcTag GetChild(int index, int byteOffset, int bitOffset)
    {
        if (!IsDirectlyAddressable())
        {
            throw new InvalidOperationException(ResourceStrings.GetLocalizedText3());
        }

        return GetChild(firstAddress.Offset(index, byteOffset, bitOffset));
    }

    IPlcIndexable IPlcIndexable.GetChild(int index, int byteOffset, int bitOffset)
    {
        return GetChild(index, byteOffset, bitOffset);
    }

    /// <summary>
    /// Rebuilds the tag at another address. A directly addressable root object is rejected, and the
    /// address must have the same raw width as this tag.
    /// </summary>
    public PlcTag GetChild(PlcAddress2 address)
    {
        ArgumentGuard.ValidateNotNull(address, StringTable.aqh(0x44F225D6), false);

        if (IsDirectlyAddressable() && parent == null && descriptor.DataType() == PlcDataType.Object)
        {
            throw new InvalidOperationException(ResourceStrings.GetLocalizedText2());
        }

        if (rawType != address.GetDataType())
        {
            throw new ArgumentException(ResourceStrings.GetLocalizedText1());
        }

        TagDescriptor t = descriptor;
        // For an addressable tag that came from WithSource, the parent's descriptor supplies the
        // type, length, layout and children. The new tag therefore mirrors the original rather
        // than the derived copy.
        if (IsDirectlyAddressable() && parent != null)
        {
            t = parent.descriptor;
        }

        TrimmedName parentKey = t.Container() as TrimmedName ?? t.Identifier();
        return Create(t.DataType(), t.ValueType(), (PlcValue2)address, parentKey, t.Length(), t.Owner(), t.Children());
    }

    IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 address)
    {
        return GetChild(address);
    }

    #endregion

    #region Helpers

    #region Object methods
    /// <summary>
    /// Picks a format from three tests: whether an address exists, whether the first and last
    /// addresses are the same, and whether Length marks a scalar. Without an address it falls back
    /// to the container and the identifier.
    /// </summary>
    public override string ToString()
    {
        string text = null;

        if (firstAddress != null)
        {
            if (firstAddress == lastAddress)
            {
                if (descriptor.Length() == -1)
                {
                    text = string.Format(StringTable.aqh(0x44F2281F), firstAddress, descriptor.Identifier());
                }
                else
                {
                    text = string.Format(StringTable.aqh(0x44F23C1D), firstAddress, descriptor.Identifier(), descriptor.Length());
                }
            }
            else if (descriptor.Length() == -1)
            {
                text = string.Format(StringTable.aqh(0x44F23C30), firstAddress, lastAddress, descriptor.Identifier());
            }
            else
            {
                text = string.Format(StringTable.aqh(0x44F23C28), new object[]{ firstAddress, lastAddress, descriptor.Identifier(), descriptor.Length() });
            }
        }
        else if (descriptor.Container() == (PlcValue2)descriptor.Identifier())
        {
            if (descriptor.Length() == -1)
            {
                text = descriptor.Identifier().ToString();
            }
            else
            {
                text = string.Format(StringTable.aqh(0x44F203CB), descriptor.Identifier(), descriptor.Length());
            }
        }
        else
        {
            if (descriptor.Length() == -1)
            {
                text = string.Format(StringTable.aqh(0x44F2281F), descriptor.Container(), descriptor.Identifier());
            }
            else
            {
                text = string.Format(StringTable.aqh(0x44F23C1D), descriptor.Container(), descriptor.Identifier(), descriptor.Length());
            }
        }
        return text;
    }
    #endregion

    #region local
    /// <summary>
    /// Converts a container into an address whose width matches tagType. An existing address keeps
    /// its area and byte offset but is rebuilt at the new width. A block address of kind
    /// BlockKind.DataBlock yields a zero-offset address, and anything else, including null, throws
    /// ArgumentException.
    /// </summary>
    internal static PlcAddress2 CreateRawData(PlcValue2 parentKey, PlcDataType tagType)
    {
        PlcAddress2 imgOffsetType = parentKey as PlcAddress2;
        BlockAddress parentSubAreaType = parentKey as BlockAddress;

        PlcRawType plcRawType = ToRawType(tagType);

        if (imgOffsetType != null)
        {
            // The area of an existing address is reused, so the result always stays in the same
            // block as the input.
            parentSubAreaType = imgOffsetType.GetArea();
            //Handle setting type on offset type
            if (plcRawType == PlcRawType.Bit)
            {
                //set type to Bit
                if (imgOffsetType.GetDataType() != PlcRawType.Bit)
                {
                    //set offset to a new bit type retaining bit offset
                    imgOffsetType = new BitValue(parentSubAreaType, imgOffsetType.GetByteOffset(), 0);
                }
            }
            else
            {
                // Moving from a bit address to a wider type first steps one byte forward, so a bit
                // address in byte 4 becomes a wider address at byte 5.
                if (imgOffsetType.GetDataType() == PlcRawType.Bit)
                {
                    //ensure it's byte aligned when switching from bit type to other types
                    imgOffsetType = imgOffsetType.Offset(0, 1);
                }

                // An already matching width is still rebuilt at its own byte offset, so the result
                // is always a fresh address of the requested width.
                if (plcRawType == PlcRawType.Byte)
                {
                    //set type to Byte
                    imgOffsetType = new PlcByte2(parentSubAreaType, imgOffsetType.GetByteOffset());
                }
                else if (plcRawType == PlcRawType.Word)
                {
                    //set type to Word
                    imgOffsetType = new WordTag(parentSubAreaType, imgOffsetType.GetByteOffset());
                }
                else if (plcRawType == PlcRawType.DWord)
                {
                    //set type to DWord
                    imgOffsetType = new DWordValue(parentSubAreaType, imgOffsetType.GetByteOffset());
                }
                else if (plcRawType == PlcRawType.LWord)
                {
                    //set type to LWord
                    imgOffsetType = new LWordTag(parentSubAreaType, imgOffsetType.GetByteOffset());
                }
            }
        }
        else if (parentSubAreaType != null && parentSubAreaType.GetKind() == BlockKind.DataBlock)
        {
            //Create ImgOffset Type based on subarea
            if (plcRawType == PlcRawType.Bit)
            {
                // Object and String map to Byte, so structures and strings start at a byte-wide
                // address at offset 0.
                imgOffsetType = new BitValue(parentSubAreaType, 0, 0);
            }
            else if (plcRawType == PlcRawType.Byte)
            {
                imgOffsetType = new PlcByte2(parentSubAreaType, 0);
            }
            else if (plcRawType == PlcRawType.Word)
            {
                imgOffsetType = new WordTag(parentSubAreaType, 0);
            }
            else if (plcRawType == PlcRawType.DWord)
            {
                imgOffsetType = new DWordValue(parentSubAreaType, 0);
            }
            else if (plcRawType == PlcRawType.LWord)
            {
                imgOffsetType = new LWordTag(parentSubAreaType, 0);
            }
        }
        else
        {
            throw new ArgumentException(StringTable.aqh(0x44F203F4));
        }

        return imgOffsetType;
    }

    /// <summary>
    /// The body runs lazily because of yield, so CreateRawData and LayoutItems run, and may throw,
    /// only when the result is first enumerated. Children are laid out from a byte-wide address
    /// made from the source. Each child that is not already addressable is moved to its computed
    /// address, and the rest pass through unchanged.
    /// </summary>
    internal static IEnumerable<IPlcNode> EnumerateChildren(PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> children)
    {
        PlcAddress2 baseImageOffset = CreateRawData(source, PlcDataType.Byte);
        IPlcNode[] tags = children.ToArray();
        // LayoutItems yields one address per child in the same order, and the loop indexes it by
        // i.
        PlcAddress2[] imageOffsetTypes = layout.LayoutItems(baseImageOffset, tags);

        for (int i = 0; i < tags.Length; i++)
        {
            IPlcNode tag = tags[i];
            PlcTag childTag = tag.GetDataType();
            // If the member already has a fixed offset set leave it
            if (!childTag.IsDirectlyAddressable())
            {
                PlcAddress2 imageOffsetType = imageOffsetTypes[i];
                tag = tag.WithLocation(imageOffsetType);
            }

            yield return tag;
        }
    }
    #endregion

    #region static l2
    /// <summary>
    /// The generic overloads only substitute typeof(T) and forward to the matching CLR-type
    /// overload.
    /// </summary>
    public static PlcTag Create<T>()
    {
        return CreateFor(typeof(T));
    }

    public static PlcTag Create<T>(PlcValue2 source)
    {
        return Create(typeof(T), source);
    }

    public static PlcTag Create<T>(PlcValue2 source, int size)
    {
        return Create(typeof(T), source, size);
    }

    public static PlcTag Create<T>(ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(typeof(T), layout, tags);
    }

    /// <summary>
    /// The upcast makes the call bind to the sequence overload rather than back to this array
    /// overload, which would otherwise recurse. The other array overloads below do the same.
    /// </summary>
    public static PlcTag Create<T>(ArrayLayout layout, IPlcNode[] tags)
    {
        return Create<T>(layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create<T>(PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(typeof(T), source, layout, tags);
    }

    public static PlcTag Create<T>(PlcValue2 source, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create<T>(source, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create<T>(PlcValue2 source, TrimmedName name)
    {
        return Create(typeof(T), source, name);
    }

    public static PlcTag Create<T>(PlcValue2 source, TrimmedName name, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(typeof(T), source, name, layout, tags);
    }

    public static PlcTag Create<T>(PlcValue2 source, TrimmedName name, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create<T>(source, name, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create<T>(PlcValue2 source, TrimmedName name, int size)
    {
        return Create(typeof(T), source, name, size);
    }

    /// <summary>
    /// Overloads taking a CLR type check it for null and derive the data type with ToDataType.
    /// Those taking a data type derive the CLR type with ToClrType. The remainder supply defaults:
    /// Length -1 for a scalar, ArrayLayout.Default, no children, and the data type's text as the
    /// name and, when no source is given, as the source.
    /// </summary>
    public static PlcTag CreateFor(System.Type type)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, int size)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source, size);
    }

    /// <summary>
    /// Create a complex or user defined scalar or array type (that is still by reference & not a plc type / buffer i.e. byte[], int[], DateTime[], etc.)
    /// </summary>
    /// <param name="type">Tag reference - type of object you are providing</param>
    /// <param name="layout">Alignment type that tells the driver how to pack the incoming tags</param>
    /// <param name="tags">Child tags</param>
    /// <returns></returns>
    public static PlcTag Create(System.Type type, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, layout, tags);
    }

    public static PlcTag Create(System.Type type, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(type, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source, layout, tags);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(type, source, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, TrimmedName name)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source, name);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, TrimmedName name, int size)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source, name, size);
    }

    /// <summary>
    /// Create a complex or user defined scalar or array type (that is still by reference & not a plc type i.e. byte[], int[], DateTime[], etc.)
    /// </summary>
    /// <param name="type">Local type</param>
    /// <param name="source"></param>
    /// <param name="name"></param>
    /// <param name="layout">Alignment type that tells the driver how to pack the incoming tags</param>
    /// <param name="tags">Child tags</param>
    /// <returns></returns>
    public static PlcTag Create(System.Type type, PlcValue2 source, TrimmedName name, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        ArgumentGuard.ValidateNotNull(type, StringTable.aqh(0x44F22D65), false);
        return Create(ToDataType(type), type, source, name, layout, tags);
    }

    public static PlcTag Create(System.Type type, PlcValue2 source, TrimmedName name, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(type, source, name, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag CreateDefault(PlcDataType dataType)
    {
        // ToClrType throws for unlisted data types, and Empty yields typeof(void).
        System.Type type = ToClrType(dataType);
        return Create(dataType, type);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, int size)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source, size);
    }

    /// <summary>
    /// Create a complex or user defined scalar or array type
    /// </summary>
    /// <param name="dataType"></param>
    /// <param name="layout"></param>
    /// <param name="tags"></param>
    /// <returns></returns>
    public static PlcTag Create(PlcDataType dataType, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, source, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, TrimmedName name)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source, name);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, TrimmedName name, int size)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source, name, size);
    }

    /// <summary>
    /// Create a complex or user defined scalar or array type (that is still by reference & not a plc type i.e. byte[], int[], DateTime[], etc.)
    /// </summary>
    /// <param name="dataType">Tag type corresponding to list type</param>
    /// <param name="source"></param>
    /// <param name="name"></param>
    /// <param name="layout">Alignment type that tells the driver how to pack the incoming tags</param>
    /// <param name="tags">Child tags</param>
    /// <returns></returns>
    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, TrimmedName name, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        System.Type type = ToClrType(dataType);
        return Create(dataType, type, source, name, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, PlcValue2 source, TrimmedName name, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, source, name, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type)
    {
        // The data type's text, converted to PlcValue2, serves as the container when no source is
        // given, and -1 makes the tag a scalar.
        return Create(dataType, type, (PlcValue2)dataType.ToString(), -1);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source)
    {
        return Create(dataType, type, source, -1);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, int size)
    {
        // Plain and sized tags get ArrayLayout.Default and no children, so only object tags built
        // through the layout overloads carry members.
        return Create(dataType, type, source, size, ArrayLayout.Default, Array.Empty<IPlcNode>());
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(dataType, type, -1, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, -1, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(dataType, type, source, -1, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, source, -1, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, int size)
    {
        return Create(dataType, type, size, ArrayLayout.Default, Array.Empty<IPlcNode>());
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, int size, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(dataType, type, (PlcValue2)dataType.ToString(), size, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, int size, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, size, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, int size, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        // The name defaults to the data type's text.
        return Create(dataType, type, source, (TrimmedName)dataType.ToString(), size, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, int size, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, source, size, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name)
    {
        return Create(dataType, type, source, name, -1);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name, int size)
    {
        return Create(dataType, type, source, name, size, ArrayLayout.Default, Array.Empty<IPlcNode>());
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return Create(dataType, type, source, name, -1, layout, tags);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, source, name, -1, layout, tags as IEnumerable<IPlcNode>);
    }

    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name, int size, ArrayLayout layout, IPlcNode[] tags)
    {
        return Create(dataType, type, source, name, size, layout, tags as IEnumerable<IPlcNode>);
    }

    /// <summary>
    /// Every Create overload ends here: the descriptor is looked up in the registry, and a tag of
    /// the matching subclass is built only when none is registered for it.
    /// </summary>
    public static PlcTag Create(PlcDataType dataType, System.Type type, PlcValue2 source, TrimmedName name, int size, ArrayLayout layout, IEnumerable<IPlcNode> tags)
    {
        return GetOrCreate(new TagDescriptor(dataType, type, source, name, size, layout, tags), CreateTag<PlcTag>);
    }

    #endregion

    #region privateStatic
    /// <summary>
    /// Looks up an existing tag for the descriptor under registryLock and calls creationFunc only
    /// when none is found. The result is not stored here, because the PlcTag constructor registers
    /// itself inside the same lock. Concurrent calls for one descriptor therefore build at most one
    /// tag. The cast throws InvalidCastException when the registered tag is not a T.
    /// </summary>
    static T GetOrCreate<T>(TagDescriptor tagDescriptor, Func<TagDescriptor, T> creationFunc) where T : PlcTag
    {
        ArgumentGuard.ValidateNotNull(tagDescriptor, StringTable.aqh(0x44F23D32), false);
        ArgumentGuard.ValidateNotNull(creationFunc, StringTable.aqh(0x44F203A1), false);

        T result;

        result = default(T);
        lock (registryLock)
        {
            result = (T)registry[tagDescriptor];
            if (result == null)
            {
                result = creationFunc(tagDescriptor);
            }
        }
        return result;
    }

    /// <summary>
    /// Chooses the subclass from the data type and, for most types, from whether Length is -1
    /// (scalar) or anything else (array). Date and time types, String and Object use a single class
    /// either way. An unlisted data type, or a class that is not a T, gives null through default(T)
    /// and the as casts.
    /// </summary>
    static T CreateTag<T>(TagDescriptor tagDescriptor) where T : PlcTag
    {
        if (tagDescriptor.DataType() == PlcDataType.Bool)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new BooleanValue(tagDescriptor) as T;
            }
            return new BoolVector(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Byte)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new ByteValueType(tagDescriptor) as T;
            }
            return new ByteArrayValue(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Char)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new CharDataType(tagDescriptor) as T;
            }
            return new CharVector(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Date)
        {
            return new DateTagType(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.DateTime)
        {
            return new DateTimeTag2(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.DateTimeLong)
        {
            return new DateTimeLongValue(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.S5Time)
        {
            return new S5TimeType(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Time)
        {
            return new TimeValue(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.TimeOfDay)
        {
            return new TimeOfDayValueType(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Int)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new Int16DataType(tagDescriptor) as T;
            }
            return new Int16Array(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.DInt)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new IntVariable(tagDescriptor) as T;
            }
            return new IntArrayVariable(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.LInt)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new Int64DataType(tagDescriptor) as T;
            }
            return new Int64ArrayTag(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Real)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new RealValueType(tagDescriptor) as T;
            }
            return new RealArray(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.LReal)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new RealDataType(tagDescriptor) as T;
            }
            return new DoubleArrayVariable(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Double)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new RealValue(tagDescriptor) as T;
            }
            return new DoubleArray(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Word)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new WordTag2(tagDescriptor) as T;
            }
            return new WordArray(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.DWord)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new DWordValueType(tagDescriptor) as T;
            }
            return new DWordArray(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.LWord)
        {
            if (tagDescriptor.Length() == -1)
            {
                return new LWordType(tagDescriptor) as T;
            }
            return new WordVector(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.String)
        {
            return new StringValue(tagDescriptor) as T;
        }
        if (tagDescriptor.DataType() == PlcDataType.Object)
        {
            return new ObjectArray(tagDescriptor) as T;
        }
        return default(T);
    }
    #endregion
    #endregion
}
