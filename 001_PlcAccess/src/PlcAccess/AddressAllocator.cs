/*
 * Lays out a sequence of members in controller memory starting from a base address.
 * ResolveAddresses walks the members in order: members with an absolute type keep their own
 * address, and each relative member is placed at the running address, which then moves to the end
 * of that member. The alignment mode and width chosen at construction decide how the running
 * address is padded before each relative member after the first, with type-aware rules in Word
 * mode and plain byte boundaries otherwise.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class AddressAllocator
    {
        private readonly AddressAlignment mode;
        private readonly int alignment;

        /// <summary>
        /// None gives zero alignment and Word gives two bytes; any other mode leaves alignment at
        /// zero, which makes ResolveAddresses skip padding.
        /// </summary>
        public AddressAllocator(AddressAlignment mode)
        {
            this.mode = mode;
            if (mode == AddressAlignment.None)
            {
                this.alignment = 0;
                return;
            }
            if (mode == AddressAlignment.Word)
                this.alignment = 2;
        }

        /// <summary>
        /// The width is checked to lie between 0 and 16 and kept as given, whatever the mode.
        /// </summary>
        public AddressAllocator(AddressAlignment mode, int alignment)
        {
            Guard2.EnsureInRange<int>(alignment, StringResources.GetString(-1445221772), 0, 16);
            this.mode = mode;
            this.alignment = alignment;
        }

        public static readonly AddressAllocator Unaligned = new AddressAllocator(AddressAlignment.None);

        public AddressAlignment GetAlignmentMode()
        {
            return mode;
        }

        public int GetAlignment()
        {
            return this.alignment;
        }

        /// <summary>
        /// Rebuilds the address at the same operand and byte with the raw type the member's type
        /// code calls for; a bit address starts at bit 0, and raw types not listed come back
        /// unchanged.
        /// </summary>
        private static PlcAddress AdjustRawType(PlcAddress address, PlcType type)
        {
            PlcRawType rawType = PlcType.GetRawType(type.TypeCode);
            if (address.RawType != rawType)
            {
                if (rawType == PlcRawType.Bit)
                    return new BitAddress(address.Operand, address.ByteNumber, 0);
                if (rawType == PlcRawType.Byte)
                    return new ByteAddress(address.Operand, address.ByteNumber);
                if (rawType == PlcRawType.Word)
                    return new PlcWordAddress(address.Operand, address.ByteNumber);
                if (rawType == PlcRawType.DWord)
                    return new PlcDWordAddress(address.Operand, address.ByteNumber);
                if (rawType == PlcRawType.LWord)
                    return new LWordAddress(address.Operand, address.ByteNumber);
            }
            return address;
        }

        /// <summary>
        /// Object types are treated as bytes; DateTime values are also moved to an even byte, so
        /// byte 7 becomes byte 8.
        /// </summary>
        private static PlcAddress MakeExclusive(PlcAddress address, PlcType type)
        {
            if (type.TypeCode == PlcTypeCode.Object)
                return address.Exclusive(PlcRawType.Byte);

            PlcRawType rawType = PlcType.GetRawType(type.TypeCode);
            address = address.Exclusive(rawType);
            if (type.TypeCode == PlcTypeCode.DateTime && address.ByteNumber % 2 != 0)
                address = address.Offset(0, 1);
            return address;
        }

        /// <summary>
        /// Returns one address per member, in member order. The first relative member only gets its
        /// raw type adjusted at the start address; later ones go through MakeExclusive and are then
        /// aligned when the width is non-zero. Absolute members neither use nor move the running
        /// address, and previous tracks only the last relative member.
        /// </summary>
        public PlcAddress[] ResolveAddresses(PlcAddress address, IPlcMember[] members)
        {
            Guard2.EnsureNotNull(address, StringResources.GetString(-1445221767), false);
            Guard2.EnsureNotNull(members, StringResources.GetString(-1445221750), true);

            PlcAddress current = address;
            PlcAddress[] result = new PlcAddress[members.Length];
            PlcType previous = null;
            int relativeCount = 0;

            for (int index = 0; index < members.Length; index++)
            {
                PlcType type = members[index].DataType();
                if (type.IsAbsolute)
                {
                    result[index] = type.Address;
                }
                else
                {
                    // The post-increment makes this true only for the first relative member, even
                    // when absolute members come before it.
                    if (relativeCount++ == 0)
                    {
                        current = AdjustRawType(current, type);
                    }
                    else
                    {
                        current = MakeExclusive(current, type);
                        if (GetAlignment() != 0)
                        {
                            if (GetAlignmentMode() == AddressAlignment.Word)
                                current = AlignForType(current, type, previous);
                            else
                                current = AlignToBoundary(current);
                        }
                    }
                    result[index] = current;
                    // Making the type absolute at the chosen address gives its EndAddress, which
                    // is where the next member starts looking.
                    type = type.MakeAbsoluteType(current);
                    current = type.EndAddress;
                    previous = type;
                }
            }
            return result;
        }

        /// <summary>
        /// Pads up to the next multiple of the width in bytes; with width 4, byte 5 has remainder 1
        /// and moves 3 bytes to byte 8, while byte 8 stays.
        /// </summary>
        private PlcAddress AlignToBoundary(PlcAddress address)
        {
            int remainder = address.ByteNumber % GetAlignment();
            if (remainder != 0)
                address = address.Offset(0, GetAlignment() - remainder);
            return address;
        }

        /// <summary>
        /// Works in bits: bitOffset is the distance past the last boundary, treating a negative bit
        /// number as zero, and alignedOffset is the next boundary, so their difference is the
        /// padding. With width 2 the boundary is 16 bits; byte 3 bit 0 gives bitOffset 8 and
        /// alignedOffset 16, a shift of 8 bits to byte 4.
        /// </summary>
        private PlcAddress AlignForType(PlcAddress address, PlcType type, PlcType previous)
        {
            int bitAlignment = GetAlignment() * 8;
            int bitOffset = (address.ByteNumber * 8 + Math.Max(0, address.BitNumber)) % bitAlignment;
            int alignedOffset = (bitOffset + (bitAlignment - 1)) / bitAlignment * bitAlignment;

            // Arrays always start on a boundary; other types move only when the address's raw size
            // is at least the width, when they are Object types, or when they follow an array. An
            // Object already on a bit boundary but at an odd byte moves one byte.
            if (bitOffset != 0 && type.IsArray)
            {
                address = address.Offset(0, 0, alignedOffset - bitOffset);
            }
            else
            {
                int byteSize = RawTypeHelpers.GetByteSize(address.RawType);
                if (bitOffset != 0 && byteSize >= GetAlignment())
                    address = address.Offset(0, 0, alignedOffset - bitOffset);
                else if (bitOffset != 0 && type.TypeCode == PlcTypeCode.Object)
                    address = address.Offset(0, 0, alignedOffset - bitOffset);
                else if (bitOffset == 0 && address.ByteNumber % 2 != 0 && type.TypeCode == PlcTypeCode.Object)
                    address = address.Offset(0, 1);
                else if (previous != null && previous.IsArray)
                    address = address.Offset(0, 0, alignedOffset - bitOffset);
            }

            // A string that directly follows another string is also moved to an even byte.
            if (previous != null && previous.TypeCode == PlcTypeCode.String && type.TypeCode == PlcTypeCode.String && address.ByteNumber % 2 != 0)
                address = address.Offset(0, 1);
            return address;
        }
    }
}
