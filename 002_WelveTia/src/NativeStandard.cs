/*
 * The notation an address is written in. The COM PlcAddress and PlcOperand cast their
 * PlcOperandStandard to it by number, so IEC comes first and the Siemens (PLC) notation second;
 * PlcAddress2.Parse records which of the two matched.
 */
internal enum NativeStandard
{
    Iec = 0,
    Plc = 1,
    // DataTypeMapper names the same two notations by rank, as OperandName's PatternKind does:
    // its default (Secondary) is the IEC notation that PlcAddress2.Parse also falls back to.
    Secondary = Iec,
    Primary = Plc
}
