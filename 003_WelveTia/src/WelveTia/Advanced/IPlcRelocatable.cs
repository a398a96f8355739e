namespace WelveTia.Advanced
{
    /// <summary>
    /// Untyped relocation to another operand, byte, bit or address.
    /// </summary>
    public interface IPlcRelocatable
    {
        IPlcRelocatable Relocate( int operandNumber );

        IPlcRelocatable Relocate( int operandNumber, int byteNumber );

        IPlcRelocatable Relocate( int operandNumber, int byteNumber, int bitNumber );

        IPlcRelocatable Relocate( PlcAddress address );
    }
}
