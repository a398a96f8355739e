/*
 * COM enum of eight operand types, implicitly numbered from Input as 0 to Timer as 7.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("6BAD2670-8AC9-4CB8-B070-1996A6CE9CE9")]
    [ComVisible(true)]
    public enum PlcOperandType
    {
        Input,
        PeripheryInput,
        Output,
        PeripheryOutput,
        Flag,
        DataBlock,
        Counter,
        Timer
    }
}
