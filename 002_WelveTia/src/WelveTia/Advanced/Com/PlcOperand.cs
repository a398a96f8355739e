/*
 * Wraps a BlockAddress that names a PLC memory area so COM clients can read its number and type
 * and format it as text. Instances are built only inside the assembly, and GetNativeOperand hands
 * the wrapped address back to other wrappers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents an operand that identifies a memory area of a programmable logic controller (PLC),
    /// for example the inputs or a data block.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcOperand")]
    [Guid("90B43BBC-4CEB-4CB8-BFC6-A2B51F2CBAE9")]
    [ClassInterface(ClassInterfaceType.None)]
    [Description("Represents an operand that identifies a memory area of a programmable logic controller (PLC), for example the inputs or a data block.")]
    public class PlcOperand : IPlcOperand
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private BlockAddress wrapped;

        /// <summary>
        /// A null address is refused by ArgumentGuard, with a message taken from the string table,
        /// so wrapped is never null afterwards.
        /// </summary>
        internal PlcOperand(BlockAddress Operand)
        {
            ArgumentGuard.ValidateNotNull(Operand, StringTable.GetString(1156720439), false);

            wrapped = Operand;
        }

        /// <inheritdoc />
        public int Number => wrapped.GetNumber();

        /// <inheritdoc />
        public PlcOperandType Type => (PlcOperandType)wrapped.GetKind();

        /// <summary>
        /// Returns the very object this wrapper was built from, not a copy.
        /// </summary>
        internal BlockAddress GetNativeOperand()
        {
            return wrapped;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes like the wrapped address, so two wrappers around the same address produce the
            // same hash.
            return wrapped.GetHashCode();
        }

        /// <inheritdoc />
        [DispId(0)]
        public string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens)
        {
            return wrapped.ToString((NativeStandard)standard);
        }
    }
}
