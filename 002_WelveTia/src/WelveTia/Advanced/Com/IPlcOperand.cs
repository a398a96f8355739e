using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// An operand is identified by its Type and its Number, for example a data block and its
    /// number.
    /// </summary>
    [ComVisible(true)]
    [Guid("2B839281-C2B7-43E0-B69C-3A2DFC33E637")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcOperand {

		/// <summary>
		/// Gets the operand number.
		/// </summary>
		int Number {
			// Number identifies a particular operand within its type, such as the number of a data
			// block.
			get;
		}

		/// <summary>
		/// Gets the operand type.
		/// </summary>
		PlcOperandType Type {
			// Type is the operand kind and is paired with Number.
			get;
		}

		/// <summary>
		/// GetHashCode is exposed so that COM callers can compare operands.
		/// </summary>
		int GetHashCode();

		/// <summary>
		/// Returns a string that represents the current <see cref="IPlcOperand" />.
		/// </summary>
		/// <param name="standard">PLC Operand standard.</param>
		/// <returns>A <see cref="string" /> that represents the current <see cref="IPlcOperand" />.</returns>
		[DispId(0)]
		string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens);

	}
}
