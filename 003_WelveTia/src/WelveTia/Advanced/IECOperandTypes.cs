namespace WelveTia.Advanced
{
    /// <summary>
    /// IEC operand mnemonics; differ from the Siemens set for inputs, outputs, counters and
    /// periphery.
    /// </summary>
    public static class IECOperandTypes
    {
        /// <summary>
        /// Siemens uses Z for counters here.
        /// </summary>
        public const string Counter = "C";

        public const string DataBlock = "DB";

        public const string Flag = "M";

        public const string Function = "FC";

        public const string FunctionBlock = "FB";

        public const string Input = "I";

        public const string Local = "L";

        public const string OrganizationBlock = "OB";

        public const string Output = "Q";

        /// <summary>
        /// Periphery uses PI and PQ here, PE and PA in the Siemens set.
        /// </summary>
        public const string PeripheryInput = "PI";

        public const string PeripheryOutput = "PQ";

        public const string SystemFunction = "SFC";

        public const string SystemFunctionBlock = "SFB";

        public const string Timer = "T";

        public const string UserDefinedType = "UDT";

        public const string VariableTable = "VAT";
    }
}
