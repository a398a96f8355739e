/*
 * How PlcAddress2.Format writes a data block address. The COM PlcAddress casts its
 * PlcAddressFormat to it by number: the full form (Default) first, the reduced form second.
 */
internal enum PlcAddressFormatCode
{
    Default = 0,
    Reduced = 1
}
