using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace WelveTia.Advanced {


    /// <summary>
    ///     Sets up the PLC address maybe including operand type, operand number, data type, byte number and bit number.
    /// </summary>
    [Serializable()]
    public class PlcAddress : PlcIdentity, IEquatable<PlcAddress>, IComparable<PlcAddress> {

        /// <summary>
        ///     Defines the maximum value of a bit number.
        /// </summary>
        public const int MaxBitNumber = 7;

        /// <summary>
        ///     Defines the maximum limit of a byte number.
        /// </summary>
        public const int MaxByteNumber = 65535;

        /// <summary>
        ///     Defines the maximum value of a Datablock/Counter/Timer number.
        /// </summary>
        public const int MaxOperandNumber = 65535;

        /// <summary>
        ///     Defines the minimum value of a bit number.
        /// </summary>
        public const int MinBitNumber = 0;

        /// <summary>
        ///     Defines the minimum limit of a byte number.
        /// </summary>
        public const int MinByteNumber = 0;

        /// <summary>
        ///     Defines the minimum value of a Datablock/Counter/Timer number.
        /// </summary>
        public const int MinOperandNumber = 0;

        #region Constructors

        /// <summary>
        /// User-defined types are rejected by every constructor. This overload is for non-bit
        /// addresses: raw type must not be Bit, and BitNumber stays -1.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber)
            : this() {
            ArgumentGuard.ValidateNotNull(operand, "operand", false);
            if (operand.Type == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (rawType == PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage2());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);

            this.Operand = operand;
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
        }

        /// <summary>
        /// Counters and timers cannot be addressed by bit, and raw type must be Bit.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber)
            : this() {
            ArgumentGuard.ValidateNotNull(operand, "operand", false);
            var operandType = operand.Type;
            if (operandType == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (operandType == PlcOperandType.Counter || operandType == PlcOperandType.Timer) {
                throw new ArgumentException(StringResources2.GetMessage1());
            }
            if (rawType != PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage3());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);
            ArgumentGuard.ValidateInRange(bitNumber, "bitNumber", MinBitNumber, MaxBitNumber);

            this.Operand = operand;
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
            this.BitNumber = bitNumber;
        }

        /// <summary>
        /// Overloads taking an operand number accept only DataBlock and build it through
        /// PlcOperand.DataBlock.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperandType operandType, int operandNumber, PlcRawType rawType, int byteNumber)
            : this() {
            if (operandType == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (operandType != PlcOperandType.DataBlock) {
                throw new ArgumentException(StringResources2.GetMessage4());
            }
            ArgumentGuard.ValidateInRange(operandNumber, "operandNumber", MinOperandNumber, MaxOperandNumber);
            if (rawType == PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage2());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);

            this.Operand = PlcOperand.DataBlock(operandNumber);
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
        }

        [DebuggerStepThrough]
        public PlcAddress(PlcOperandType operandType, int operandNumber, PlcRawType rawType, int byteNumber, int bitNumber)
            : this() {
            if (operandType == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (operandType != PlcOperandType.DataBlock) {
                throw new ArgumentException(StringResources2.GetMessage4());
            }
            ArgumentGuard.ValidateInRange(operandNumber, "operandNumber", MinOperandNumber, MaxOperandNumber);
            if (rawType != PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage3());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);
            ArgumentGuard.ValidateInRange(bitNumber, "bitNumber", MinBitNumber, MaxBitNumber);

            this.Operand = PlcOperand.DataBlock(operandNumber);
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
            this.BitNumber = bitNumber;
        }

        /// <summary>
        /// Overloads without an operand number reject DataBlock, which needs one.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperandType operandType, PlcRawType rawType, int byteNumber)
            : this() {
            if (operandType == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (operandType == PlcOperandType.DataBlock) {
                throw new ArgumentException(StringResources2.GetMessage5());
            }
            if (rawType == PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage2());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);

            this.Operand = PlcOperand.Of(operandType);
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
        }

        [DebuggerStepThrough]
        public PlcAddress(PlcOperandType operandType, PlcRawType rawType, int byteNumber, int bitNumber)
            : this() {
            if (operandType == PlcOperandType.UserDefinedType) {
                throw new ArgumentException(StringResources2.GetMessage6());
            }
            if (operandType == PlcOperandType.DataBlock) {
                throw new ArgumentException(StringResources2.GetMessage5());
            }
            if (operandType == PlcOperandType.Counter || operandType == PlcOperandType.Timer) {
                throw new ArgumentException(StringResources2.GetMessage1());
            }
            if (rawType != PlcRawType.Bit) {
                throw new ArgumentException(StringResources2.GetMessage3());
            }
            ArgumentGuard.ValidateInRange(byteNumber, "byteNumber", MinByteNumber, MaxByteNumber);
            ArgumentGuard.ValidateInRange(bitNumber, "bitNumber", MinBitNumber, MaxBitNumber);

            this.Operand = PlcOperand.Of(operandType);
            this.RawType = rawType;
            this.ByteNumber = byteNumber;
            this.BitNumber = bitNumber;
        }

        protected PlcAddress(SerializationInfo info, StreamingContext context)
            : this() {
            // Values are read back without range checks. Data blocks keep their stored number,
            // while other operand types are rebuilt through PlcOperand.Of and drop it.
            // OriginalString and Standard are not stored, so they come back empty and at the enum
            // default.
            ArgumentGuard.ValidateNotNull(info, "info", false);

            this.BitNumber = info.GetInt32(Conf.BitNumber);
            this.ByteNumber = info.GetInt32(Conf.ByteNumber);

            int operandNumber = info.GetInt32(Conf.OperandNumber);
            var operandType = (PlcOperandType)info.GetInt32(Conf.OperandType);
            if (operandType == PlcOperandType.DataBlock) {
                this.Operand = PlcOperand.DataBlock(operandNumber);
            } else {
                this.Operand = PlcOperand.Of(operandType);
            }

            this.RawType = (PlcRawType)info.GetInt32(Conf.RawType);
        }

        [DebuggerStepThrough]
        private PlcAddress()
            : base() {
            // -1 marks an address without a bit. Offset, Exclusive, CompareTo and ToString all
            // read it that way.
            this.BitNumber = -1;
            this.OriginalString = string.Empty;
        }

        #endregion Constructors

        private static readonly PlcAddressRegex iecPattern = new PlcAddressRegex(PlcOperandStandard.IEC);

        private static readonly PlcAddressRegex siemensPattern = new PlcAddressRegex(PlcOperandStandard.Siemens);

        /// <summary>
        ///     Gets the bit number of the address.
        /// </summary>
        /// <returns>
        ///     The index(range 0 <B>to</B> 7) of bit in a byte.
        /// </returns>
        public int BitNumber { get; private set; }

        /// <summary>
        ///     Gets the byte number of the address.
        /// </summary>
        /// <returns>
        ///     The index of byte in all types of operand.
        /// </returns>
        public int ByteNumber { get; private set; }

        /// <summary>
        ///     Gets the operand of the operand.
        /// </summary>
        /// <returns>
        ///     The operand of an address.
        /// </returns>
        public PlcOperand Operand { get; private set; }

        /// <summary>
        ///     Gets the operand number of the address.
        /// </summary>
        /// <returns>
        ///     The index of operand in a certain type of operand.
        /// </returns>
        public int OperandNumber { get => this.Operand.Number; }

        /// <summary>
        ///     Gets the type of operand.
        /// </summary>
        /// <returns>
        ///     The type of operand.
        /// </returns>
        public PlcOperandType OperandType { get => this.Operand.Type; }

        /// <summary>
        ///     Gets the original string of the orginal.
        /// </summary>
        /// <returns>
        ///     The original string.
        /// </returns>
        public string OriginalString { get; private set; }


        /// <summary>
        ///     Gets the raw type of the address.
        /// </summary>
        /// <returns>
        ///     One of the raw type (bit, byte, word or dword).
        /// </returns>
        public PlcRawType RawType { get; private set; }


        /// <summary>
        ///     Gets the naming standard of the operand string.
        /// </summary>
        /// <returns>
        ///     One of the naming standards of operand string.
        /// </returns>
        public PlcOperandStandard Standard { get; private set; }


        #region Operator

        /// <summary>
        ///     Evaluates whether the address of the left is less the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left has the ariyh value less than the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <(PlcAddress left, PlcAddress right) {
            // Only left is guarded. A null right compares as smaller, so an address is never less
            // than null.
            ArgumentGuard.ValidateNotNull(left, "left", false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        ///     Evaluates whether the address of the left is not far greater than the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left has the arith value not greater than the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <=(PlcAddress left, PlcAddress right) {
            ArgumentGuard.ValidateNotNull(left, "left", false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        ///     Evaluates whether the address of the left is not the same as the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left is not the same as the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator !=(PlcAddress left, PlcAddress right) {
            return !(left == right);
        }

        /// <summary>
        ///     Evaluates whether the address of the left is the same as the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left is the same as the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator ==(PlcAddress left, PlcAddress right) {
            // Casts to object so the null checks do not re-enter this operator. Two nulls are
            // equal, and one null is never equal to an address.
            if ((object)left == null) {
                return ((object)right == null);
            }
            return left.Equals(right);
        }

        /// <summary>
        ///     Evaluates whether the address of the left is far greater than the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left has the arith value far greater than the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >(PlcAddress left, PlcAddress right) {
            // Swaps the operands onto the less-than operator, so right must be non-null here
            // because it becomes that operator's guarded left.
            return right < left;
        }

        /// <summary>
        ///     Evaluates whether the address of the left is not less the address of the right.
        /// </summary>
        /// <param name="left">
        ///     The target of address of left.
        /// </param>
        /// <param name="right">
        ///     The target of address of right.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if the address of the left has the arith value not less the address of the right; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >=(PlcAddress left, PlcAddress right) {
            // Same swap as above: right must be non-null.
            return right <= left;
        }

        /// <summary>
        ///     Converts the specified string to its <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="value">
        ///     The source string to be converted.
        /// </param>
        /// <returns>
        ///     A instance that is equivalent to the specified string.
        /// </returns>
        [DebuggerStepThrough]
        public static implicit operator PlcAddress(string value) {
            // Calls Parse, so an invalid string throws FormatException at the point of conversion.
            return Parse(value);
        }
        #endregion Operator

        /// <summary>
        ///     Casts a series of addresses into the collection that eliminates all duplicate from its storage.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The collection of the result of addresses without duplicates.
        /// </returns>
        public static IEnumerable<PlcAddress> Distinct(IEnumerable<PlcAddress> addresses) {
            // Keeps the first of each run of equal addresses in input order. The linear Contains
            // makes this quadratic in the input size.
            ArgumentGuard.ValidateNotNull(addresses, "addresses", false);
            var result = new List<PlcAddress>();

            foreach (var item in addresses) {
                if (!result.Contains(item)) {
                    result.Add(item);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        ///     Casts a series of addresses into a collection of the storage that consists of groups partitioned based on its operand.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The collection of the result of addresses maybe including a grouping of addresses into its operand.
        /// </returns>
        public static IDictionary<PlcOperand, IEnumerable<PlcAddress>> Group(IEnumerable<PlcAddress> addresses) {
            ArgumentGuard.ValidateNotNull(addresses, "addresses", false);
            var result = new Dictionary<PlcOperand, IEnumerable<PlcAddress>>();

            foreach (var item in addresses) {
                // Every value is created as a List below, so this cast holds. Groups keep input
                // order, and keys follow PlcOperand equality.
                if (result.ContainsKey(item.Operand)) {
                    ((List<PlcAddress>)result[item.Operand]).Add(item);
                } else {
                    result.Add(item.Operand, new List<PlcAddress>() { item });
                }
            }

            return result;
        }

        /// <summary>
        ///     Gets the address of maximum by arith value in the collection of addresses.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The instance that has a maximum value in addresses.
        /// </returns>
        public static PlcAddress Max(IEnumerable<PlcAddress> addresses) {
            ArgumentGuard.ValidateNotNull(addresses, "addresses", false);
            // An empty input returns null. Ties keep the earliest item because only a strictly
            // greater item replaces it.
            PlcAddress result = null;

            foreach (var item in addresses) {
                if (result == null || result < item) {
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        ///     Gets the address of maximum by arith value in the collection of addresses.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The instance that has a maximum value in addresses.
        /// </returns>
        public static PlcAddress Max(params PlcAddress[] addresses) {
            return Max((IEnumerable<PlcAddress>)addresses);
        }

        /// <summary>
        ///     Gets the address of minimum by arith value in the collection of addresses.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The instance that has a minimum value in addresses.
        /// </returns>
        public static PlcAddress Min(IEnumerable<PlcAddress> addresses) {
            ArgumentGuard.ValidateNotNull(addresses, "addresses", false);
            // An empty input returns null. Ties keep the earliest item because only a strictly
            // smaller item replaces it.
            PlcAddress result = null;

            foreach (var item in addresses) {
                if (result == null || result > item) {
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        ///     Gets the address of minimum by arith value in the collection of addresses.
        /// </summary>
        /// <param name="addresses">
        ///     The target of collection of addresses.
        /// </param>
        /// <returns>
        ///     The instance that has a minimum value in addresses.
        /// </returns>
        public static PlcAddress Min(params PlcAddress[] addresses) {
            return Min((IEnumerable<PlcAddress>)addresses);
        }

        /// <summary>
        ///     Analyzes the specified string and returns an corresponding <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="value">
        ///     The source string to be analyzed.
        /// </param>
        /// <returns>
        ///     A new instance of <see cref="PlcAddress"/> equivalent to the specified string.
        /// </returns>
        /// <exception cref="FormatException">
        ///     Thrown if the string is not belong to all of the valid naming standard(IEC, Siemens).
        /// </exception>
        [DebuggerStepThrough]
        public static PlcAddress Parse(string value) {
            PlcAddress result = null;
            GroupCollection points = null;
            PlcOperandStandard standard = PlcOperandStandard.Siemens;

            // IEC is tried first, so text matching both patterns is read as IEC. Each pattern runs
            // twice, once through IsMatch and once through Match.
            if (iecPattern.IsMatch(value)) {
                points = iecPattern.Match(value).Groups;
                standard = PlcOperandStandard.IEC;
            } else if (siemensPattern.IsMatch(value)) {
                points = siemensPattern.Match(value).Groups;
                standard = PlcOperandStandard.Siemens;
            }

            if (points != null) {
                result = Parse(points, standard);
            }
            // A match can still yield null when a number exceeds its maximum, a data block lacks
            // its number, or a bit address lacks its bit. All of these surface as FormatException.
            if (result == null) {
                throw new FormatException();
            }

            // Set here because the private Parse builds a fresh instance that knows neither the
            // input text nor the matched standard.
            result.OriginalString = value;
            result.Standard = standard;
            return result;
        }

        /// <summary>
        ///     Analyzes the specified string and returns an corresponding <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="value">
        ///     The source string to be analyzed.
        /// </param>
        /// <param name="address">
        ///     When this mehtod returns, contains the <see cref="PlcAddress"/> equivalent that value represents, if the conversion is success.
        /// </param>
        /// <returns>
        ///     Returns <B>true</B> if analyze the specified string successfully; otherwise, <B>false</B>.
        /// </returns>
        [DebuggerStepThrough]
        public static bool TryParse(string value, out PlcAddress address) {
            address = null;
            var result = true;

            GroupCollection items = null;
            PlcOperandStandard standard = PlcOperandStandard.Siemens;

            if (iecPattern.IsMatch(value)) {
                items = iecPattern.Match(value).Groups;
                standard = PlcOperandStandard.IEC;
            } else if (siemensPattern.IsMatch(value)) {
                items = siemensPattern.Match(value).Groups;
                standard = PlcOperandStandard.Siemens;
            } else {
                result = false;
            }

            if (items != null) {
                address = Parse(items, standard);

                if (address != null) {
                    address.OriginalString = value;
                    address.Standard = standard;
                }
            }

            // Returns false in the same cases where Parse throws FormatException.
            return result && address != null;
        }

        /// <summary>
        ///     Compares this plc address to the specified object and returns an integer that indicates whether the value of this plc address precedes, follows, or appears in the same position in the sort sequence as the value of the specified object.
        /// </summary>
        /// <param name="other">
        ///     An object to compare with this plc address.
        /// </param>
        /// <returns>
        ///     An integer that indicates whether the operand of this plc address precedes, follows, or appears in the same position in the sort semantics as the operand of the other parameter.
        /// </returns>
        public override int CompareTo(object other) {
            return this.CompareTo(other as PlcAddress);
        }

        /// <summary>
        ///     Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other">
        ///     An object to compare with this plc address.
        /// </param>
        /// <returns>
        ///     An integer value that indicates the relationship of this plc address to a value parameter.
        ///     <list type="table">
        ///         <listheader><term>Value</term><description>Meaning</description></listheader>
        ///         <item><term>Less than zero</term><description>This <see cref="PlcAddress"/> object precedes the other parameter in sort semantics.</description></item>
        ///         <item><term>Zero</term><description>This <see cref="PlcAddress"/> object is in the same position in the sort sequence as the other parameter.</description></item>
        ///         <item><term>Greater than zero</term><description>This <see cref="PlcAddress"/> object follows the other parameter in sort semantics.</description></item>
        ///     </list>
        /// </returns>
        public int CompareTo(PlcAddress other) {
            // Sort keys in order are operand type, operand number, byte number, bit number and raw
            // type. Any address compares greater than null.
            if (other == null) {
                return 1;
            }
            if (this.OperandType != other.OperandType) {
                if (this.OperandType > other.OperandType) {
                    return 1;
                }
                return -1;
            }
            if (this.OperandNumber != other.OperandNumber) {
                if (this.OperandNumber > other.OperandNumber) {
                    return 1;
                }
                return -1;
            }
            if (this.ByteNumber != other.ByteNumber) {
                if (this.ByteNumber > other.ByteNumber) {
                    return 1;
                }
                return -1;
            }
            // Non-bit addresses carry BitNumber -1, so at the same byte they sort before any bit
            // address, e.g. byte 3 comes before bit 3.0.
            if (this.BitNumber != other.BitNumber) {
                if (this.BitNumber > other.BitNumber) {
                    return 1;
                }
                return -1;
            }
            // Raw type decides only when every location field matches, e.g. a byte and a word at
            // the same byte number.
            if (this.RawType != other.RawType) {
                if (this.RawType > other.RawType) {
                    return 1;
                }
                return -1;
            }
            return 0;
        }

        /// <summary>
        ///     Determines whether two address objects have the same value.
        /// </summary>
        /// <param name="other">
        ///     An address object to compare to this instance, or <B>null</B>.
        /// </param>
        /// <returns>
        ///     true if the other parameter is a <see cref="PlcAddress"/> object and its value is the same as this address; otherwise it returns false.
        /// </returns>
        public override bool Equals(object other) {
            return Equals(other as PlcAddress);
        }


        /// <summary>
        ///     Determines whether two <see cref="PlcAddress"/> objects have the same value.
        /// </summary>
        /// <param name="other">
        ///     An address object to compare to this instance, or <B>null</B>.
        /// </param>
        /// <returns>
        ///     true if the other parameter is a Address object and its value is the same as this address; otherwise it returns false.
        /// </returns>
        public bool Equals(PlcAddress other) {
            // Equality follows CompareTo, so OriginalString and Standard play no part. The same
            // location parsed in the IEC and the Siemens form compares equal.
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        ///     Casts the current instance into an exclusive <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <returns>
        ///     The start of excluded PlcAddress instance if positive computing, other than the current instance.
        /// </returns>
        public PlcAddress Exclusive() {
            return this.Exclusive(this.RawType);
        }

        /// <summary>
        ///     Casts given index into an exclusive <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="rawType">
        ///     The data type of the next block of address for computing.
        /// </param>
        /// <returns>
        ///     The start of excluded PlcAddress instance if positive computing, other than the current instance.
        /// </returns>
        public PlcAddress Exclusive(PlcRawType rawType) {
            // Finds the first address after the span this one covers and returns it as an address
            // of rawType.
            PlcAddress result = null;

            // A bit source steps one bit when the target is a bit, else one whole byte. For
            // example, DBX3.7 gives bit 4.0 for a bit target and byte 4 for a byte target.
            if (this.RawType == PlcRawType.Bit) {
                if (rawType == PlcRawType.Bit) {
                    result = this.Offset(0, 0, 1);
                } else {
                    result = this.Offset(0, 1);
                }
            } else {
                // Other sources step past their full size as reported by
                // PlcRawTypes.GetSize(RawType, true).
                result = this.Offset(0, PlcRawTypes.GetSize(this.RawType, true));
            }

            if (rawType == PlcRawType.Bit) {
                int bitNumber = result.BitNumber;
                // A non-bit source leaves BitNumber at -1, so a bit target starts at bit 0 of the
                // next byte.
                if (bitNumber == -1) {
                    bitNumber = 0;
                }
                // The result is rebuilt as a typed subclass. A rawType outside these four leaves
                // the plain result from Offset.
                result = new PlcBitAddress(result.Operand, result.ByteNumber, bitNumber);
            } else if (rawType == PlcRawType.Byte) {
                result = new PlcByteAddress(result.Operand, result.ByteNumber);
            } else if (rawType == PlcRawType.Word) {
                result = new PlcWordAddress(result.Operand, result.ByteNumber);
            } else if (rawType == PlcRawType.DWord) {
                result = new PlcDWordAddress(result.Operand, result.ByteNumber);
            }

            return result;
        }

        /// <summary>
        ///     Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        ///     The 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode() {
            // Hashes the IEC full string, which is built from all five fields CompareTo uses, so
            // equal addresses give equal hashes.
            return this.ToString(PlcOperandStandard.IEC).GetHashCode();
        }

        /// <summary>
        ///     Populates a <see cref="SerializationInfo"/> object with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">
        ///     The <see cref="SerializationInfo"/> to populate with data.
        /// </param>
        /// <param name="context">
        ///     The destination for this serialization.
        /// </param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            ArgumentGuard.ValidateNotNull(info, "info", false);
            // Key names must match those read by the serialization constructor, and only these
            // five values are written.
            info.AddValue(Conf.BitNumber, this.BitNumber);
            info.AddValue(Conf.ByteNumber, this.ByteNumber);
            info.AddValue(Conf.OperandNumber, this.Operand.Number);
            info.AddValue(Conf.OperandType, (int)this.Operand.Type);
            info.AddValue(Conf.RawType, (int)this.RawType);
        }

        /// <summary>
        ///     Casts the value by an offset from the current <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="operandNumber">
        ///     The index can be as an offset used for computing of operand number.
        /// </param>
        /// <returns>
        ///     A new instance of <see cref="PlcAddress"/> including computed offset values.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     This offset value maybe range of <see cref="MinOperandNumber"/> <B>to</B> <see cref="MaxOperandNumber"/>. Otherwise, the exception will be thrown.
        /// </exception>
        public PlcAddress Offset(int operandNumber) {
            return this.Offset(operandNumber, 0, 0);
        }

        /// <summary>
        ///     Casts the value by an offset from the current <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="operandNumber">
        ///     The index can be as an offset used for computing of operand number.
        /// </param>
        /// <param name="byteNumber">
        ///     The index can be as an offset used for computing of byte number.
        /// </param>
        /// <returns>
        ///     A new instance of <see cref="PlcAddress"/> including computed offset values.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     These offset values maybe range of <see cref="MinOperandNumber"/> <B>to</B> <see cref="MaxOperandNumber"/> and <see cref="MinByteNumber"/> <B>to</B> <see cref="MaxByteNumber"/> separately. Otherwise, the exception will be thrown.
        /// </exception>
        public PlcAddress Offset(int operandNumber, int byteNumber) {
            return this.Offset(operandNumber, byteNumber, 0);
        }

        /// <summary>
        ///     Casts the value by an offset from the current <see cref="PlcAddress"/> equivalent.
        /// </summary>
        /// <param name="operandNumber">
        ///     The index can be as an offset used for computing of operand number.
        /// </param>
        /// <param name="byteNumber">
        ///     The index can be as an offset used for computing of byte number.
        /// </param>
        /// <param name="bitNumber">
        ///     The index can be as an offset used for computing of bit number.
        /// </param>
        /// <returns>
        ///     A new instance of <see cref="PlcAddress"/> that computes those offset values.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     These offset values maybe range of <see cref="MinOperandNumber"/> <B>to</B> <see cref="MaxOperandNumber"/>, <see cref="MinByteNumber"/> <B>to</B> <see cref="MaxByteNumber"/> and <see cref="MinBitNumber"/> <B>to</B> <see cref="MaxBitNumber"/> separately. Otherwise, the exception will be thrown.
        /// </exception>
        public PlcAddress Offset(int operandNumber, int byteNumber, int bitNumber) {
            // Offsets are added first and then carried upward. Every 8 bits past 7 add one byte,
            // and in a data block every 65536 bytes past 65535 add one operand number. For example,
            // DB1.DBX65535.7 plus one bit gives bit 8, which carries to byte 65536, which carries to
            // DB2 byte 0. In other operand types a byte past 65535 fails the range check.
            var newOperandNumber = this.Operand.Number + operandNumber;
            var newByteNumber = this.ByteNumber + byteNumber;
            // A BitNumber of -1 marks an address without a bit and counts as 0 here. Bit offsets
            // on byte, word or dword addresses therefore still carry into the byte number, e.g.
            // DBB3 plus 9 bits gives byte 4.
            var newBitNumber = (this.BitNumber == -1 ? 0 : this.BitNumber) + bitNumber;

            // Only overflow is carried and negative offsets are never borrowed. A byte below zero,
            // or a bit below zero on a bit address, fails the range checks below instead of
            // stepping back into the previous byte or operand.
            while (newBitNumber > MaxBitNumber) {
                newBitNumber -= 8;
                newByteNumber++;
            }
            while (this.Operand.Type == PlcOperandType.DataBlock && newByteNumber > MaxByteNumber) {
                newByteNumber -= 65536;
                newOperandNumber++;
            }

            // Only data blocks carry an operand number. For other operand types the operand number
            // is neither checked nor used, because the result keeps this.Operand.
            if (this.Operand.Type == PlcOperandType.DataBlock) {
                ArgumentGuard.ValidateInRange(newOperandNumber, "operandNumber", MinOperandNumber, MaxOperandNumber);
            }
            ArgumentGuard.ValidateInRange(newByteNumber, "byteNumber", MinByteNumber, MaxByteNumber);
            // Non-bit results skip the bit check and keep BitNumber -1 from the private
            // constructor.
            if (this.RawType == PlcRawType.Bit) {
                ArgumentGuard.ValidateInRange(newBitNumber, "bitNumber", MinBitNumber, MaxBitNumber);
            }

            // The result is a plain PlcAddress, not one of the typed subclasses. Its
            // OriginalString is empty and Standard is not copied from this instance.
            var result = new PlcAddress();
            if (this.Operand.Type == PlcOperandType.DataBlock) {
                result.Operand = PlcOperand.DataBlock(newOperandNumber);
            } else {
                result.Operand = this.Operand;
            }
            result.RawType = this.RawType;
            result.ByteNumber = newByteNumber;
            if (this.RawType == PlcRawType.Bit) {
                result.BitNumber = newBitNumber;
            }

            return result;
        }

        /// <summary>
        ///     Creates a user-friendly string to present the current instance which is belonged to Siemens naming standard.
        /// </summary>
        /// <returns>
        ///     The user-friendly manner string in use of Siemens naming standard.
        /// </returns>
        public override string ToString() {
            // Default text uses the Siemens standard in full form, while GetHashCode uses the IEC
            // form.
            return this.ToString(PlcOperandStandard.Siemens, PlcAddressFormat.FullQualified);
        }

        /// <summary>
        ///     Creates a user-friendly string to present the current instance which is belonged to a certain naming standard.
        /// </summary>
        /// <param name="standard">
        ///     The naming standard that the target operand string should use.
        /// </param>
        /// <returns>
        ///     An instance of the string that the current address equivalent to the string in the corresponding specfied naming standard.
        /// </returns>
        public string ToString(PlcOperandStandard standard) {
            return this.ToString(standard, PlcAddressFormat.FullQualified);
        }

        /// <summary>
        ///     Creates a user-friendly string to present the current instance which is belonged to a certain naming standard.
        /// </summary>
        /// <param name="standard">
        ///     The naming standard that the target operand string should use.
        /// </param>
        /// <param name="format">
        ///     One of the values of <see cref="PlcAddressFormat"/>.
        /// </param>
        /// <returns>
        ///     An instance of the string that the current address equivalent to the string in the corresponding specfied naming standard.
        /// </returns>
        public string ToString(PlcOperandStandard standard, PlcAddressFormat format) {
            string prefix = null;

            // Bit addresses get DBX in data blocks and X elsewhere, and all other raw types use
            // their raw type text. FullQualified adds "DB" with its number and "." in front for
            // data blocks.
            if (this.RawType == PlcRawType.Bit) {
                if (this.OperandType == PlcOperandType.DataBlock) {
                    prefix = "DBX{3}.{4}";
                } else {
                    prefix = "{0}X{3}.{4}";
                }
            } else {
                prefix = "{0}{2}{3}";
            }

            if (this.OperandType == PlcOperandType.DataBlock && format == PlcAddressFormat.FullQualified) {
                prefix = "DB{1}." + prefix;
            }

            // Absent values print as defaults: operand number -1 as 1 and bit number -1 as 0.
            int operandNumber = this.OperandNumber == -1 ? 1 : this.OperandNumber;
            int bitNumber = this.BitNumber == -1 ? 0 : this.BitNumber;

            string operandString = PlcOperandTypes.GetString(this.OperandType, standard);
            string rawTypeString = PlcRawTypes.GetString(this.RawType);
            // Arguments are passed in the order operand text, operand number, raw type text, byte
            // number, bit number.
            return StringExtensions.FormatInvariant(prefix, new object[] { operandString, operandNumber, rawTypeString, this.ByteNumber, bitNumber });
        }

        [DebuggerStepThrough]
        private static PlcAddress Parse(GroupCollection groups, PlcOperandStandard standard) {
            var result = new PlcAddress();
            // Group roles as used here: NumberPattern gives the operand type text, AreaPattern the
            // operand number, BlockPattern the raw type, BitPattern the byte number and
            // SuffixPattern the bit number.
            var operandType = PlcOperandTypes.GetType(groups[PlcAddressRegex.NumberPattern].Value, standard);

            string operandNumberString = groups[PlcAddressRegex.AreaPattern].Value;
            // -1 marks an absent number; only upper bounds are checked in this method.
            int operandNumber = -1;
            if (!string.IsNullOrEmpty(operandNumberString)) {
                operandNumber = int.Parse(operandNumberString);
            }
            if (operandNumber > MaxOperandNumber) {
                return null;
            }

            // Data blocks must name a number. Other operand types ignore it and use the operand
            // from PlcOperand.Of.
            if (operandType == PlcOperandType.DataBlock) {
                if (operandNumber < 0) {
                    return null;
                }
                result.Operand = PlcOperand.DataBlock(operandNumber);
            } else {
                result.Operand = PlcOperand.Of(operandType);
            }

            string rawTypeString = groups[PlcAddressRegex.BlockPattern].Value;
            // With no raw type text, counters and timers default to Byte and every other operand
            // to Bit, which then requires a bit number below.
            if (string.IsNullOrEmpty(rawTypeString)) {
                if (operandType == PlcOperandType.Counter || operandType == PlcOperandType.Timer) {
                    result.RawType = PlcRawType.Byte;
                } else {
                    result.RawType = PlcRawType.Bit;
                }
            } else {
                result.RawType = PlcRawTypes.GetRawType(rawTypeString);
            }

            string byteNumberString = groups[PlcAddressRegex.BitPattern].Value;
            int byteNumber = -1;
            if (!string.IsNullOrEmpty(byteNumberString)) {
                byteNumber = int.Parse(byteNumberString);
            }
            if (byteNumber > MaxByteNumber) {
                return null;
            }
            result.ByteNumber = byteNumber;

            string bitNumberString = groups[PlcAddressRegex.SuffixPattern].Value;
            int bitNumber = -1;
            if (!string.IsNullOrEmpty(bitNumberString)) {
                bitNumber = int.Parse(bitNumberString);
            }
            if (bitNumber > MaxBitNumber) {
                return null;
            }
            // Bit addresses must carry a bit. Byte, word and dword addresses are rebuilt below
            // without the parsed bit.
            if (result.RawType == PlcRawType.Bit && bitNumber < 0) {
                return null;
            }
            result.BitNumber = bitNumber;

            // The typed subclass constructor receives only operand, byte and bit, so callers set
            // OriginalString and Standard afterwards.
            if (result.RawType == PlcRawType.Bit) {
                result = new PlcBitAddress(result.Operand, result.ByteNumber, result.BitNumber);
            } else if (result.RawType == PlcRawType.Byte) {
                result = new PlcByteAddress(result.Operand, result.ByteNumber);
            } else if (result.RawType == PlcRawType.Word) {
                result = new PlcWordAddress(result.Operand, result.ByteNumber);
            } else if (result.RawType == PlcRawType.DWord) {
                result = new PlcDWordAddress(result.Operand, result.ByteNumber);
            }

            return result;
        }
    }
}
