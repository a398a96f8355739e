/*
 * Declares the COM dual interface that describes one block of a device's memory: the device that
 * owns it, the operand that identifies it, whether it exists and its size. Refresh re-reads the
 * block information that these properties report.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier that registered clients bind to. Changing it breaks
    /// those clients, and so does reordering the members of this dual interface.
    /// </summary>
    [Guid("8D93E43A-C86C-4DAF-A8A5-0F425B1FA8F1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides information about a block of a programmable logic controller (PLC), for example a data block.")]
    public interface IPlcBlockInfo
    {
        // Methods:
        [System.ComponentModel.Description("Refreshes the information of the block.")]
        void Refresh();
        [System.ComponentModel.Description("Returns a string that represents the block information.")]
        string ToString();

        // Properties:
        IPlcDevice Device { [System.ComponentModel.Description("Gets the device to which the block belongs.")] get; }
        bool Exists { [System.ComponentModel.Description("Gets a value indicating whether the block exists in the memory of the device.")] get; }
        PlcOperand Operand { [System.ComponentModel.Description("Gets the operand which uniquely identifies the block.")] get; }
        int Size { [System.ComponentModel.Description("Gets the size of the block.")] get; }
    }
}
