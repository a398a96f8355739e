using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Provides information about the data block.
    /// </summary>
    [Guid("8D93E43A-C86C-4DAF-A8A5-0F425B1FA8F1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcBlockInfo {

        /// <summary>
        /// Gets the device.
        /// </summary>
        IPlcDevice Device { get; }

        /// <summary>
        /// Gets whether the data block exists in the PLC.
        /// </summary>
        bool Exists { get; }

        /// <summary>
        /// Gets the operand.
        /// </summary>
        PlcOperand Operand { get; }

        /// <summary>
        /// Gets the size of the data block.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Refreshes the information.
        /// </summary>
        void Referesh();

        /// <summary>
        /// Retrieves a string representation of this <see cref="PlcBlock"/>.
        /// </summary>
        /// <returns>A string representation of this <see cref="PlcBlock"/>.</returns>
        string ToString();
    }
}
