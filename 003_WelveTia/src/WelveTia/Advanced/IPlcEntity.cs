#pragma warning disable 1591

namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Anything carrying a PLC type.
    /// </summary>
    public interface IPlcEntity
    {
        PlcType Type { get; }
    }
}
