/*
 * The operand area of an address: a kind and, for data blocks, a number from 0 to 65535 (-1 for
 * the areas that have none). Written from its callers (PlcAddress2, PlcValue2, the area classes
 * that derive from it and the COM operand helper) after the other version's OperandName: one
 * shared instance per area and per data block number, equality and ordering by kind and number,
 * and the area text through DataTypeMapper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

[Serializable]
internal class BlockAddress : PlcValue2, IEquatable<BlockAddress>, IComparable<BlockAddress>
{
    private static readonly object syncRoot = new object();
    private static readonly Dictionary<BlockKind, BlockAddress> areas = new Dictionary<BlockKind, BlockAddress>();
    private static readonly Dictionary<int, BlockAddress> dataBlocks = new Dictionary<int, BlockAddress>();
    private static readonly Regex pattern = new Regex(@"^\s*([A-Za-z]+)\s*(\d*)\s*$");

    private readonly BlockKind kind;
    private readonly int number;

    [DebuggerStepThrough]
    protected BlockAddress(BlockKind kind)
    {
        this.kind = kind;
        this.number = -1;
    }

    [DebuggerStepThrough]
    protected BlockAddress(BlockKind kind, int number)
    {
        ArgumentGuard.ValidateInRange<int>(number, "number", 0, 65535);
        this.kind = kind;
        this.number = number;
    }

    [DebuggerStepThrough]
    protected BlockAddress(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.ValidateNotNull(info, "info", false);
        this.kind = (BlockKind)info.GetInt32("kind");
        this.number = info.GetInt32("number");
    }

    public BlockKind GetKind()
    {
        return this.kind;
    }

    public int GetNumber()
    {
        return this.number;
    }

    /// <summary>
    /// The shared instance of an area without a number; a data block needs CreateDataBlock.
    /// </summary>
    public static BlockAddress Create(BlockKind kind)
    {
        if (kind == BlockKind.DataBlock || kind == BlockKind.Unknown)
        {
            throw new ArgumentException(null, nameof(kind));
        }

        lock (syncRoot)
        {
            BlockAddress area;
            if (!areas.TryGetValue(kind, out area))
            {
                area = new BlockAddress(kind);
                areas.Add(kind, area);
            }

            return area;
        }
    }

    /// <summary>
    /// The shared instance of the data block with this number.
    /// </summary>
    public static BlockAddress CreateDataBlock(int number)
    {
        lock (syncRoot)
        {
            BlockAddress block;
            if (!dataBlocks.TryGetValue(number, out block))
            {
                block = new BlockAddress(BlockKind.DataBlock, number);
                dataBlocks.Add(number, block);
            }

            return block;
        }
    }

    public static BlockAddress GetInput() => Create(BlockKind.Input);

    public static BlockAddress GetPeripheryInput() => Create(BlockKind.PeripheralInput);

    public static BlockAddress GetOutput() => Create(BlockKind.Output);

    public static BlockAddress GetPeripheryOutput() => Create(BlockKind.PeripheralOutput);

    public static BlockAddress GetFlag() => Create(BlockKind.Flag);

    public static BlockAddress GetCounter() => Create(BlockKind.Counter);

    public static BlockAddress GetTimer() => Create(BlockKind.Timer);

    public static BlockAddress GetDataBlock(int number) => CreateDataBlock(number);

    /// <summary>
    /// The areas in the order of the COM operand types, then the data blocks created so far.
    /// </summary>
    public static IEnumerable<BlockAddress> GetAll()
    {
        List<BlockAddress> all = new List<BlockAddress>
        {
            GetInput(), GetPeripheryInput(), GetOutput(), GetPeripheryOutput(), GetFlag(), GetCounter(), GetTimer()
        };

        lock (syncRoot)
        {
            all.AddRange(dataBlocks.Values);
        }

        return all;
    }

    public static BlockAddress Parse(string text)
    {
        BlockAddress address;
        if (!TryParse(text, out address))
        {
            throw new FormatException();
        }

        return address;
    }

    /// <summary>
    /// Reads the area symbol (either notation, the primary first) and a number; a data block needs
    /// a number up to 65535, and any number after another area is dropped.
    /// </summary>
    public static bool TryParse(string text, out BlockAddress address)
    {
        address = null;
        Match match = text == null ? Match.Empty : pattern.Match(text);
        if (!match.Success)
        {
            return false;
        }

        BlockKind kind;
        if (!TryParseKind(match.Groups[1].Value, NativeStandard.Primary, out kind)
            && !TryParseKind(match.Groups[1].Value, NativeStandard.Secondary, out kind))
        {
            return false;
        }

        string digits = match.Groups[2].Value;
        if (kind != BlockKind.DataBlock)
        {
            address = Create(kind);
            return true;
        }

        int number;
        if (!int.TryParse(digits, out number) || number > 65535)
        {
            return false;
        }

        address = CreateDataBlock(number);
        return true;
    }

    private static bool TryParseKind(string symbol, NativeStandard standard, out BlockKind kind)
    {
        try
        {
            kind = DataTypeMapper.Parse(symbol, standard);
            return true;
        }
        catch (ArgumentException)
        {
            kind = BlockKind.Unknown;
            return false;
        }
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as BlockAddress);
    }

    /// <summary>
    /// Null sorts first; otherwise by kind, then by number.
    /// </summary>
    public int CompareTo(BlockAddress other)
    {
        if ((object)other == null)
        {
            return 1;
        }

        if (this.kind != other.kind)
        {
            return this.kind > other.kind ? 1 : -1;
        }

        return this.number.CompareTo(other.number);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BlockAddress);
    }

    public bool Equals(BlockAddress other)
    {
        return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        return ((int)this.kind << 16) ^ this.number;
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.ValidateNotNull(info, "info", false);
        info.AddValue("kind", (int)this.kind);
        info.AddValue("number", this.number);
    }

    public override string ToString()
    {
        return ToString(NativeStandard.Secondary);
    }

    /// <summary>
    /// The area's name in the given notation, followed by the number of a data block.
    /// </summary>
    public string ToString(NativeStandard standard)
    {
        string text = DataTypeMapper.ToName(this.kind, standard);
        return this.number == -1 ? text : text + this.number;
    }
}
