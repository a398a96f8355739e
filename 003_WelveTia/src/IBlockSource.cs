using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

#pragma warning disable 0114
#pragma warning disable 1591

/// <summary>
/// Tree node holding a value, child readers and symbol entries.
/// </summary>
interface IBlockSource : IPlcStatusProvider, ISupportInitialize
{
    PlcType Type { get; }
    object Value { get; set; }
    /// <summary>
    /// Replaces the children; GetChildren returns what was last set.
    /// </summary>
    void SetChildren( IEnumerable<PlcReader> children );
    void SetSymbols( IEnumerable<PlcVariable2> symbols );
    IEnumerable<PlcReader> GetChildren();
    IEnumerable<PlcVariable2> GetSymbols();
}
