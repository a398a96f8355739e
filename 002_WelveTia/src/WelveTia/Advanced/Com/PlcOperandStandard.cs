/*
 * COM enum of two operand standards, implicitly numbered 0 and 1.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("1916534C-C5FA-451B-A55D-56A23BB67CF7")]
    [ComVisible(true)]
    public enum PlcOperandStandard
    {
        IEC,
        Siemens
    }
}
