/*
 * The notation an address is written in. The COM PlcAddress and PlcOperand cast their
 * PlcOperandStandard to it by number, so IEC comes first and the Siemens (PLC) notation second;
 * PlcAddress2.Parse records which of the two matched.
 */
internal enum NativeStandard
{
    Iec = 0,
    Plc = 1
}
