namespace WelveTia.Advanced
{
    public enum PlcOperandType
    {
        Input,

        PeripheryInput,

        Output,

        PeripheryOutput,

        Flag,

        DataBlock,

        Counter,

        Timer,
        /// <summary>
        /// Explicit 14 leaves a gap after Timer; stored values depend on it.
        /// </summary>
        UserDefinedType = 14
    }
}
