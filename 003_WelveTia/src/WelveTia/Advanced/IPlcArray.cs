namespace WelveTia.Advanced
{
    using System.ComponentModel;

    /// <summary>
    /// Array value addressable by index, with elements as individual values.
    /// </summary>
    public interface IPlcArray : IPlcValue, IPlcSymbol, IPlcEntity, IPlcStatusProvider, IPlcRelocatable<IPlcValue>, IPlcRelocatable, ISupportInitialize, System.Collections.IEnumerable
    {
        int Length { get; }

        /// <summary>
        /// Index must be within 0..Length-1.
        /// </summary>
        object this[int index] { get; }

        IPlcValue GetElement( int index );
    }
}
