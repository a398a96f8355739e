using System;
using WelveTia.Advanced;

/// <summary>
/// One block of a ProcessImage: the bytes of an operand from its first address on. The data that
/// ReadBytes and WriteBytes take holds the block's bytes, starting at that first byte.
/// </summary>
internal sealed class Block
{
    private PlcAddress address;
    private int size;

    public Block(PlcAddress address, int size)
    {
        this.address = address;
        this.size = size;
    }

    public PlcOperand Operand => this.address.Operand;

    /// <summary> Widens the block so that it also covers size bytes at the address. </summary>
    public void Include(PlcAddress address, int size)
    {
        int end = Math.Max(this.address.ByteNumber + this.size, address.ByteNumber + size);
        if (address.ByteNumber < this.address.ByteNumber)
            this.address = address;
        this.size = end - this.address.ByteNumber;
    }

    /// <summary> Reads count bytes at the address from the block's data. </summary>
    public byte[] ReadBytes(byte[] data, PlcAddress address, int count)
    {
        byte[] bytes = new byte[count];
        Array.Copy(data, address.ByteNumber - this.address.ByteNumber, bytes, 0, count);
        return bytes;
    }

    /// <summary> Writes count bytes of the values at the address into the block's data. </summary>
    public byte[] WriteBytes(byte[] data, byte[] values, PlcAddress address, int count)
    {
        Array.Copy(values, 0, data, address.ByteNumber - this.address.ByteNumber, count);
        return data;
    }
}
