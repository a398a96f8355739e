namespace WelveTia.Advanced
{
    /// <summary>
    /// Typed relocation; each overload returns the relocated item as T.
    /// </summary>
    public interface IPlcRelocatable<T> : IPlcRelocatable where T : IPlcRelocatable<T>
    {
        T Relocate( int operandNumber );

        /// <summary>
        /// Overloads add byte and bit offsets to the operand number.
        /// </summary>
        T Relocate( int operandNumber, int byteNumber );

        T Relocate( int operandNumber, int byteNumber, int bitNumber );

        T Relocate( PlcAddress address );
    }
}
