/*
 * Assigns addresses to a sequence of bound nodes by walking a cursor through memory. Nodes with a
 * fixed address keep it. Every other node is placed at the cursor, given the raw type of its data
 * type, optionally padded, and then the cursor jumps to that node's end address. The padding rule
 * depends on the mode and the byte alignment held by the instance. AlignAll is the entry point and
 * calls the helpers in a fixed order: raw-type conversion first, then AlignSimple or
 * AlignAdvanced.
 */
using System;
using Welrator.Advanced;
internal sealed class AlignmentRule {
    private readonly AlignmentMode mode;
    /// <summary>
    /// Alignment unit in bytes, where 0 means AlignAll does no padding; AlignAdvanced multiplies it
    /// by 8 to work in bits.
    /// </summary>
    private readonly int alignment;
    /// <summary>
    /// Only None and Aligned get an explicit value, 0 and 2. Any other mode leaves the field at its
    /// default of 0, so AlignAll does no padding for it.
    /// </summary>
    public AlignmentRule(AlignmentMode mode) {
        this.mode = mode;
        if (mode == AlignmentMode.None) {
            alignment = 0;
            return;
        }
        if (mode == AlignmentMode.Aligned) {
            alignment = 2;
        }
    }
    public AlignmentRule(AlignmentMode mode, int alignment) {
        // The value is checked against the bounds 0 and 16 through Guard.InRange before any field
        // is set.
        Guard.InRange<int>((global::System.IComparable<int>)alignment, ResourceStrings2.GetString(-1955389148), 0, 16);
        this.mode = mode;
        this.alignment = alignment;
    }
    /// <summary>
    /// Shared instance with mode None and alignment 0, so AlignAll using it only converts raw types
    /// and never pads.
    /// </summary>
    public static readonly AlignmentRule Default = new AlignmentRule(AlignmentMode.None);
    public AlignmentMode GetMode() {
        return mode;
    }
    public int GetAlignment() {
        return alignment;
    }
    /// <summary>
    /// Used for the first floating node only. When the cursor's raw type differs, it builds a fresh
    /// address of the node's raw type on the same operand and byte number, which drops any bit
    /// offset. An equal raw type, or one outside the four handled values, returns the cursor
    /// unchanged.
    /// </summary>
    private static AccessContext ConvertToRawType(AccessContext address, Address2 operand) {
        global::Welrator.Advanced.PlcRawType rawType = Address2.GetRawType(operand.GetDataType());
        if (address.GetRawType() != rawType) {
            // The enum's default value is the only case that yields a bit address, pinned to bit 0
            // of the current byte.
            if (rawType == default(global::Welrator.Advanced.PlcRawType)) {
                return new BitAddress(address.GetOperand(), address.GetByteNumber(), 0);
            }
            if (rawType == global::Welrator.Advanced.PlcRawType.Byte) {
                return new ByteAddress(address.GetOperand(), address.GetByteNumber());
            }
            if (rawType == global::Welrator.Advanced.PlcRawType.Word) {
                return new WordAddress(address.GetOperand(), address.GetByteNumber());
            }
            if (rawType == global::Welrator.Advanced.PlcRawType.DWord) {
                return new DWordAddress(address.GetOperand(), address.GetByteNumber());
            }
        }
        return address;
    }
    /// <summary>
    /// Used for every floating node after the first: Object operands get an untyped address, and
    /// all others keep the cursor position but take the raw type of their data type.
    /// </summary>
    private static AccessContext ApplyRawType(AccessContext address, Address2 operand) {
        if (operand.GetDataType() == DataType.Object) {
            return address.ToUntyped();
        }
        global::Welrator.Advanced.PlcRawType rawType = Address2.GetRawType(operand.GetDataType());
        address = address.ChangeRawType(rawType);
        // DateTime values start on an even byte, so a cursor at byte 5 moves to byte 6 before any
        // alignment padding.
        if (operand.GetDataType() == DataType.DateTime && address.GetByteNumber() % 2 != 0) {
            address = address.Offset(0, 1);
        }
        return address;
    }
    /// <summary>
    /// Returns one address per node, in node order, and an empty input gives an empty result. Only
    /// floating nodes move the cursor, so fixed-address nodes neither advance it nor become the
    /// previous node seen by AlignAdvanced.
    /// </summary>
    public AccessContext[] AlignAll(AccessContext address, BoundNode[] nodes) {
        Guard.NotNull((object)address, ResourceStrings2.GetString(-1955389159), false);
        Guard.NotNull((object)nodes, ResourceStrings2.GetString(-1955389174), true);
        AccessContext current = address;
        Address2 operand;
        int index;
        AccessContext[] result = new AccessContext[nodes.Length];
        Address2 previous = null;
        int count = 0;
        for (index = 0; index < nodes.Length; index++) {
            operand = nodes[index].Tag();
            if (operand.HasFixedAddress()) {
                result[index] = operand.GetAddress();
            } else {
                // The first floating node sits at the converted start address with no padding;
                // padding applies only between consecutive floating nodes.
                if (count++ == 0) {
                    current = ConvertToRawType(current, operand);
                } else {
                    current = ApplyRawType(current, operand);
                    // Zero alignment skips padding. Otherwise Aligned mode uses the bit-level
                    // rules, and any other mode rounds up to a byte multiple.
                    if (this.GetAlignment() != 0) {
                        if (this.GetMode() == AlignmentMode.Aligned) {
                            current = this.AlignAdvanced(current, operand, previous);
                        } else {
                            current = this.AlignSimple(current);
                        }
                    }
                }
                result[index] = current;
                // Rebinding the node to its chosen address lets GetEndAddress give the next start
                // position, and the node then becomes the previous node for the next iteration.
                operand = operand.WithAddress((Address)current);
                current = operand.GetEndAddress();
                previous = operand;
            }
        }
        return result;
    }
    /// <summary>
    /// Rounds the byte number up to a multiple of the alignment. With alignment 4, byte 5 has
    /// remainder 1 and moves forward 3 bytes to byte 8, while byte 8 stays put.
    /// </summary>
    private AccessContext AlignSimple(AccessContext address) {
        int remainder = address.GetByteNumber() % this.GetAlignment();
        if (remainder != 0) {
            address = address.Offset(0, this.GetAlignment() - remainder);
        }
        return address;
    }
    private AccessContext AlignAdvanced(AccessContext address, Address2 operand, Address2 previous) {
        int alignmentBits = this.GetAlignment() * 8;
        // Negative bit numbers count as 0. With alignment 2 (16 bits), byte 3 bit 2 gives 26 % 16
        // = 10, which rounds up to 16, so the pad is 6 bits and the cursor lands on byte 4 bit 0.
        int bitPosition = (address.GetByteNumber() * 8 + System.Math.Max(0, address.GetBitNumber())) % alignmentBits;
        int alignedPosition = (bitPosition + (alignmentBits - 1)) / alignmentBits * alignmentBits;
        if (bitPosition != 0 && operand.IsArray()) {
            address = address.Offset(0, 0, alignedPosition - bitPosition);
        } else {
            int size = RawTypeInfo.GetSize(address.GetRawType());
            // Scalars are padded only when their raw size is at least the alignment; smaller ones
            // may stay unaligned unless an array came just before.
            if (bitPosition != 0 && size >= this.GetAlignment()) {
                address = address.Offset(0, 0, alignedPosition - bitPosition);
            } else if (previous != null && previous.IsArray()) {
                address = address.Offset(0, 0, alignedPosition - bitPosition);
            }
        }
        // After a DateTime, the cursor moves forward by 8 minus the size of the current address's
        // raw type, so a size of 2 adds 6.
        if (previous != null && previous.GetDataType() == DataType.DateTime) {
            int previousSize = RawTypeInfo.GetSize(address.GetRawType());
            address = address.Offset(0, 8 - previousSize);
        }
        // A string directly following another string is moved off an odd byte, for example from
        // byte 9 to byte 10.
        if (previous != null && previous.GetDataType() == DataType.String && operand.GetDataType() == DataType.String && address.GetByteNumber() % 2 != 0) {
            address = address.Offset(0, 1);
        }
        return address;
    }
}
