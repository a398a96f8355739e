using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM helper that hands out operands. The named operands live in static fields, so once each
    /// is created, every helper instance returns the same object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("16E5F8E6-6132-4A14-9D7C-85CFCE6C513D")]
    [ProgId("IPS7Adv.PlcOperandHelper")]
    public class PlcOperandHelper : IPlcOperandHelper
    {
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand counter;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand flag;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand input;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand output;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand peripheryInput;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand peripheryOutput;
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcOperand timer;

        public PlcOperand Counter
        {
            get
            {
                // Created on first use and reused afterwards. The other named properties follow
                // the same pattern.
                if (counter is null)
                {
                    counter = new PlcOperand(OperandName.GetBoolType());
                }

                return counter;
            }
        }
        public PlcOperand Flag
        {
            get
            {
                if (flag is null)
                {
                    flag = new PlcOperand(OperandName.GetByteType());
                }

                return flag;
            }
        }
        public PlcOperand Input
        {
            get
            {
                if (input is null)
                {
                    input = new PlcOperand(OperandName.GetVoidType());
                }

                return input;
            }
        }
        public PlcOperand Output
        {
            get
            {
                if (output is null)
                {
                    output = new PlcOperand(OperandName.GetCharType());
                }

                return output;
            }
        }
        public PlcOperand PeripheryInput
        {
            get
            {
                if (peripheryInput is null)
                {
                    peripheryInput = new PlcOperand(OperandName.GetIntType());
                }

                return peripheryInput;
            }
        }
        public PlcOperand PeripheryOutput
        {
            get
            {
                if (peripheryOutput is null)
                {
                    peripheryOutput = new PlcOperand(OperandName.GetWordType());
                }

                return peripheryOutput;
            }
        }
        public PlcOperand Timer
        {
            get
            {
                if (timer is null)
                {
                    timer = new PlcOperand(OperandName.GetRealType());
                }

                return timer;
            }
        }

        /// <summary>
        /// Builds new wrappers on every call, so the returned objects are not the cached ones from
        /// the properties.
        /// </summary>
        public PlcOperand[] All()
        {
            return OperandName.Enumerate().Select(t => new PlcOperand(t)).ToArray();
        }
        /// <summary>
        /// Data block operands carry a number, so a fresh one is made per call instead of being
        /// cached.
        /// </summary>
        public PlcOperand DataBlock(int number)
        {
            return new PlcOperand(OperandName.GetNumbered(number));
        }
        /// <summary>
        /// Maps an operand type to its cached instance.
        /// </summary>
        public PlcOperand Of(PlcOperandType type)
        {
            // DataBlock has no single shared operand, so callers must use DataBlock(number) to
            // supply the number.
            if (type == PlcOperandType.DataBlock)
            {
                throw new ArgumentException(ResourceStrings2.GetString(-1955382782));
            }

            if (type == PlcOperandType.Counter)
            {
                return Counter;
            }

            if (type == PlcOperandType.Flag)
            {
                return Flag;
            }

            if (type == PlcOperandType.Input)
            {
                return Input;
            }

            if (type == PlcOperandType.Output)
            {
                return Output;
            }

            if (type == PlcOperandType.PeripheryInput)
            {
                return PeripheryInput;
            }

            if (type == PlcOperandType.PeripheryOutput)
            {
                return PeripheryOutput;
            }

            if (type == PlcOperandType.Timer)
            {
                return Timer;
            }

            // Any value not handled above ends here with an ArgumentException that has no message.
            // This includes numbers outside the enum, which a COM client can pass.
            throw new ArgumentException();
        }
    }
}
