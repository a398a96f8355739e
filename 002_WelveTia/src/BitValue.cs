/*
 * Address of a single bit: the raw type is always Bit, with a byte offset and a bit offset of 0 to
 * 7 in an area. Written from its callers (PlcAddress2's conversions and parser, PlcByte2.ToRange,
 * ArrayLayout and PlcTag), which only construct it; the checks are PlcAddress2's.
 */
using Welrator.Advanced;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

[Serializable]
internal sealed class BitValue : PlcAddress2
{
    [DebuggerStepThrough]
    public BitValue(BlockAddress block, int byteOffset, int bitOffset) : base(block, PlcRawType.Bit, byteOffset, bitOffset)
    {
    }

    private BitValue(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
