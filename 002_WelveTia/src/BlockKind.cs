/*
 * The memory area of an operand. The COM operand casts it by number to PlcOperandType, so the
 * eight areas take that order; the local data area follows them. The short names are the ones the
 * address code uses for the same areas (DB, T, C). CT is the kind that PlcAddress2 refuses for
 * every address; no area of the counters parses to it, so counter addresses are accepted.
 */
internal enum BlockKind
{
    Unknown = -1,
    Input = 0,
    PeripheralInput = 1,
    Output = 2,
    PeripheralOutput = 3,
    Flag = 4,
    DataBlock = 5,
    Counter = 6,
    Timer = 7,
    Local = 8,
    Data = DataBlock,
    DB = DataBlock,
    C = Counter,
    CT = 9,
    T = Timer
}
