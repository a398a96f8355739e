namespace WelveTia.Advanced
{
    /// <summary>
    /// Siemens operand letters; compare IECOperandTypes.
    /// </summary>
    public static class SiemensOperandTypes
    {
        /// <summary>
        /// Z for counters, where the IEC set uses C.
        /// </summary>
        public const string Counter = "Z";

        public const string DataBlock = "DB";

        public const string Flag = "M";

        public const string Function = "FC";

        public const string FunctionBlock = "FB";

        public const string Input = "E";

        public const string Local = "L";

        public const string OrganizationBlock = "OB";

        public const string Output = "A";

        /// <summary>
        /// PE and PA for periphery, matching IEC PI and PQ.
        /// </summary>
        public const string PeripheryInput = "PE";

        public const string PeripheryOutput = "PA";

        public const string SystemFunction = "SFC";

        public const string SystemFunctionBlock = "SFB";

        public const string Timer = "T";

        public const string UserDefinedType = "UDT";

        public const string VariableTable = "VAT";
    }
}
