namespace WelveTia.Advanced
{
    /// <summary>
    /// Serialization keys of <see cref="PlcAddress"/>; the constructor and GetObjectData share them.
    /// </summary>
    internal static class Conf
    {
        public const string BitNumber = nameof(BitNumber);
        public const string ByteNumber = nameof(ByteNumber);
        public const string OperandNumber = nameof(OperandNumber);
        public const string OperandType = nameof(OperandType);
        public const string RawType = nameof(RawType);
    }
}
