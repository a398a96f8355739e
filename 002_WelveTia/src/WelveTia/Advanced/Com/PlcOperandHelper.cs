/*
 * Hands out PlcOperand wrappers for the PLC memory areas. Each fixed area is created on first
 * access and kept in a static field, so every helper instance returns the same object for that
 * area. All and DataBlock build new wrappers on every call. Of maps a PlcOperandType to the cached
 * property of the same area and refuses data blocks, which need a number.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Provides the operands of a programmable logic controller (PLC).
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcOperandHelper")]
    [Guid("16E5F8E6-6132-4A14-9D7C-85CFCE6C513D")]
    [ClassInterface(ClassInterfaceType.None)]
    [Description("Provides the operands of a programmable logic controller (PLC).")]
    public class PlcOperandHelper : IPlcOperandHelper
    {
        /// <summary>
        /// Static caches, one for each fixed area. They start null and are filled by the matching
        /// property on first read; they are shared by all PlcOperandHelper instances.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand counter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand flag;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand input;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand output;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand peripheryInput;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand peripheryOutput;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PlcOperand timer;

        /// <inheritdoc />
        public PlcOperand Counter
        {
            get
            {
                // Built only on the first read; later reads return the cached object.
                if (counter == null)
                    counter = new PlcOperand(BlockAddress.GetCounter());

                return counter;
            }
        }

        /// <inheritdoc />
        public PlcOperand Flag
        {
            get
            {
                // Created once from BlockAddress.GetFlag and reused afterwards.
                if (flag == null)
                    flag = new PlcOperand(BlockAddress.GetFlag());

                return flag;
            }
        }

        /// <inheritdoc />
        public PlcOperand Input
        {
            get
            {
                // Created once from BlockAddress.GetInput and reused afterwards.
                if (input == null)
                    input = new PlcOperand(BlockAddress.GetInput());

                return input;
            }
        }

        /// <inheritdoc />
        public PlcOperand Output
        {
            get
            {
                // Created once from BlockAddress.GetOutput and reused afterwards.
                if (output == null)
                    output = new PlcOperand(BlockAddress.GetOutput());

                return output;
            }
        }

        /// <inheritdoc />
        public PlcOperand PeripheryInput
        {
            get
            {
                // Created once from BlockAddress.GetPeripheryInput and reused afterwards.
                if (peripheryInput == null)
                    peripheryInput = new PlcOperand(BlockAddress.GetPeripheryInput());

                return peripheryInput;
            }
        }

        /// <inheritdoc />
        public PlcOperand PeripheryOutput
        {
            get
            {
                // Created once from BlockAddress.GetPeripheryOutput and reused afterwards.
                if (peripheryOutput == null)
                    peripheryOutput = new PlcOperand(BlockAddress.GetPeripheryOutput());

                return peripheryOutput;
            }
        }

        /// <inheritdoc />
        public PlcOperand Timer
        {
            get
            {
                // Created once from BlockAddress.GetTimer and reused afterwards.
                if (timer == null)
                    timer = new PlcOperand(BlockAddress.GetTimer());

                return timer;
            }
        }

        /// <inheritdoc />
        public PlcOperand[] All()
        {
            // Every call wraps each address from GetAll in a new PlcOperand, so these are not the
            // objects cached by the properties above.
            return BlockAddress.GetAll().Select(operand => new PlcOperand(operand)).ToArray();
        }

        /// <inheritdoc />
        public PlcOperand DataBlock(int number)
        {
            // Data block operands carry a number, so they are not cached; each call returns a new
            // wrapper, and the number goes to GetDataBlock unchecked by this method.
            return new PlcOperand(BlockAddress.GetDataBlock(number));
        }

        /// <inheritdoc />
        public PlcOperand Of(PlcOperandType type)
        {
            // A data block needs a number that this method cannot supply; callers use
            // DataBlock(number) instead.
            if (type == PlcOperandType.DataBlock)
                throw new System.ArgumentException("Data block operand cannot be instanciated.");

            // Each match returns the cached property, so Of(PlcOperandType.Counter) and Counter
            // give the same object.
            if (type == PlcOperandType.Counter)
                return Counter;

            if (type == PlcOperandType.Flag)
                return Flag;

            if (type == PlcOperandType.Input)
                return Input;

            if (type == PlcOperandType.Output)
                return Output;

            if (type == PlcOperandType.PeripheryInput)
                return PeripheryInput;

            if (type == PlcOperandType.PeripheryOutput)
                return PeripheryOutput;

            if (type == PlcOperandType.Timer)
                return Timer;

            // Reached by any type value not matched above, for example one cast from an undefined
            // number; the exception carries no message.
            throw new System.ArgumentException();
        }
    }
}
