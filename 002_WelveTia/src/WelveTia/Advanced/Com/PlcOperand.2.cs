using System;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("90B43BBC-4CEB-4CB8-BFC6-A2B51F2CBAE9")]
    [ProgId("IPS7Adv.PlcOperand")]
    public class PlcOperand : IPlcOperand
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly OperandName operand;

        /// <summary>
        /// The value must not be null. Guard.NotNull rejects it before it is stored.
        /// </summary>
        internal PlcOperand(OperandName value)
        {
            Guard.NotNull(value, ResourceStrings2.GetString(-1955382573), false);

            operand = value;
        }

        public int Number => operand.Number();

        public PlcOperandType Type
        {
            get => (PlcOperandType)operand.Kind();
        }

        internal OperandName GetNative()
        {
            return operand;
        }

        public override int GetHashCode()
        {
            return operand.GetHashCode();
        }

        /// <summary>
        /// DispId 0 makes this the COM default member. Without an argument the Siemens format is
        /// used.
        /// </summary>
        [DispId(0)]
        public string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens)
        {
            return operand.FormatAs((PatternKind)standard);
        }
    }
}
