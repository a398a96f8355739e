/*
 * Describes a value type in controller memory: its type code, raw access width, byte and bit
 * sizes, and, when placed, its first and last absolute address. Every descriptor comes from one of
 * the Of factories, which build a TagDefinition and go through GetType, where a lock-guarded cache
 * returns the existing descriptor for an equal definition or creates one. Descriptors are never
 * changed in place: MakeAbsoluteType, MakeArrayType, GetElementType and Relocate each build a new
 * definition and go back through Of. Static helpers map between .NET types, type codes and raw
 * widths, and those mappings drive the size and address arithmetic in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using PlcAccess;

#pragma warning disable IDE0007
#pragma warning disable IDE0039
#pragma warning disable IDE0042
#pragma warning disable SA1101
#pragma warning disable SA1312

namespace WelveTia.Advanced
{
    /// <summary>
    /// Base for all per-type descriptors; subclasses pass in the definition, and this constructor
    /// works out sizes and addresses and registers the instance in the shared cache.
    /// </summary>
    internal abstract class PlcType : IChangeNotifier, IHasPlcType, IKeyedValue<PlcType>, IRelocatable
    {
        public const int MaxLength = 65535;
        public const int MinLength = 0;

        /// <summary>
        /// Maps each TagDefinition to the one descriptor built for it, using the definition's own
        /// equality and hash code; the constructor adds entries and GetType reads them, both under
        /// syncRoot.
        /// </summary>
        private static HybridDictionary cache = new HybridDictionary();
        /// <summary>
        /// The same lock object for the constructor's insert and GetType's lookup-then-create, so
        /// one definition can't get two descriptors.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Start address; null while the type has no absolute placement. For a scalar structure it
        /// is taken from its first member.
        /// </summary>
        private PlcAddress address;
        private string description;
        /// <summary>
        /// Last address the value covers; equal to address for scalars and one-element arrays.
        /// </summary>
        private PlcAddress endAddress;
        private TagDefinition metadata;

        /// <summary>
        /// Access width, taken from the given address or else from the type code; it picks bit or
        /// byte offsets and must match the target in Relocate.
        /// </summary>
        private PlcRawType rawType;
        /// <summary>
        /// The relative descriptor this absolute one was made from; only MakeAbsoluteType sets it,
        /// and Relocate reads it to rebuild from the relative definition.
        /// </summary>
        private PlcType relativeType;
        private int size;
        private int sizeInBits;

        /// <summary>
        /// Works out everything from the definition in a fixed order: address and raw type first,
        /// then per-element sizes, then total sizes, then the end address, and only at the end the
        /// cache insert, so the instance is complete before other code can find it.
        /// </summary>
        internal PlcType(TagDefinition metadata)
        {
            Guard2.EnsureNotNull(metadata, StringResources.GetString(-1445222282), false);

            this.metadata = metadata;

            // The identity may be a full address, a bare operand, or something else such as a
            // name; both casts are tried so the code can tell which.
            PlcAddress address = this.metadata.GetAddress() as PlcAddress;
            PlcOperand operand = this.metadata.GetAddress() as PlcOperand;

            if (address == null)
            {
                // With no full address, the raw width comes from the type code; GetRawType throws
                // for codes it doesn't map, such as Void.
                rawType = GetRawType(this.metadata.GetTypeCode());

                // An operand that isn't an input gets a default address at byte 0 (and bit 0 for
                // bits) of the matching width. An input operand, or an identity that is neither
                // operand nor address, leaves the address null, so the type stays relative.
                if (operand != null && operand.Type != OperandType.Input)
                {
                    if (rawType == PlcRawType.Bit)
                    {
                        address = new BitAddress(operand, 0, 0);
                    }
                    else if (rawType == PlcRawType.Byte)
                    {
                        address = new ByteAddress(operand, 0);
                    }
                    else if (rawType == PlcRawType.Word)
                    {
                        address = new PlcWordAddress(operand, 0);
                    }
                    else if (rawType == PlcRawType.DWord)
                    {
                        address = new PlcDWordAddress(operand, 0);
                    }
                    else if (rawType == PlcRawType.LWord)
                    {
                        address = new LWordAddress(operand, 0);
                    }
                }
            }
            else
            {
                rawType = address.RawType;
            }

            this.address = address;
            // The end address starts equal to the start and is moved below only for arrays or
            // structures.
            this.endAddress = this.address;

            // These locals hold the size of a single element and shadow the fields; the fields get
            // the totals further down.
            int sizeInBits = 0;
            int size = 0;

            if (this.metadata.GetTypeCode() == PlcTypeCode.Object)
            {
                // A structure's size is the sum of its members' already computed sizes; with no
                // members both sums are 0.
                sizeInBits = this.metadata.GetMembers().Sum(x => x.GetMetadata().sizeInBits);
                size = this.metadata.GetMembers().Sum(x => x.GetMetadata().size);
            }
            else
            {
                PlcTypeCode typeCode = this.metadata.GetTypeCode();

                sizeInBits = GetSize(typeCode, false);
                size = GetSize(typeCode, true);
            }

            // An element count of -1 marks a scalar, whose totals are just the per-element sizes.
            if (this.metadata.GetElementCount() == -1)
            {
                this.size = size;
                this.sizeInBits = sizeInBits;

                if (this.metadata.GetTypeCode() == PlcTypeCode.Object)
                {
                    var members = this.metadata.GetMembers();

                    // A structure spans from its first member's start to its last member's end; a
                    // member with no address keeps the structure's own value through the ??
                    // fallback.
                    if (members.Length > 0)
                    {
                        this.address = members[0].GetMetadata().address ?? this.address;
                        this.endAddress = members[members.Length - 1].GetMetadata().endAddress ?? this.endAddress;
                    }
                }
            }
            else if (this.metadata.GetTypeCode() == PlcTypeCode.Bool)
            {
                // Booleans are counted in whole groups of eight for the byte total but one by one
                // for the bit total. For 10 elements, ceil(10 / 8) = 2 gives twice the per-element
                // byte size, while the bit total is 10 times the per-element bits.
                this.size = size * (int)Math.Ceiling((double)this.metadata.GetElementCount() / 8);
                this.sizeInBits = sizeInBits * this.metadata.GetElementCount();
            }
            else
            {
                // Other arrays are element count times element size; a string adds two more bytes
                // to that, and the bit total is always derived from the byte total, so for these
                // types bits are exactly eight times bytes.
                this.size = size * this.metadata.GetElementCount();

                if (this.metadata.GetTypeCode() == PlcTypeCode.String)
                {
                    this.size += 2;
                }

                this.sizeInBits = this.size * 8;
            }

            // Arrays with a known start get their end address: the offset of their last element,
            // plus two more element steps for strings.
            if (this.address != null && this.metadata.GetElementCount() != -1)
            {
                int index = this.metadata.GetElementCount();

                // For a count of 0 the index stays 0, so the end address equals the start; for 5
                // elements it becomes 4, the last element.
                if (index > 0)
                {
                    index -= 1;
                }

                if (this.metadata.GetTypeCode() == PlcTypeCode.String)
                {
                    // Strings move the end two extra steps to match the two bytes added to their
                    // size above; a string of length 10 ends at index 9 + 2 = 11 element steps
                    // from the start.
                    index += 2;
                }

                // Bit arrays move the end by bits and others by bytes; in both cases the step uses
                // the per-element local, not the total. For an Int array of 5 the end lies 4
                // element sizes past the start.
                if (rawType == PlcRawType.Bit)
                {
                    this.endAddress = this.address.Offset(0, 0, index * sizeInBits);
                }
                else
                {
                    this.endAddress = this.address.Offset(0, index * size);
                }
            }

            // HybridDictionary.Add throws on a key already present, so building a second
            // descriptor for an equal definition fails here; when construction runs inside GetType
            // the lock is already held by this thread and is taken again.
            lock (syncRoot)
            {
                cache.Add(this.metadata, this);
            }
        }

        public PlcAddress Address => address;

        /// <summary>
        /// Builds an empty .NET value: for array CLR types an array of Length elements, otherwise
        /// the type's parameterless instance; subclasses may override.
        /// </summary>
        public virtual object DefaultValue
        {
            get
            {
                if (IsArray)
                {
                    return Activator.CreateInstance(FrameworkType, Length);
                }
                else
                {
                    return Activator.CreateInstance(FrameworkType);
                }
            }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public PlcAddress EndAddress => endAddress;

        public Type FrameworkType => metadata.GetClrType();

        /// <summary>
        /// True only for array types with at least one element, so an empty array has no element
        /// type to offer.
        /// </summary>
        public bool HasElementType => IsArray && metadata.GetElementCount() > 0;

        public PlcTarget Identity => metadata.GetAddress();

        /// <summary>
        /// Absolute means every part of the value has a fixed address. Scalars need either an
        /// address or an output operand, plus all members absolute; structures depend only on their
        /// members. Anything with no members counts as self-defined.
        /// </summary>
        public bool IsAbsolute
        {
            get
            {
                bool isAbsolute = false;

                if (address != null)
                {
                    isAbsolute = true;
                }
                else
                {
                    PlcOperand operand = metadata.GetAddress() as PlcOperand;

                    if (operand != null)
                    {
                        isAbsolute = operand.Type == OperandType.Output;
                    }
                }

                // Any() over an empty member list is false, so a type with no members is
                // self-defined.
                bool isSelfDefined = !metadata.GetMembers().Any(x => !x.GetMetadata().IsAbsolute);

                if (TypeCode == PlcTypeCode.Object)
                {
                    return isSelfDefined;
                }
                else
                {
                    return isAbsolute && isSelfDefined;
                }
            }
        }

        public bool IsArray => metadata.GetClrType().IsArray;

        public bool IsClass => metadata.GetClrType().IsClass;

        public AddressAllocator Layout => metadata.GetAccessMode();

        public int Length => metadata.GetElementCount();

        public IPlcMember[] Members => metadata.GetMembers();

        public PlcIdentifier Name => metadata.GetTagName();

        public PlcType RelativeType => relativeType;

        public int Size => size;

        public int SizeInBits => sizeInBits;

        PlcType IHasPlcType.Type => this;

        public PlcTypeCode TypeCode => metadata.GetTypeCode();

        /// <summary>
        /// Groups type codes by access width; DateTimeLong, String and Object are read bytewise
        /// even though they are longer. Unlisted codes, Void among them, throw ArgumentException.
        /// </summary>
        public static PlcRawType GetRawType(PlcTypeCode typeCode)
        {
            if (typeCode == PlcTypeCode.Bool)
            {
                return PlcRawType.Bit;
            }

            if (typeCode == PlcTypeCode.Byte || typeCode == PlcTypeCode.Char ||
                typeCode == PlcTypeCode.DateTimeLong || typeCode == PlcTypeCode.String ||
                typeCode == PlcTypeCode.Object)
            {
                return PlcRawType.Byte;
            }

            if (typeCode == PlcTypeCode.Int || typeCode == PlcTypeCode.Word || typeCode == PlcTypeCode.Date ||
                typeCode == PlcTypeCode.S5Time)
            {
                return PlcRawType.Word;
            }

            if (typeCode == PlcTypeCode.DInt || typeCode == PlcTypeCode.DWord || typeCode == PlcTypeCode.Real ||
                typeCode == PlcTypeCode.Double || typeCode == PlcTypeCode.Time || typeCode == PlcTypeCode.TimeOfDay)
            {
                return PlcRawType.DWord;
            }

            if (typeCode == PlcTypeCode.LInt || typeCode == PlcTypeCode.LWord || typeCode == PlcTypeCode.LReal ||
                typeCode == PlcTypeCode.DateTime)
            {
                return PlcRawType.LWord;
            }

            throw new ArgumentException(LocalizedStrings.GetTextEleven());
        }

        /// <summary>
        /// Goes through GetTypeCode, so it accepts the same .NET types and throws for the rest.
        /// </summary>
        public static PlcRawType GetRawType(Type type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return GetRawType(GetTypeCode(type));
        }

        public static int GetSize(PlcRawType rawType)
        {
            return GetSize(rawType, true);
        }

        public static int GetSize(PlcRawType rawType, bool inBytes)
        {
            return RawTypeHelpers.GetSize(rawType, inBytes);
        }

        public static int GetSize(PlcTypeCode typeCode)
        {
            return GetSize(typeCode, true);
        }

        /// <summary>
        /// DateTimeLong is the one code whose size doesn't follow its raw width: 12 bytes, or 96
        /// bits. Every other code takes the size of its raw width, so String and Object report the
        /// size of one byte unit here.
        /// </summary>
        public static int GetSize(PlcTypeCode typeCode, bool inBytes)
        {
            if (typeCode == PlcTypeCode.DateTimeLong)
            {
                return inBytes ? 12 : 12 * 8;
            }

            return GetSize(GetRawType(typeCode), inBytes);
        }

        public static int GetSize(Type type)
        {
            return GetSize(type, true);
        }

        public static int GetSize(Type type, bool inBytes)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return GetSize(GetTypeCode(type), inBytes);
        }

        /// <summary>
        /// Counts the raw widths whose bit size fits within the type code's bit size, then returns
        /// that many enum values in declaration order. Void gives an empty array, avoiding the
        /// throw GetSize would raise for it.
        /// </summary>
        public static PlcRawType[] GetSupportedRawTypes(PlcTypeCode typeCode)
        {
            int count = 0;
            PlcRawType[] rawTypes = new PlcRawType[0];

            if (typeCode != PlcTypeCode.Void)
            {
                int size = GetSize(typeCode, false);

                foreach (PlcRawType rawType in Enum.GetValues(typeof(PlcRawType)))
                {
                    if (GetSize(rawType, false) <= size)
                    {
                        count += 1;
                    }
                }

                if (count > 0)
                {
                    rawTypes = new PlcRawType[count];

                    Array.Copy(Enum.GetValues(typeof(PlcRawType)), rawTypes, rawTypes.Length);
                }
            }

            return rawTypes;
        }

        public static PlcRawType[] GetSupportedRawTypes(Type type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return GetSupportedRawTypes(GetTypeCode(type));
        }

        /// <summary>
        /// Maps a type code to the scalar .NET type that carries its value; several codes share one
        /// type, so Time, TimeOfDay and S5Time all give TimeSpan, and Date, DateTime and
        /// DateTimeLong all give DateTime. Unmapped codes throw ArgumentException.
        /// </summary>
        public static Type GetType(PlcTypeCode typeCode)
        {
            if (typeCode == PlcTypeCode.Void)
            {
                return typeof(void);
            }

            if (typeCode == PlcTypeCode.Bool)
            {
                return typeof(bool);
            }

            if (typeCode == PlcTypeCode.Byte)
            {
                return typeof(byte);
            }

            if (typeCode == PlcTypeCode.Char)
            {
                return typeof(char);
            }

            if (typeCode == PlcTypeCode.Int)
            {
                return typeof(short);
            }

            if (typeCode == PlcTypeCode.Word)
            {
                return typeof(ushort);
            }

            if (typeCode == PlcTypeCode.DInt)
            {
                return typeof(int);
            }

            if (typeCode == PlcTypeCode.DWord)
            {
                return typeof(uint);
            }

            if (typeCode == PlcTypeCode.LInt)
            {
                return typeof(long);
            }

            if (typeCode == PlcTypeCode.LWord)
            {
                return typeof(ulong);
            }

            if (typeCode == PlcTypeCode.Real)
            {
                return typeof(float);
            }

            if (typeCode == PlcTypeCode.LReal || typeCode == PlcTypeCode.Double)
            {
                return typeof(double);
            }

            if (typeCode == PlcTypeCode.Time || typeCode == PlcTypeCode.TimeOfDay || typeCode == PlcTypeCode.S5Time)
            {
                return typeof(TimeSpan);
            }

            if (typeCode == PlcTypeCode.Date || typeCode == PlcTypeCode.DateTime ||
                typeCode == PlcTypeCode.DateTimeLong)
            {
                return typeof(DateTime);
            }

            if (typeCode == PlcTypeCode.String)
            {
                return typeof(string);
            }

            if (typeCode == PlcTypeCode.Object)
            {
                return typeof(DynamicPlcObject);
            }

            throw new ArgumentException(LocalizedStrings.GetTextEleven());
        }

        /// <summary>
        /// Maps a .NET type back to a type code. One-dimensional arrays of the numeric, bool and
        /// char types map to their element's code; where several codes share a .NET type, one is
        /// picked, so double gives Double, TimeSpan gives TimeOfDay and DateTime gives DateTime.
        /// </summary>
        public static PlcTypeCode GetTypeCode(Type type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            if (type == typeof(bool) || type == typeof(bool[]))
            {
                return PlcTypeCode.Bool;
            }

            if (type == typeof(byte) || type == typeof(byte[]))
            {
                return PlcTypeCode.Byte;
            }

            if (type == typeof(char) || type == typeof(char[]))
            {
                return PlcTypeCode.Char;
            }

            if (type == typeof(short) || type == typeof(short[]))
            {
                return PlcTypeCode.Int;
            }

            if (type == typeof(ushort) || type == typeof(ushort[]))
            {
                return PlcTypeCode.Word;
            }

            if (type == typeof(int) || type == typeof(int[]))
            {
                return PlcTypeCode.DInt;
            }

            if (type == typeof(uint) || type == typeof(uint[]))
            {
                return PlcTypeCode.DWord;
            }

            if (type == typeof(long) || type == typeof(long[]))
            {
                return PlcTypeCode.LInt;
            }

            if (type == typeof(ulong) || type == typeof(ulong[]))
            {
                return PlcTypeCode.LWord;
            }

            if (type == typeof(float) || type == typeof(float[]))
            {
                return PlcTypeCode.Real;
            }

            if (type == typeof(double) || type == typeof(double[]))
            {
                return PlcTypeCode.Double;
            }

            if (type == typeof(TimeSpan))
            {
                return PlcTypeCode.TimeOfDay;
            }

            if (type == typeof(DateTime))
            {
                return PlcTypeCode.DateTime;
            }

            if (type == typeof(string))
            {
                return PlcTypeCode.String;
            }

            // IsSubclassOf is false for a type compared with itself, so only strict subclasses of
            // DynamicPlcObject map to Object; any other type throws ArgumentException.
            if (type.IsClass && type.IsSubclassOf(typeof(DynamicPlcObject)))
            {
                return PlcTypeCode.Object;
            }

            throw new ArgumentException(LocalizedStrings.GetTextSix());
        }

        /// <summary>
        /// A raw width qualifies when its bit size is no larger than the type code's bit size;
        /// throws for codes GetSize can't size.
        /// </summary>
        public static bool IsSupported(PlcTypeCode typeCode, PlcRawType rawType)
        {
            int size = GetSize(typeCode, false);

            return GetSize(rawType, false) <= size;
        }

        /// <summary>
        /// Only numeric, bool and char codes can become arrays; strings, dates, times and
        /// structures are refused by MakeArrayType.
        /// </summary>
        public static bool IsSupportedArrayType(PlcTypeCode typeCode)
        {
            return typeCode == PlcTypeCode.Bool || typeCode == PlcTypeCode.Byte ||
                typeCode == PlcTypeCode.Char || typeCode == PlcTypeCode.Word ||
                typeCode == PlcTypeCode.DWord || typeCode == PlcTypeCode.LWord ||
                typeCode == PlcTypeCode.Int || typeCode == PlcTypeCode.DInt ||
                typeCode == PlcTypeCode.LInt || typeCode == PlcTypeCode.Real ||
                typeCode == PlcTypeCode.LReal || typeCode == PlcTypeCode.Double;
        }

        /// <summary>
        /// The base has no value object to build and always throws; subclasses that support values
        /// override this.
        /// </summary>
        public virtual IHasPlcType CreateEntity()
        {
            throw new NotSupportedException(StringResources.GetString(-1445222265));
        }

        /// <summary>
        /// Relies on CreateEntity and throws InvalidOperationException when the entity isn't a
        /// value, such as an entity type that only carries a type.
        /// </summary>
        public PlcAccess.IPlcValue CreateValue()
        {
            if (CreateEntity() is PlcAccess.IPlcValue value)
            {
                return value;
            }

            throw new InvalidOperationException(StringResources.GetString(-1445222165));
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as PlcType);
        }

        /// <summary>
        /// Two descriptors are equal when their definitions match by IsSameAs; a null argument,
        /// including a non-PlcType passed to the object overload, gives false.
        /// </summary>
        public bool Equals(PlcType other)
        {
            if ((object)other == null)
            {
                return false;
            }

            return metadata.IsSameAs(other.metadata);
        }

        /// <summary>
        /// Returns the scalar descriptor for one element, placed at start + index × element size
        /// (in bits for bool arrays, bytes otherwise), or null when the type has no elements. With
        /// a DInt array, element 3 sits three element sizes past the start. The index must lie in 0
        /// to count − 1, and the type needs an address.
        /// </summary>
        public PlcType GetElementType(int index)
        {
            PlcType elementType = null;

            if (HasElementType)
            {
                Guard2.EnsureInRange<int>(index, StringResources.GetString(-1445217027), 0, metadata.GetElementCount() - 1);

                PlcAddress address = null;

                if (rawType == PlcRawType.Bit)
                {
                    int sizeInBits = GetSize(metadata.GetTypeCode(), false);

                    address = this.address.Offset(0, 0, sizeInBits * index);
                }
                else
                {
                    int size = GetSize(metadata.GetTypeCode(), true);

                    address = this.address.Offset(0, size * index);
                }

                // The element goes back through Of, so equal elements from different calls share
                // one cached descriptor.
                elementType = Of(metadata.GetTypeCode(), (PlcTarget)address);
            }

            return elementType;
        }

        public override int GetHashCode()
        {
            return metadata.GetHashCode();
        }

        /// <summary>
        /// Places a relative type at the given identity: the identity becomes an address of this
        /// type's width, the members get addresses from the layout starting there, and the new
        /// descriptor is linked back to this one. Already absolute types are returned unchanged.
        /// </summary>
        public PlcType MakeAbsoluteType(PlcTarget identity)
        {
            Guard2.EnsureNotNull(identity, StringResources.GetString(-1445216937), false);

            if (IsAbsolute)
            {
                return this;
            }

            PlcAddress address = CreateAbsoluteAddress(identity, metadata.GetTypeCode());
            var members = CreateAbsoluteMembers(address, metadata.GetAccessMode(), metadata.GetMembers());

            // An identity that is itself a name becomes the new type's name; otherwise the current
            // tag name is kept.
            PlcIdentifier name = metadata.GetAddress() as PlcIdentifier ?? metadata.GetTagName();
            var absoluteType = Of(metadata.GetTypeCode(), metadata.GetClrType(), (PlcTarget)address, name,
                metadata.GetElementCount(), metadata.GetAccessMode(), members);

            if (absoluteType != null)
            {
                // The result may be a cached descriptor shared with other callers, so this link is
                // written on that shared instance.
                absoluteType.relativeType = this;
            }

            return absoluteType;
        }

        public PlcType MakeArrayType()
        {
            return MakeArrayType(0);
        }

        /// <summary>
        /// Builds an array of this scalar type with the same identity; a length of 0 comes from the
        /// parameterless overload. Types that are already arrays, or whose code isn't in
        /// IsSupportedArrayType, throw NotSupportedException.
        /// </summary>
        public PlcType MakeArrayType(int length)
        {
            if (IsArray)
            {
                throw new NotSupportedException(StringResources.GetString(-1445222111));
            }

            if (!IsSupportedArrayType(TypeCode))
            {
                throw new NotSupportedException(StringResources.GetString(-1445222076));
            }

            return Of(TypeCode, Identity, length);
        }

        public PlcType Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber, 0);
        }

        IRelocatable IRelocatable.Relocate(int operandNumber)
        {
            return this.Relocate(operandNumber);
        }

        public PlcType Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber, 0);
        }

        IRelocatable IRelocatable.Relocate(int operandNumber, int byteNumber)
        {
            return this.Relocate(operandNumber, byteNumber);
        }

        /// <summary>
        /// The three number overloads move relative to the current start through Offset and then go
        /// through Relocate(PlcAddress); only absolute types have a start to move from, so others
        /// throw.
        /// </summary>
        public PlcType Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            if (!IsAbsolute)
            {
                throw new InvalidOperationException(LocalizedStrings.GetTextThree());
            }

            return this.Relocate(address.Offset(operandNumber, byteNumber, bitNumber));
        }

        IRelocatable IRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber)
        {
            return this.Relocate(operandNumber, byteNumber, bitNumber);
        }

        /// <summary>
        /// Builds a descriptor of the same shape at another address; the address must have this
        /// type's raw width, otherwise ArgumentException. Structures that are absolute on their
        /// own, with no relative type, can't be moved and throw InvalidOperationException.
        /// </summary>
        public PlcType Relocate(PlcAddress address)
        {
            Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);

            if (IsAbsolute && relativeType == null && metadata.GetTypeCode() == PlcTypeCode.Object)
            {
                throw new InvalidOperationException(LocalizedStrings.GetTextTwo());
            }

            if (rawType != address.RawType)
            {
                throw new ArgumentException(LocalizedStrings.GetTextOne());
            }

            TagDefinition meta = metadata;

            // A type made by MakeAbsoluteType is rebuilt from the relative definition it came
            // from: its code, element count, layout and members.
            if (IsAbsolute && relativeType != null)
            {
                meta = relativeType.metadata;
            }

            PlcIdentifier name = meta.GetAddress() as PlcIdentifier ?? meta.GetTagName();

            return Of(meta.GetTypeCode(), meta.GetClrType(), (PlcTarget)address, name,
                meta.GetElementCount(), meta.GetAccessMode(), CreateAbsoluteMembers(address, meta.GetAccessMode(), meta.GetMembers()));
        }

        IRelocatable IRelocatable.Relocate(PlcAddress address)
        {
            return this.Relocate(address);
        }

        /// <summary>
        /// Picks one of four formats from two facts: whether the type spans more than one address,
        /// and whether it is an array. Relative types show their identity, or just the name when
        /// identity and name are the same.
        /// </summary>
        public override string ToString()
        {
            string text = null;

            if (address != null)
            {
                // The start and end are compared with PlcAddress's == operator; scalars and
                // one-element arrays print a single address.
                if (address == endAddress)
                {
                    if (metadata.GetElementCount() == -1)
                    {
                        text = string.Format(StringResources.GetString(-1445217057), address, metadata.GetTagName());
                    }
                    else
                    {
                        text = string.Format(StringResources.GetString(-1445222043), address, metadata.GetTagName(), metadata.GetElementCount());
                    }
                }
                else
                {
                    if (metadata.GetElementCount() == -1)
                    {
                        text = string.Format(StringResources.GetString(-1445222032), address, endAddress, metadata.GetTagName());
                    }
                    else
                    {
                        text = string.Format(StringResources.GetString(-1445222008), address, endAddress, metadata.GetTagName(), metadata.GetElementCount());
                    }
                }
            }
            else if (metadata.GetAddress() == (PlcTarget)metadata.GetTagName())
            {
                if (metadata.GetElementCount() == -1)
                {
                    text = metadata.GetTagName().ToString();
                }
                else
                {
                    text = string.Format(StringResources.GetString(-1445221969), metadata.GetTagName(), metadata.GetElementCount());
                }
            }
            else
            {
                if (metadata.GetElementCount() == -1)
                {
                    text = string.Format(StringResources.GetString(-1445217057), metadata.GetAddress(), metadata.GetTagName());
                }
                else
                {
                    text = string.Format(StringResources.GetString(-1445222043), metadata.GetAddress(), metadata.GetTagName(), metadata.GetElementCount());
                }
            }

            return text;
        }

        /// <summary>
        /// Turns an identity into an address of the raw width for the type code. A given address
        /// keeps its operand and byte; a bare output operand starts at byte 0; any other identity
        /// throws ArgumentException.
        /// </summary>
        internal static PlcAddress CreateAbsoluteAddress(PlcTarget identity, PlcTypeCode typeCode)
        {
            PlcAddress address = identity as PlcAddress;
            PlcOperand operand = identity as PlcOperand;
            PlcRawType rawType = GetRawType(typeCode);

            if (address != null)
            {
                operand = address.Operand;

                if (rawType == PlcRawType.Bit)
                {
                    // For bit types a non-bit address is narrowed to bit 0 of the same byte, and a
                    // bit address is kept as it is.
                    if (address.RawType != PlcRawType.Bit)
                    {
                        address = new BitAddress(operand, address.ByteNumber, 0);
                    }
                }
                else
                {
                    if (address.RawType == PlcRawType.Bit)
                    {
                        // A non-bit type can't start inside a partly used byte, so a bit address
                        // moves to the next byte: a bit in byte 4 leads to byte 5.
                        address = address.Offset(0, 1);
                    }

                    if (rawType == PlcRawType.Byte)
                    {
                        address = new ByteAddress(operand, address.ByteNumber);
                    }
                    else if (rawType == PlcRawType.Word)
                    {
                        address = new PlcWordAddress(operand, address.ByteNumber);
                    }
                    else if (rawType == PlcRawType.DWord)
                    {
                        address = new PlcDWordAddress(operand, address.ByteNumber);
                    }
                    else if (rawType == PlcRawType.LWord)
                    {
                        address = new LWordAddress(operand, address.ByteNumber);
                    }
                }
            }
            else if (operand != null && operand.Type == OperandType.Output)
            {
                if (rawType == PlcRawType.Bit)
                {
                    address = new BitAddress(operand, 0, 0);
                }
                else if (rawType == PlcRawType.Byte)
                {
                    address = new ByteAddress(operand, 0);
                }
                else if (rawType == PlcRawType.Word)
                {
                    address = new PlcWordAddress(operand, 0);
                }
                else if (rawType == PlcRawType.DWord)
                {
                    address = new PlcDWordAddress(operand, 0);
                }
                else if (rawType == PlcRawType.LWord)
                {
                    address = new LWordAddress(operand, 0);
                }
            }
            else
            {
                throw new ArgumentException(StringResources.GetString(-1445221956));
            }

            return address;
        }

        /// <summary>
        /// Gives each member its absolute place: the start is turned into a byte address, the
        /// layout works out one address per member from it, and each relative member is relocated
        /// to its address; absolute members are kept as they are.
        /// </summary>
        internal static IEnumerable<IPlcMember> CreateAbsoluteMembers(PlcTarget identity, AddressAllocator layout,
            IEnumerable<IPlcMember> members)
        {
            // Uses the Byte code because structures are laid out bytewise, whatever width the
            // identity had.
            PlcAddress address = CreateAbsoluteAddress(identity, PlcTypeCode.Byte);
            IPlcMember[] memberArray = members.ToArray();
            PlcAddress[] addresses = layout.ResolveAddresses(address, memberArray);

            // As an iterator, this body runs only when the result is enumerated, so address errors
            // from CreateAbsoluteAddress or the layout surface then rather than at the call.
            for (int index = 0; index < memberArray.Length; index++)
            {
                IPlcMember member = memberArray[index];

                if (!member.GetMetadata().IsAbsolute)
                {
                    member = member.Relocate(addresses[index]);
                }

                yield return member;
            }
        }

        /// <summary>
        /// The generic and Type-based overloads only turn the .NET type into a type code with
        /// GetTypeCode and pass everything on; types GetTypeCode doesn't map throw
        /// ArgumentException before anything is built.
        /// </summary>
        public static PlcType Of<T>()
        {
            return Of(typeof(T));
        }

        public static PlcType Of<T>(PlcTarget identity)
        {
            return Of(typeof(T), identity);
        }

        public static PlcType Of<T>(PlcTarget identity, int length)
        {
            return Of(typeof(T), identity, length);
        }

        public static PlcType Of<T>(AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return Of(typeof(T), layout, members);
        }

        public static PlcType Of<T>(AddressAllocator layout, params IPlcMember[] members)
        {
            return Of<T>(layout, members.AsEnumerable());
        }

        public static PlcType Of<T>(PlcTarget identity, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return Of(typeof(T), identity, layout, members);
        }

        public static PlcType Of<T>(PlcTarget identity, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of<T>(identity, layout, members.AsEnumerable());
        }

        public static PlcType Of<T>(PlcTarget identity, PlcIdentifier name)
        {
            return Of(typeof(T), identity, name);
        }

        public static PlcType Of<T>(PlcTarget identity, PlcIdentifier name, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return Of(typeof(T), identity, name, layout, members);
        }

        public static PlcType Of<T>(PlcTarget identity, PlcIdentifier name, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of<T>(identity, name, layout, members.AsEnumerable());
        }

        public static PlcType Of<T>(PlcTarget identity, PlcIdentifier name, int length)
        {
            return Of(typeof(T), identity, name, length);
        }

        public static PlcType Of(Type type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type);
        }

        public static PlcType Of(Type type, PlcTarget identity)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity);
        }

        public static PlcType Of(Type type, PlcTarget identity, int length)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity, length);
        }

        public static PlcType Of(Type type, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, layout, members);
        }

        public static PlcType Of(Type type, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(type, layout, members.AsEnumerable());
        }

        public static PlcType Of(Type type, PlcTarget identity, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity, layout, members);
        }

        public static PlcType Of(Type type, PlcTarget identity, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(type, identity, layout, members.AsEnumerable());
        }

        public static PlcType Of(Type type, PlcTarget identity, PlcIdentifier name)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity, name);
        }

        public static PlcType Of(Type type, PlcTarget identity, PlcIdentifier name, int length)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity, name, length);
        }

        public static PlcType Of(Type type, PlcTarget identity, PlcIdentifier name, AddressAllocator layout,
            IEnumerable<IPlcMember> members)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

            return Of(GetTypeCode(type), type, identity, name, layout, members);
        }

        public static PlcType Of(Type type, PlcTarget identity, PlcIdentifier name, AddressAllocator layout,
            params IPlcMember[] members)
        {
            return Of(type, identity, name, layout, members.AsEnumerable());
        }

        /// <summary>
        /// The code-based overloads fill in the .NET type from GetType(typeCode), so an array
        /// length with these gives a scalar .NET type along with the count.
        /// </summary>
        public static PlcType Of(PlcTypeCode typeCode)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, int length)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity, length);
        }

        public static PlcType Of(PlcTypeCode typeCode, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, AddressAllocator layout,
            IEnumerable<IPlcMember> members)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, AddressAllocator layout,
            params IPlcMember[] members)
        {
            return Of(typeCode, identity, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, PlcIdentifier name)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity, name);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, PlcIdentifier name, int length)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity, name, length);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, PlcIdentifier name, AddressAllocator layout,
            IEnumerable<IPlcMember> members)
        {
            Type type = GetType(typeCode);

            return Of(typeCode, type, identity, name, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, PlcTarget identity, PlcIdentifier name, AddressAllocator layout,
            params IPlcMember[] members)
        {
            return Of(typeCode, identity, name, layout, members.AsEnumerable());
        }

        /// <summary>
        /// With no identity, the type code's text is used as the identity and the count is -1, so
        /// the type is a scalar with no address.
        /// </summary>
        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType)
        {
            return Of(typeCode, frameworkType, (PlcTarget)typeCode.ToString(), -1);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity)
        {
            return Of(typeCode, frameworkType, identity, -1);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, int length)
        {
            // Overloads without a layout default to the unaligned allocator with no members.
            return Of(typeCode, frameworkType, identity, length, AddressAllocator.Unaligned, Array.Empty<IPlcMember>());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, AddressAllocator layout,
            IEnumerable<IPlcMember> members)
        {
            return Of(typeCode, frameworkType, -1, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, AddressAllocator layout,
            params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, -1, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity,
            AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return Of(typeCode, frameworkType, identity, -1, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity,
            AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, identity, -1, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length)
        {
            return Of(typeCode, frameworkType, length, AddressAllocator.Unaligned, Array.Empty<IPlcMember>());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length,
            AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            // When only a length is given, the type code's text stands in for the identity.
            return Of(typeCode, frameworkType, (PlcTarget)typeCode.ToString(), length, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, int length,
            AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, length, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, int length,
            AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            // With no name given, the type code's text becomes the name, whatever identity is
            // used.
            return Of(typeCode, frameworkType, identity, (PlcIdentifier)typeCode.ToString(), length, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, int length,
            AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, identity, length, layout, members.AsEnumerable());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name)
        {
            return Of(typeCode, frameworkType, identity, name, -1);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name, int length)
        {
            return Of(typeCode, frameworkType, identity, name, length, AddressAllocator.Unaligned, Array.Empty<IPlcMember>());
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name,
            AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return Of(typeCode, frameworkType, identity, name, -1, layout, members);
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name,
            AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, identity, name, -1, layout, members.AsEnumerable());
        }

        /// <summary>
        /// Every overload ends here: the arguments become a TagDefinition and the cache returns the
        /// existing descriptor for an equal definition or builds one.
        /// </summary>
        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name,
            int length, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return GetType<PlcType>(new TagDefinition(typeCode, frameworkType, identity, name,
                length, layout, members));
        }

        public static PlcType Of(PlcTypeCode typeCode, Type frameworkType, PlcTarget identity, PlcIdentifier name,
            int length, AddressAllocator layout, params IPlcMember[] members)
        {
            return Of(typeCode, frameworkType, identity, name, length, layout, members.AsEnumerable());
        }

        /// <summary>
        /// Picks the descriptor class from the type code and, for codes with array classes, from
        /// whether the count is -1 (scalar) or not. Dates, times, strings and structures have one
        /// class each whatever the count. Codes not listed, such as Void, give null, and GetType
        /// then returns null without caching anything.
        /// </summary>
        private static T GetType<T>(TagDefinition metadata)
            where T : PlcType
        {
            Guard2.EnsureNotNull(metadata, StringResources.GetString(-1445222282), false);

            return GetType<T>(metadata, x =>
           {
               if (x.GetTypeCode() == PlcTypeCode.Bool)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcBooleanType(x) as T;
                   }
                   else
                   {
                       return new PlcBooleanArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Byte)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcByteType(x) as T;
                   }
                   else
                   {
                       return new PlcByteArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Char)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcCharType(x) as T;
                   }
                   else
                   {
                       return new PlcCharArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Date)
               {
                   return new PlcDateType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.DateTime)
               {
                   return new PlcDateTimeType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.DateTimeLong)
               {
                   return new PlcDateTimeLongType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.S5Time)
               {
                   return new PlcS5TimeType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.Time)
               {
                   return new PlcTimeType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.TimeOfDay)
               {
                   return new PlcTimeOfDayType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.Int)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcInt16Type(x) as T;
                   }
                   else
                   {
                       return new PlcInt16ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.DInt)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcInt32Type(x) as T;
                   }
                   else
                   {
                       return new PlcInt32ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.LInt)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcInt64Type(x) as T;
                   }
                   else
                   {
                       return new PlcInt64ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Real)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcRealType(x) as T;
                   }
                   else
                   {
                       return new PlcRealArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.LReal)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcLRealType(x) as T;
                   }
                   else
                   {
                       return new PlcLRealArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Double)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcDoubleType(x) as T;
                   }
                   else
                   {
                       return new PlcDoubleArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.Word)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcUInt16Type(x) as T;
                   }
                   else
                   {
                       return new PlcUInt16ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.DWord)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcUInt32Type(x) as T;
                   }
                   else
                   {
                       return new PlcUInt32ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.LWord)
               {
                   if (x.GetElementCount() == -1)
                   {
                       return new PlcUInt64Type(x) as T;
                   }
                   else
                   {
                       return new PlcUInt64ArrayType(x) as T;
                   }
               }
               else if (x.GetTypeCode() == PlcTypeCode.String)
               {
                   return new PlcStringType(x) as T;
               }
               else if (x.GetTypeCode() == PlcTypeCode.Object)
               {
                   return new PlcObjectType(x) as T;
               }

               return default;
           });
        }

        /// <summary>
        /// Lookup and creation run under one lock, so two threads asking for the same definition
        /// get the same instance. The factory doesn't add to the cache itself: the PlcType
        /// constructor does, and because the lock is reentrant it can do so while this thread holds
        /// it.
        /// </summary>
        private static T GetType<T>(TagDefinition metadata, Func<TagDefinition, T> create)
            where T : PlcType
        {
            Guard2.EnsureNotNull(metadata, StringResources.GetString(-1445222282), false);
            Guard2.EnsureNotNull(create, StringResources.GetString(-1445221887), false);

            T instance;

            lock (syncRoot)
            {
                // The indexer returns null for a missing key, which sends control to the factory.
                instance = (T)cache[metadata];

                if (instance == null)
                {
                    instance = create(metadata);
                }
            }

            return instance;
        }
    }
}
