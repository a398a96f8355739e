using System.Collections.Generic;
using WelveTia.Advanced;

/// <summary> Represents an image of the PLC memory areas, one block per operand. </summary>
internal sealed class ProcessImage
{
    /// <summary> The blocks of the image, keyed by their operand. </summary>
    private BlockMap blocks;

    /// <summary> Initializes a new image that covers the given addresses. </summary>
    public ProcessImage(IEnumerable<PlcAddress> addresses) : this()
    {
        ArgumentGuard.ValidateNotNull(addresses, StringResolver.GetString(1596912260), false);
        addresses = PlcAddress.Distinct(addresses);

        // An empty address list yields no groups and so an image with no blocks.
        foreach (KeyValuePair<PlcOperand, IEnumerable<PlcAddress>> group in PlcAddress.Group(addresses)) {
            int size;
            PlcAddress first, last;

            first = PlcAddress.Min(group.Value);
            last = PlcAddress.Max(group.Value);

            // Block length runs from the first byte to the end of the last address's raw type. For
            // example, if first is at byte 10, last is at byte 14 and its raw type takes 4 bytes,
            // the block is 14 - 10 + 4 = 8 bytes.
            size = last.ByteNumber - first.ByteNumber;
            size += PlcRawTypes.GetSize(last.RawType);

            this.blocks.Add(new Block(first, size));
        }
    }

    /// <summary> Initializes a new image that covers the given types. </summary>
    public ProcessImage(IEnumerable<PlcType> types) : this()
    {
        ArgumentGuard.ValidateNotNull(types, StringResolver.GetString(1596914852), false);

        foreach (PlcType type in types) {
            PlcAddress address = type.Address;
            PlcOperand operand = address.Operand;

            // The first type of an operand creates its block, and later types of that operand
            // widen it, so each operand keeps exactly one block.
            if (this.blocks.Contains(operand))
                this.blocks[operand].Include(address, type.Size);
            else
                this.blocks.Add(new Block(address, type.Size));
        }
    }

    /// <summary> Initializes a new image that covers the given addresses. </summary>
    public ProcessImage(params PlcAddress[] addresses)
        : this((IEnumerable<PlcAddress>)addresses)
    {
    }

    /// <summary> Initializes a new image that covers the given types. </summary>
    public ProcessImage(params PlcType[] types)
        : this((IEnumerable<PlcType>)types)
    {
    }

    private ProcessImage()
    {
        this.blocks = new BlockMap();
    }

    /// <summary> Gets the blocks of the image. </summary>
    public BlockMap GetBlocks()
    {
        // This is the image's own map, so changes to it change the image.
        return this.blocks;
    }

    /// <summary> Reads the bytes of the given type from the data. </summary>
    public byte[] ReadValue(byte[] data, PlcType type)
    {
        ArgumentGuard.ValidateNotNull(data, StringResolver.GetString(1596909302), false);
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596915170), false);

        return this.ReadBytes(data, type.Address, type.Size);
    }

    /// <summary> Reads the given number of bytes at the address from the data. </summary>
    public byte[] ReadBytes(byte[] data, PlcAddress address, int count)
    {
        ArgumentGuard.ValidateNotNull(data, StringResolver.GetString(1596909302), false);
        ArgumentGuard.ValidateNotNull(address, StringResolver.GetString(1596913114), false);
        // Count must lie between 0 and data.Length, so a count of zero gives an empty result.
        ArgumentGuard.ValidateInRange<int>(count, StringResolver.GetString(1596909057), 0, data.Length);

        if (this.blocks.Contains(address.Operand))
            return this.blocks[address.Operand].ReadBytes(data, address, count);

        // An operand with no block reads as count zero bytes, and data is not touched.
        return new byte[count];
    }

    /// <summary> Writes the values of the given type into the data. </summary>
    public byte[] WriteValue(byte[] data, byte[] values, PlcType type)
    {
        ArgumentGuard.ValidateNotNull(data, StringResolver.GetString(1596909302), false);
        ArgumentGuard.ValidateNotNull(values, StringResolver.GetString(1596909086), false);
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596915170), false);

        return this.WriteBytes(data, values, type.Address, type.Size);
    }

    /// <summary> Writes the given number of bytes at the address into the data. </summary>
    public byte[] WriteBytes(byte[] data, byte[] values, PlcAddress address, int count)
    {
        ArgumentGuard.ValidateNotNull(data, StringResolver.GetString(1596909302), false);
        ArgumentGuard.ValidateNotNull(values, StringResolver.GetString(1596909086), false);
        ArgumentGuard.ValidateNotNull(address, StringResolver.GetString(1596913114), false);
        ArgumentGuard.ValidateInRange<int>(count, StringResolver.GetString(1596909057), 0, data.Length);

        if (this.blocks.Contains(address.Operand))
            return this.blocks[address.Operand].WriteBytes(data, values, address, count);

        // An operand with no block gets the given values back unchanged, and nothing is written
        // into data.
        return values;
    }
}
