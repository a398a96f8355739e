/*
 * The element kind of a ByteCodec field. ByteCodec.PCDtSize is indexed by its value, so the
 * kinds stand in the order of those widths: 1, 2, 2, 4, 4, 4, 8, 1, 8 and 8 bytes.
 */
internal enum DataKind
{
    Byte = 0,
    Int = 1,
    Word = 2,
    DInt = 3,
    DWord = 4,
    Real = 5,
    LReal = 6,
    String = 7,
    LInt = 8,
    ULInt = 9
}
