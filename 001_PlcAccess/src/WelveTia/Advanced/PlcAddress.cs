/*
 * Models a controller memory address as an operand (an area, plus a number for data blocks), a raw
 * access width, a byte number and, for bit access, a bit number. Parse and TryParse match the text
 * against IEC notation first and Siemens notation second. Create turns the regex groups into the
 * matching subclass instance and returns null for out-of-range parts, and Parse turns that null
 * into FormatException. Equality, ordering, Distinct, Group, Min and Max all rest on CompareTo.
 * Offset and Exclusive compute shifted addresses by carrying bits into bytes and bytes into
 * operand numbers. ToString formats the address in either notation, and GetObjectData and the
 * serialization constructor round-trip the five numeric parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Security.Permissions;
using PlcAccess;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Equality is by value, so addresses work as dictionary keys and in List.Contains. Only the
    /// operand, the raw type and the byte and bit numbers take part; OriginalString and Standard
    /// are ignored.
    /// </summary>
    [Serializable]
    internal class PlcAddress : PlcTarget, IEquatable<PlcAddress>, IComparable<PlcAddress>
    {
        /// <summary>
        /// These bounds repeat the literal ranges used by the constructors, Offset and Create: bits
        /// 0 to 7 and bytes and operand numbers 0 to 65535.
        /// </summary>
        public const int MaxBitNumber = 7;

        public const int MaxByteNumber = 65535;

        public const int MaxOperandNumber = 65535;

        public const int MinBitNumber = 0;

        public const int MinByteNumber = 0;

        public const int MinOperandNumber = 0;

        /// <summary>
        /// Both notations are kept as static regex instances; Parse and TryParse try IEC first, so
        /// text that both accept is read as IEC.
        /// </summary>
        private static readonly PlcAddressRegex2 IECRegex = new PlcAddressRegex2(AccessMode2.IEC);

        private static readonly PlcAddressRegex2 SiemensRegex = new PlcAddressRegex2(AccessMode2.Siemens);

        /// <summary>
        /// -1 means the address has no bit part: it is set by the private constructor and kept by
        /// every non-bit address.
        /// </summary>
        private int bitNumber;

        private int byteNumber;

        private PlcOperand operand;

        /// <summary>
        /// The text given to Parse or TryParse; it stays empty for addresses that are constructed,
        /// offset or deserialized.
        /// </summary>
        private string originalString;

        private PlcRawType rawType;

        /// <summary>
        /// The notation that matched during parsing. It is not serialized and does not affect
        /// ToString, which takes the notation as an argument.
        /// </summary>
        private AccessMode2 standard;

        public int BitNumber
        {
            get
            {
                return bitNumber;
            }
        }

        public int ByteNumber
        {
            get
            {
                return byteNumber;
            }
        }

        public PlcOperand Operand
        {
            get
            {
                return operand;
            }
        }

        public int OperandNumber
        {
            get
            {
                return operand.Number;
            }
        }

        public OperandType OperandType
        {
            get
            {
                return operand.Type;
            }
        }

        public string OriginalString
        {
            get
            {
                return originalString;
            }
        }

        public PlcRawType RawType
        {
            get
            {
                return rawType;
            }
        }

        public AccessMode2 Standard
        {
            get
            {
                return standard;
            }
        }

        /// <summary>
        /// For byte-width and wider access on an existing operand. A Bit raw type must use the
        /// constructor that takes a bit number, and aggregate operands are refused.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber)
            : this()
        {
            Guard2.EnsureNotNull(operand, "operand", false);
            if (operand.Type == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            if (rawType == PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage2());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            this.operand = operand;
            this.rawType = rawType;
            this.byteNumber = byteNumber;
        }

        /// <summary>
        /// For bit access. Counters and timers cannot be bit-addressed, and the raw type must be
        /// Bit.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber)
            : this()
        {
            Guard2.EnsureNotNull(operand, "operand", false);
            var operandType = operand.Type;
            if (operandType == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            if ((operandType == OperandType.Counter) || (operandType == OperandType.Timer))
            {
                throw new ArgumentException(ResourceStrings2.GetMessage1());
            }
            if (rawType != PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage3());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            Guard2.EnsureInRange(bitNumber, "bitNumber", 0, 7);
            this.operand = operand;
            this.rawType = rawType;
            this.byteNumber = byteNumber;
            this.bitNumber = bitNumber;
        }

        /// <summary>
        /// The number-taking constructors serve only data blocks, the one operand kind that carries
        /// a number. All others must use the overloads that take the operand type alone.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(OperandType operandType, int operandNumber, PlcRawType rawType, int byteNumber)
            : this()
        {
            if (operandType == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            // Only DataBlock gets past this point; the Aggregate check above only picks a
            // different message.
            if (operandType != OperandType.DataBlock)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage4());
            }
            Guard2.EnsureInRange(operandNumber, "operandNumber", 0, 65535);
            if (rawType == PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage2());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            this.operand = PlcOperand.DataBlock(operandNumber);
            this.rawType = rawType;
            this.byteNumber = byteNumber;
        }

        [DebuggerStepThrough]
        public PlcAddress(OperandType operandType, int operandNumber, PlcRawType rawType, int byteNumber, int bitNumber)
            : this()
        {
            if (operandType == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            if (operandType != OperandType.DataBlock)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage4());
            }
            Guard2.EnsureInRange(operandNumber, "operandNumber", 0, 65535);
            if (rawType != PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage3());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            Guard2.EnsureInRange(bitNumber, "bitNumber", 0, 7);
            this.operand = PlcOperand.DataBlock(operandNumber);
            this.rawType = rawType;
            this.byteNumber = byteNumber;
            this.bitNumber = bitNumber;
        }

        /// <summary>
        /// For areas without a number. DataBlock is refused because it needs an operand number.
        /// </summary>
        [DebuggerStepThrough]
        public PlcAddress(OperandType operandType, PlcRawType rawType, int byteNumber)
            : this()
        {
            if (operandType == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            if (operandType == OperandType.DataBlock)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage5());
            }
            if (rawType == PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage2());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            this.operand = PlcOperand.Of(operandType);
            this.rawType = rawType;
            this.byteNumber = byteNumber;
        }

        [DebuggerStepThrough]
        public PlcAddress(OperandType operandType, PlcRawType rawType, int byteNumber, int bitNumber)
            : this()
        {
            if (operandType == OperandType.Aggregate)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage6());
            }
            if (operandType == OperandType.DataBlock)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage5());
            }
            // Counters and timers hold whole values and have no bit address.
            if ((operandType == OperandType.Counter) || (operandType == OperandType.Timer))
            {
                throw new ArgumentException(ResourceStrings2.GetMessage1());
            }
            if (rawType != PlcRawType.Bit)
            {
                throw new ArgumentException(ResourceStrings2.GetMessage3());
            }
            Guard2.EnsureInRange(byteNumber, "byteNumber", 0, 65535);
            Guard2.EnsureInRange(bitNumber, "bitNumber", 0, 7);
            this.operand = PlcOperand.Of(operandType);
            this.rawType = rawType;
            this.byteNumber = byteNumber;
            this.bitNumber = bitNumber;
        }

        /// <summary>
        /// Rebuilds the address from the five values written by GetObjectData. OriginalString stays
        /// empty, and the operand object is recreated from its type and number.
        /// </summary>
        protected PlcAddress(SerializationInfo info, StreamingContext context)
            : this()
        {
            Guard2.EnsureNotNull(info, "info", false);
            bitNumber = info.GetInt32("BitNumber");
            byteNumber = info.GetInt32("ByteNumber");
            var operandNumber = info.GetInt32("OperandNumber");
            var operandType = (OperandType)info.GetInt32("OperandType");
            if (operandType == OperandType.DataBlock)
            {
                operand = PlcOperand.DataBlock(operandNumber);
            }
            else
            {
                operand = PlcOperand.Of(operandType);
            }
            rawType = (PlcRawType)info.GetInt32("RawType");
        }

        /// <summary>
        /// Every constructor chains here, so every non-bit address starts and stays with bitNumber
        /// -1.
        /// </summary>
        [DebuggerStepThrough]
        private PlcAddress()
        {
            bitNumber = -1;
            originalString = string.Empty;
        }

        /// <summary>
        /// The left side must not be null. Because &gt; and &gt;= swap their arguments, for those
        /// operators it is the right side that must be non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcAddress left, PlcAddress right)
        {
            Guard2.EnsureNotNull(left, "left", false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(PlcAddress left, PlcAddress right)
        {
            Guard2.EnsureNotNull(left, "left", false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(PlcAddress left, PlcAddress right)
        {
            return !(left == right);
        }

        /// <summary>
        /// The cast to object compares references, so the null test does not call this operator
        /// again and recurse.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcAddress left, PlcAddress right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        [DebuggerStepThrough]
        public static bool operator >(PlcAddress left, PlcAddress right)
        {
            return right < left;
        }

        [DebuggerStepThrough]
        public static bool operator >=(PlcAddress left, PlcAddress right)
        {
            return right <= left;
        }

        /// <summary>
        /// Lets a string stand wherever a PlcAddress is expected; invalid text throws
        /// FormatException from Parse.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator PlcAddress(string value)
        {
            return Parse(value);
        }

        /// <summary>
        /// Keeps the first of each group of equal addresses and keeps the input order. Each
        /// Contains call scans the list with Equals, so the work grows with the square of the
        /// count.
        /// </summary>
        public static IEnumerable<PlcAddress> Distinct(IEnumerable<PlcAddress> addresses)
        {
            Guard2.EnsureNotNull(addresses, "addresses", false);
            List<PlcAddress> distinctAddresses = new List<PlcAddress>();
            foreach (var address in addresses)
            {
                if (!distinctAddresses.Contains(address))
                {
                    distinctAddresses.Add(address);
                }
            }
            return distinctAddresses.ToArray();
        }

        /// <summary>
        /// Keys the groups by operand, using PlcOperand's own equality, and keeps the input order
        /// inside each group. Each value is a List&lt;PlcAddress&gt; that is cast back to List so
        /// later addresses can be appended.
        /// </summary>
        public static IDictionary<PlcOperand, IEnumerable<PlcAddress>> Group(IEnumerable<PlcAddress> addresses)
        {
            Guard2.EnsureNotNull(addresses, "addresses", false);
            var dictionary = new Dictionary<PlcOperand, IEnumerable<PlcAddress>>();
            foreach (var address in addresses)
            {
                if (dictionary.ContainsKey(address.operand))
                {
                    ((List<PlcAddress>)dictionary[address.operand]).Add(address);
                }
                else
                {
                    dictionary.Add(address.operand, new List<PlcAddress>
                    {
                        address
                    });
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns null for an empty sequence. When addresses tie, the first one is kept, because
        /// only a strictly greater address replaces it.
        /// </summary>
        public static PlcAddress Max(IEnumerable<PlcAddress> addresses)
        {
            Guard2.EnsureNotNull(addresses, "addresses", false);
            PlcAddress address1 = null;
            foreach (var address in addresses)
            {
                if ((address1 == null) || (address1 < address))
                {
                    address1 = address;
                }
            }
            return address1;
        }

        public static PlcAddress Max(params PlcAddress[] addresses)
        {
            return Max((IEnumerable<PlcAddress>)addresses);
        }

        /// <summary>
        /// Mirrors Max: returns null when the sequence is empty and keeps the first of equal
        /// smallest addresses.
        /// </summary>
        public static PlcAddress Min(IEnumerable<PlcAddress> addresses)
        {
            Guard2.EnsureNotNull(addresses, "addresses", false);
            PlcAddress address1 = null;
            foreach (var address in addresses)
            {
                if ((address1 == null) || (address1 > address))
                {
                    address1 = address;
                }
            }
            return address1;
        }

        public static PlcAddress Min(params PlcAddress[] addresses)
        {
            return Min((IEnumerable<PlcAddress>)addresses);
        }

        /// <summary>
        /// A match alone is not enough: Create still rejects numbers beyond their ranges. For
        /// example, "DB70000.DBX0.0" could match the pattern, but Create returns null for it and
        /// this method throws FormatException.
        /// </summary>
        [DebuggerStepThrough]
        public static PlcAddress Parse(string value)
        {
            PlcAddress address = null;

            GroupCollection groups = null;
            var standard = AccessMode2.Siemens;
            if (IECRegex.IsMatch(value))
            {
                groups = IECRegex.Match(value).Groups;
                standard = AccessMode2.IEC;
            }
            else if (SiemensRegex.IsMatch(value))
            {
                groups = SiemensRegex.Match(value).Groups;
                standard = AccessMode2.Siemens;
            }

            if (groups != null)
            {
                address = Create(groups, standard);
            }

            // Covers both text that matches no pattern and text whose numbers Create rejected.
            if (address == null)
            {
                throw new FormatException(Strings.FormatIsNotValid);
            }
            // Set on the subclass instance that Create returned, so the subclasses also report the
            // source text and notation.
            address.originalString = value;
            address.standard = standard;
            return address;
        }

        /// <summary>
        /// Same steps as Parse, but a null value or any failure gives false with address left null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool TryParse(string value, out PlcAddress address)
        {
            address = null;
            if (value == null)
            {
                return false;
            }
            var result = true;
            GroupCollection groups = null;
            var standard = AccessMode2.Siemens;
            if (IECRegex.IsMatch(value))
            {
                groups = IECRegex.Match(value).Groups;
                standard = AccessMode2.IEC;
            }
            else if (SiemensRegex.IsMatch(value))
            {
                groups = SiemensRegex.Match(value).Groups;
                standard = AccessMode2.Siemens;
            }
            else
            {
                result = false;
            }
            if (groups != null)
            {
                address = Create(groups, standard);
                if (address != null)
                {
                    address.originalString = value;
                    address.standard = standard;
                }
            }
            // result is false only when neither pattern matched, and address is null when Create
            // refused the numbers, so both must hold to report success.
            return (result && (address != null));
        }

        public override int CompareTo(object other)
        {
            return CompareTo(other as PlcAddress);
        }

        /// <summary>
        /// Orders by operand type, operand number, byte, bit and then raw type; null sorts first.
        /// For example, DB1.DBB 0 (bit -1) comes before DB1.DBX 0.0 (bit 0), because a byte address
        /// has bit number -1.
        /// </summary>
        public int CompareTo(PlcAddress other)
        {
            if (other == null)
            {
                return 1;
            }
            if (operand.Type != other.operand.Type)
            {
                if (operand.Type > other.operand.Type)
                {
                    return 1;
                }
                return -1;
            }
            if (operand.Number != other.operand.Number)
            {
                if (operand.Number > other.operand.Number)
                {
                    return 1;
                }
                return -1;
            }
            if (byteNumber != other.byteNumber)
            {
                if (byteNumber > other.byteNumber)
                {
                    return 1;
                }
                return -1;
            }
            if (bitNumber != other.bitNumber)
            {
                if (bitNumber > other.bitNumber)
                {
                    return 1;
                }
                return -1;
            }
            if (rawType != other.rawType)
            {
                if (rawType > other.rawType)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Equality is defined as CompareTo returning 0, so it matches the ordering exactly.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as PlcAddress);
        }

        public bool Equals(PlcAddress other)
        {
            return (CompareTo(other) == 0);
        }

        /// <summary>
        /// Returns the first address just past this one, keeping the same access width.
        /// </summary>
        public PlcAddress Exclusive ()
        {
            return Exclusive(rawType);
        }

        /// <summary>
        /// Steps past this address and then rebuilds the result at the requested width. A bit moves
        /// one bit, 4.7 becoming 5.0 through Offset's carry; a bit widened to another width moves
        /// to the next byte; any wider address moves by its size in bytes from
        /// RawTypeHelpers.GetSize.
        /// </summary>
        public PlcAddress Exclusive(PlcRawType rawType)
        {
            PlcAddress address = null;
            if (this.rawType == PlcRawType.Bit)
            {
                if (rawType == PlcRawType.Bit)
                {
                    address = Offset(0, 0, 1);
                }
                else
                {
                    address = Offset(0, 1);
                }
            }
            else
            {
                address = Offset(0, RawTypeHelpers.GetSize(this.rawType, true));
            }
            if (rawType == PlcRawType.Bit)
            {
                int bitNumber = address.bitNumber;
                // The result of a byte step has bit -1, which is turned into 0 so that a bit
                // address can be built from it.
                if (bitNumber == -1)
                {
                    bitNumber = 0;
                }
                address = new BitAddress(address.operand, address.byteNumber, bitNumber);
            }
            else if (rawType == PlcRawType.Byte)
            {
                address = new ByteAddress(address.operand, address.byteNumber);
            }
            else if (rawType == PlcRawType.Word)
            {
                address = new PlcWordAddress(address.operand, address.byteNumber);
            }
            else if (rawType == PlcRawType.DWord)
            {
                address = new PlcDWordAddress(address.operand, address.byteNumber);
            }
            else if (rawType == PlcRawType.LWord)
            {
                address = new LWordAddress(address.operand, address.byteNumber);
            }
            return address;
        }

        /// <summary>
        /// Hashes the IEC text; addresses that are equal in CompareTo give the same text, so the
        /// hash agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString(AccessMode2.IEC).GetHashCode();
        }

        /// <summary>
        /// The key names must match the ones read by the serialization constructor. Standard and
        /// OriginalString are not written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Guard2.EnsureNotNull(info, "info", false);
            info.AddValue("BitNumber", bitNumber);
            info.AddValue("ByteNumber", byteNumber);
            info.AddValue("OperandNumber", operand.Number);
            info.AddValue("OperandType", (int)operand.Type);
            info.AddValue("RawType", (int)rawType);
        }

        /// <summary>
        /// The shorter Offset overloads pass zeros for the parts they leave out.
        /// </summary>
        public PlcAddress Offset (int operandNumber)
        {
            return Offset(operandNumber, 0, 0);
        }

        public PlcAddress Offset(int operandNumber, int byteNumber)
        {
            return Offset(operandNumber, byteNumber, 0);
        }

        /// <summary>
        /// Adds the deltas to each part and carries overflow upward. For example, byte 10 bit 6
        /// plus 3 bits gives bit 9, which becomes byte 11 bit 1; in a data block byte 65535 plus 2
        /// becomes operand number +1 and byte 1. Negative deltas are not borrowed and fail the
        /// range checks instead.
        /// </summary>
        public PlcAddress Offset(int operandNumber, int byteNumber, int bitNumber)
        {
            int operandNumber1 = operand.Number + operandNumber;
            int byteNumber1 = this.byteNumber + byteNumber;
            // A byte address (bit -1) counts as bit 0 here, so shifting it by bits still moves it.
            int bitNumber1 = (this.bitNumber == -1 ? 0 : this.bitNumber) + bitNumber;
            while (bitNumber1 > 7)
            {
                byteNumber1++;
                bitNumber1 -= 8;
            }
            while (operand.Type == OperandType.DataBlock && byteNumber1 > 65535)
            {
                operandNumber1++;
                byteNumber1 -= 65536;
            }
            // Only data blocks have a meaningful number, so the operand range is checked only for
            // them. Other areas do not carry, so a byte past 65535 fails the byte check below.
            if (operand.Type == OperandType.DataBlock)
            {
                Guard2.EnsureInRange(operandNumber1, "operandNumber", 0, 65535);
            }
            Guard2.EnsureInRange(byteNumber1, "byteNumber", 0, 65535);
            // A non-bit address may accumulate a bit delta that is never range-checked or stored;
            // only the byte carry from it takes effect.
            if (rawType == PlcRawType.Bit)
            {
                Guard2.EnsureInRange(bitNumber1, "bitNumber", 0, 7);
            }
            // The result is a plain PlcAddress, not one of the subclasses, with OriginalString
            // empty and bit -1 unless the raw type is Bit.
            PlcAddress address = new PlcAddress();
            if (operand.Type == OperandType.DataBlock)
            {
                address.operand = PlcOperand.DataBlock(operandNumber1);
            }
            else
            {
                address.operand = operand;
            }
            address.rawType = rawType;
            address.byteNumber = byteNumber1;
            if (rawType == PlcRawType.Bit)
            {
                address.bitNumber = bitNumber1;
            }
            return address;
        }

        /// <summary>
        /// Uses Siemens notation by default; GetHashCode uses IEC, so the two notations may give
        /// different text.
        /// </summary>
        public override string ToString()
        {
            return ToString(AccessMode2.Siemens);
        }

        public string ToString(AccessMode2 standard)
        {
            return ToString(standard, AddressFormat.NoQualifier);
        }

        /// <summary>
        /// The prefix depends on the width and on whether the operand is a data block. An operand
        /// number of -1 is printed as 1 and a bit number of -1 as 0, and the rest comes from the
        /// name tables of the chosen notation.
        /// </summary>
        public string ToString(AccessMode2 standard, AddressFormat format)
        {
            string prefix = null;
            if (rawType == PlcRawType.Bit)
            {
                if (operand.Type == OperandType.DataBlock)
                {
                    prefix = "DBX";
                }
                else
                {
                    prefix = "X";
                }
            }
            else
            {
                prefix = "B";
            }
            if (operand.Type == OperandType.DataBlock)
            {
                if ((format == AddressFormat.NoQualifier) && (rawType != PlcRawType.Bit))
                {
                    prefix = "DB" + prefix;
                }
            }
            var operandNumber = (operand.Number == -1 ? 1 : operand.Number);
            var bitNumber = (this.bitNumber == -1 ? 0 : this.bitNumber);
            string optype = DataTypeNames.ToName(operand.Type, standard);
            string type = RawTypeHelpers.GetTypeName(rawType);
            return StringExtensions.FormatInvariant(prefix, new object[] { optype, operandNumber, type, byteNumber, bitNumber });
        }

        /// <summary>
        /// Turns matched groups into an address and returns null when a number is out of range or a
        /// required part is missing. At the end the result is rebuilt as the subclass that fits its
        /// raw type.
        /// </summary>
        [DebuggerStepThrough]
        private static PlcAddress Create(GroupCollection groups, AccessMode2 standard)
        {
            PlcAddress address = new PlcAddress();
            // Each group, found by its PlcAddressRegex2 key, gives one part: NumberPattern the
            // operand type, AreaPattern the operand number, OffsetPattern the width, ValuePattern
            // the byte and SuffixPattern the bit.
            OperandType operandType = DataTypeNames.Parse(groups[PlcAddressRegex2.NumberPattern].Value, standard);

            int operandNumber;
            var operandNumberValue = groups[PlcAddressRegex2.AreaPattern].Value;
            // -1 marks a missing operand number; a data block refuses it below, and other areas
            // ignore it.
            operandNumber = -1;
            if (!string.IsNullOrEmpty(operandNumberValue))
            {
                operandNumber = int.Parse(operandNumberValue);
            }
            if (operandNumber > 65535)
            {
                return null;
            }
            if (operandType == OperandType.DataBlock)
            {
                if (operandNumber < 0)
                {
                    return null;
                }
                address.operand = PlcOperand.DataBlock(operandNumber);
            }
            else
            {
                address.operand = PlcOperand.Of (operandType);
            }

            var length = groups[PlcAddressRegex2.OffsetPattern].Value;
            if (string.IsNullOrEmpty(length))
            {
                // Without a width part, counters and timers are read as byte-width and every other
                // area as a single bit, which then needs a bit number.
                if ((operandType == OperandType.Counter) || (operandType == OperandType.Timer))
                {
                    address.rawType = PlcRawType.Byte;
                }
                else
                {
                    address.rawType = PlcRawType.Bit;
                }
            }
            else
            {
                address.rawType = RawTypeHelpers.ParseType(length);
            }

            int byteNumber;
            var byteNumberValue = groups[PlcAddressRegex2.ValuePattern].Value;
            // A missing byte number stays -1 and is passed to the subclass constructor.
            byteNumber = -1;
            if (!string.IsNullOrEmpty(byteNumberValue))
            {
                byteNumber = int.Parse(byteNumberValue);
            }
            if (byteNumber > 65535)
            {
                return null;
            }
            address.byteNumber = byteNumber;

            int bitNumber;
            var bitNumberValue = groups[PlcAddressRegex2.SuffixPattern].Value;
            bitNumber = -1;
            if (!string.IsNullOrEmpty(bitNumberValue))
            {
                bitNumber = int.Parse(bitNumberValue);
            }
            if (bitNumber > 7)
            {
                return null;
            }
            // A bit address needs a bit number; wider widths keep -1 when none is given.
            if ((address.rawType == PlcRawType.Bit) && (bitNumber < 0))
            {
                return null;
            }
            address.bitNumber = bitNumber;

            // The subclass constructors receive only the operand and numbers, so the values
            // checked above are handed on to them.
            if (address.rawType == PlcRawType.Bit)
            {
                address = new BitAddress(address.operand, address.byteNumber, address.bitNumber);
            }
            else if (address.rawType == PlcRawType.Byte)
            {
                address = new ByteAddress(address.operand, address.byteNumber);
            }
            else if (address.rawType == PlcRawType.Word)
            {
                address = new PlcWordAddress(address.operand, address.byteNumber);
            }
            else if (address.rawType == PlcRawType.DWord)
            {
                address = new PlcDWordAddress(address.operand, address.byteNumber);
            }
            else if (address.rawType == PlcRawType.LWord)
            {
                address = new LWordAddress(address.operand, address.byteNumber);
            }

            return address;
        }
    }
}
