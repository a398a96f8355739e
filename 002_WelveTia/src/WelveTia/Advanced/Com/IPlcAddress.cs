using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents a complete address of a <see cref="PlcAddress"/> in the PLC memory.
    /// </summary>
    [Guid("6A039B47-4AB5-4802-ABFF-3BC456015D05")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcAddress {

        /// <summary>
        /// Gets the bit number.
        /// </summary>
        int BitNumber { get; }

        /// <summary>
        /// Gets the byte number.
        /// </summary>
        int ByteNumber { get; }
        
        /// <summary>
        /// Gets the operand.
        /// </summary>
        PlcOperand Operand { get; }

        /// <summary>
        /// Gets the operand number.
        /// </summary>
        int OperandNumber { get; }

        /// <summary>
        /// Gets the operand type.
        /// </summary>
        PlcOperandType OperandType { get; }
        
        /// <summary>
        /// Gets the raw type.
        /// </summary>
        PlcRawType RawType { get; }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        /// <returns>The hash code for this <see cref="PlcAddress"/>.</returns>
        int GetHashCode();

        /// <summary>
        /// Offsets this instance and returns the result.
        /// </summary>
        /// <param name="operandNumber">The number of PLC operands to offset by.</param>
        /// <param name="byteNumber">The number of bytes to offset by. If -1, no offset is applied.</param>
        /// <param name="bitNumber">The number of bits to offset by. If -1, no offset is applied.</param>
        /// <returns>A new <see cref="PlcAddress"/> offset by the specified amounts.</returns>
        PlcAddress Offset(int operandNumber, int byteNumber = 0, int bitNumber = 0);

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <param name="standard">The <see cref="PlcOperandStandard"/> used to format.</param>
        /// <param name="format">a <see cref="PlcAddressFormat"/> that specifies the format of the returned string.</param>
        /// <returns>A <see cref="string"/> representing the address.</returns>
        [DispId(0)]
        string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens, PlcAddressFormat format = PlcAddressFormat.FullQualified);
    }

    /// <summary>
    /// A factory for creating <see cref="PlcAddress"/> objects.
    /// </summary>
    [ComVisible(true)]
    [Guid("E9562417-0C99-48F5-BE8D-818B301DC2DB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcAddressFactory {

        /// <summary>
        /// Creates a <see cref="PlcAddress"/> from the specified operand, raw type, and byte offset.
        /// </summary>
        /// <param name="operand">The <see cref="PlcOperand"/> used to build the address.</param>
        /// <param name="rawType">The <see cref="PlcRawType"/> used to build the address.</param>
        /// <param name="byteNumber">A byte offset used to build the address.</param>
        /// <param name="bitNumber">The number of a bit used to build the address, if value is a boolean.</param>
        /// <returns>A <see cref="PlcAddress"/> based on the specified <see cref="PlcOperand"/>, <see cref="PlcRawType"/>, and offset information.</returns>
        PlcAddress Create(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber = -1);
    }

    /// <summary>
    /// Provides methods for <see cref="PlcAddress"/> objects in addition to the methods that they inherit
    /// from the <see cref="PlcAddress"/> class.
    /// </summary>
    [Guid("A0AE4E09-2851-4B3A-8366-8AF5D08D5E3B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcAddressHelper {

        /// <summary>
        /// Distincts an array's <see cref="PlcAddress"/> elements.
        /// </summary>
        /// <param name="addresses">The array.</param>
        /// <returns>A new array of <see cref="PlcAddress"/> elements that are distinct without duplicates.</returns>
        PlcAddress[] Distinct(ref PlcAddress[] addresses);

        /// <summary>
        /// Returns an array's <see cref="PlcAddress"/> element with the maximum memory offset.
        /// </summary>
        /// <param name="addresses">The array.</param>
        /// <returns>The <see cref="PlcAddress"/> element with the highest value in the array.</returns>
        PlcAddress Max(ref PlcAddress[] addresses);

        /// <summary>
        /// Returns an array's <see cref="PlcAddress"/> element with the minimum memory offset.
        /// </summary>
        /// <param name="addresses">The array.</param>
        /// <returns>The <see cref="PlcAddress"/> element with the lowest value in the array.</returns>
        PlcAddress Min(ref PlcAddress[] addresses);

        /// <summary>
        /// Parses the specified string into its <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <returns>A <see cref="PlcAddress"/> equivalent of the value.</returns>
        /// <exception cref="ArgumentNullException">When the value is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">When the value is an empty string, or when the value cannot be parsed.</exception>
        PlcAddress Parse(string value);

        /// <summary>
        /// Attempts to parse a value into its <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <param name="address">When this method returns, contains a <see cref="PlcAddress"/> equivalent of the value if the conversion was successful or <see langword="null"/> if the conversion failed.</param>
        /// <returns><see langword="true"/> if the value was parsed successfully; otherwise, <see langword="false"/>.</returns>
        bool TryParse(string value, out PlcAddress address);
    }
}
