using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Converts between <see cref="PlcOperandType"/> values and their mnemonics in the IEC or the
    /// Siemens set (<see cref="IECOperandTypes"/>, <see cref="SiemensOperandTypes"/>).
    /// </summary>
    public static class PlcOperandTypes
    {
        [DebuggerStepThrough]
        public static string GetString(PlcOperandType value, PlcOperandStandard standard)
        {
            bool iec = standard == PlcOperandStandard.IEC;
            switch (value)
            {
                case PlcOperandType.Input: return iec ? IECOperandTypes.Input : SiemensOperandTypes.Input;
                case PlcOperandType.PeripheryInput: return iec ? IECOperandTypes.PeripheryInput : SiemensOperandTypes.PeripheryInput;
                case PlcOperandType.Output: return iec ? IECOperandTypes.Output : SiemensOperandTypes.Output;
                case PlcOperandType.PeripheryOutput: return iec ? IECOperandTypes.PeripheryOutput : SiemensOperandTypes.PeripheryOutput;
                case PlcOperandType.Flag: return iec ? IECOperandTypes.Flag : SiemensOperandTypes.Flag;
                case PlcOperandType.DataBlock: return iec ? IECOperandTypes.DataBlock : SiemensOperandTypes.DataBlock;
                case PlcOperandType.Counter: return iec ? IECOperandTypes.Counter : SiemensOperandTypes.Counter;
                case PlcOperandType.Timer: return iec ? IECOperandTypes.Timer : SiemensOperandTypes.Timer;
                case PlcOperandType.UserDefinedType: return iec ? IECOperandTypes.UserDefinedType : SiemensOperandTypes.UserDefinedType;
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// The area letter of a multi-item request (IPS7RdMulti, IPS7WrMulti): D data block,
        /// E inputs, A outputs, M flags, P periphery, T timers, Z counters.
        /// </summary>
        [DebuggerStepThrough]
        public static char GetChar(PlcOperandType value)
        {
            switch (value)
            {
                case PlcOperandType.Input: return 'E';
                case PlcOperandType.PeripheryInput: return 'P';
                case PlcOperandType.Output: return 'A';
                case PlcOperandType.PeripheryOutput: return 'P';
                case PlcOperandType.Flag: return 'M';
                case PlcOperandType.DataBlock: return 'D';
                case PlcOperandType.Counter: return 'Z';
                case PlcOperandType.Timer: return 'T';
                default: throw new ArgumentException();
            }
        }

        [DebuggerStepThrough]
        public static PlcOperandType GetType(string value, PlcOperandStandard standard)
        {
            ArgumentGuard.ValidateNotEmpty(value, nameof(value));
            value = value.ToUpperInvariant();
            foreach (PlcOperandType type in Enum.GetValues(typeof(PlcOperandType)))
            {
                if (GetString(type, standard) == value)
                {
                    return type;
                }
            }
            throw new ArgumentException();
        }
    }
}
