using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// IPlcType describes the layout of a PLC value: its start and end addresses, its size in bytes
    /// and in bits, and its element types.
    /// </summary>
    [ComVisible(true)]
    [Guid("D5448816-8107-420D-BA64-F350815E0FDE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcType {

		/// <summary>
		/// Gets a smallest addressable unit of data within a PLC.
		/// </summary>
		PlcAddress Address {
			// Address is where the value starts, and EndAddress is where it ends.
			get;
		}

		/// <summary>
		/// Gets a last addressable unit of data within a PLC.
		/// </summary>
		PlcAddress EndAddress {
			// EndAddress is the last addressable unit the type covers, so it is inclusive.
			get;
		}

		/// <summary>
		/// Gets the PLC framework type code for this instance.
		/// </summary>
		int FrameworkType {
			// FrameworkType is an integer code, separate from the PlcTypeCode in TypeCode.
			get;
		}
		
		/// <summary>
		/// Gets a value indicating whether the current type encompasses or refers to another type;
		/// </summary>
		/// <value><c>true</c> if this instance has element type; otherwise, <c>false</c>.</value>
		bool HasElementType {
			// HasElementType tells whether GetElementType has an element type to return.
			get;
		}
		
		/// <summary>
		/// Gets a value indicating whether the type is an array.
		/// </summary>
		bool IsArray {
			// IsArray tells whether the type is an array.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the type is a class or a delegate.
		/// </summary>
		bool IsClass {
			get;
		}

		/// <summary>
		/// Gets the amount of data in bytes represented by the PLC type.
		/// </summary>
		int Length {
			// Length and Size are separate properties. Length is the amount of data represented,
			// and Size is the amount of data required.
			get;
		}

		/// <summary>
		/// Gets the amount of data in bytes required by the PLC type.
		/// </summary>
		int Size {
			// Size is counted in bytes, while SizeInBits gives the requirement in bits.
			get;
		}

		/// <summary>
		/// Gets the amount of data in bits required by the PLC type.
		/// </summary>
		int SizeInBits {
			// SizeInBits allows a size finer than whole bytes, which matters for bit-sized values.
			get;
		}

		/// <summary>
		/// Gets the virtualized type code for this PLC type.
		/// </summary>
		PlcTypeCode TypeCode {
			get;
		}

		/// <summary>
		/// GetElementType takes an index and returns the type of that element.
		/// </summary>
		IPlcType GetElementType(int index);

		/// <summary>
		/// This Relocate overload takes a textual address. RelocateRelative takes numeric offsets
		/// instead.
		/// </summary>
		IPlcType Relocate(string address);

		/// <summary>
		/// The byte and bit offsets default to 0, so a call with only an operand number relocates
		/// to the start of that operand.
		/// </summary>
		IPlcType RelocateRelative(int operandNumber, int byteNumber = 0, int bitNumber = 0);

		/// <summary>
		/// DispId 0 makes ToString the default member for late-bound callers.
		/// </summary>
		[DispId(0)]
		string ToString();

	}
}
