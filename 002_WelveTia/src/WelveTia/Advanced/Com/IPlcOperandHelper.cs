using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The helper returns predefined operands. The fixed areas are properties, and the numbered or
    /// typed ones are methods.
    /// </summary>
    [ComVisible(true)]
    [Guid("ED496750-D946-43EB-93C7-6A0A471B327D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcOperandHelper {

		/// <summary>
		/// Gets the counter operand.
		/// </summary>
		/// <returns>All counter operands.</returns>
		PlcOperand Counter {
			// Counter is a fixed operand, so it takes no number.
			get;
		}

		/// <summary>
		/// Gets the flag operand.
		/// </summary>
		/// <returns>All flag operands.</returns>
		PlcOperand Flag {
			// Flag is a fixed operand, so it takes no number.
			get;
		}

		/// <summary>
		/// Gets the input operand.
		/// </summary>
		/// <returns>All input process image operands.</returns>
		PlcOperand Input {
			// Input is the input process image operand.
			get;
		}

		/// <summary>
		/// Gets the output operand.
		/// </summary>
		/// <returns>All output process image operands.</returns>
		PlcOperand Output {
			// Output is the output process image operand.
			get;
		}

		/// <summary>
		/// Gets all peripheral input operand.
		/// </summary>
		PlcOperand PeripheryInput {
			// PeripheryInput is distinct from the Input process image operand.
			get;
		}

		/// <summary>
		/// Gets all peripheral output operand.
		/// </summary>
		PlcOperand PeripheryOutput {
			// PeripheryOutput is distinct from the Output process image operand.
			get;
		}

		/// <summary>
		/// Gets the timer operand.
		/// </summary>
		/// <returns>All timer operands.</returns>
		PlcOperand Timer {
			// Timer is a fixed operand, so it takes no number.
			get;
		}

		/// <summary>
		/// Returns all PLC operands.
		/// </summary>
		/// <returns>All PLC operands.</returns>
		PlcOperand[] All();

		/// <summary>
		/// Returns the single data block operand.
		/// </summary>
		/// <param name="number">The data block operand number.</param>
		/// <returns>A single PLC operand.</returns>
		PlcOperand DataBlock(int number);

		/// <summary>
		/// Returns a single PLC operand of the specified operand type.
		/// </summary>
		/// <param name="type">Operand type.</param>
		/// <returns>A single PLC operand.</returns>
		PlcOperand Of(PlcOperandType type);
	}
}
