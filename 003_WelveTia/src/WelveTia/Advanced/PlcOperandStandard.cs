namespace WelveTia.Advanced
{
    public enum PlcOperandStandard
    {
        /// <summary>
        /// Chooses IEC or Siemens mnemonic letters for operands.
        /// </summary>
        IEC,

        Siemens
    }
}
