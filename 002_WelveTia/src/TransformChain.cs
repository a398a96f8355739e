/*
 * Builds one ByteWindow per memory area from a set of PLC addresses or tags, keyed by BlockAddress
 * in a TransformMap, and then uses it to read or write the bytes of a single address. Every public
 * constructor chains to the private one, so the map exists before it is filled. The Transform
 * overloads find the window for an address's area and either slice bytes out of raw data or merge
 * them into a buffer. Areas without a window never throw: a read yields zero bytes and a write
 * hands the buffer back as it was.
 */
using System;
using System.Collections.Generic;

internal sealed class TransformChain
{
    public TransformChain(IEnumerable<PlcAddress2> addresses): this()
    {
        ArgumentGuard.ValidateNotNull(addresses, StringTable.Get(1156720418), false);
        addresses = PlcAddress2.Distinct(addresses);
        foreach (KeyValuePair<BlockAddress, IEnumerable<PlcAddress2>> i in PlcAddress2.GroupByArea(addresses))
        {
            int offset;
            PlcAddress2 start, end;

            start = PlcAddress2.Min(i.Value);
            end = PlcAddress2.Max(i.Value);

            // The window length is the span from the lowest to the highest byte offset, plus the
            // size of the highest address's data type. For example, offsets 4 and 10 with a 4-byte
            // type at 10 give 6 + 4 = 10 bytes, covering bytes 4 to 13.
            offset = end.GetByteOffset() - start.GetByteOffset();
            offset += RawTypeConverter.GetByteSize(end.GetDataType());

            transforms.Add(new ByteWindow(start, offset));
        }
    }

    public TransformChain(IEnumerable<PlcTag> tags): this()
    {
        ArgumentGuard.ValidateNotNull(tags, StringTable.Get(1156720238), false);
        foreach (PlcTag range in tags)
        {
            PlcAddress2 register;
            BlockAddress name;

            register = range.Create();
            name = register.GetArea();

            // When the area already has a window, the tag goes to that window's Initialize, so
            // each area keeps a single entry in the map.
            if (transforms.Contains(name))
            {
                transforms[name].Initialize(register, range.GetByteSize());
            }
            else
            {
                transforms.Add(new ByteWindow(register, range.GetByteSize()));
            }
        }
    }

    public TransformChain(params PlcAddress2[] addresses): this((IEnumerable<PlcAddress2>) addresses) { }
    public TransformChain(params PlcTag[] tags): this((IEnumerable<PlcTag>) tags) { }

    /// <summary>
    /// The map is created here and nowhere else, and all public constructors chain to this one.
    /// </summary>
    private TransformChain(): base()
    {
        this.transforms = new TransformMap();
    }

    public TransformMap GetTransforms()
    {
        return this.transforms;
    }

    public byte[] Transform(byte[] data, PlcTag tag)
    {
        ArgumentGuard.ValidateNotNull(data, StringTable.Get(1156724471), false);
        ArgumentGuard.ValidateNotNull(tag, StringTable.Get(1156722021), false);

        return this.Transform(data, tag.Create(), tag.GetByteSize());
    }

    public byte[] Transform(byte[] data, PlcAddress2 address, int length)
    {
        ArgumentGuard.ValidateNotNull(data, StringTable.Get(1156724471), false);
        ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156720086), false);
        // The length must lie between 0 and data.Length.
        ArgumentGuard.ValidateInRange<int>(length, StringTable.Get(1156724450), 0, data.Length);

        if (this.transforms.Contains(address.GetArea()))
        {
            return this.transforms[address.GetArea()].Read(data, address, length);
        }
        else
        {
            // An address in an area the chain does not cover reads as a zero-filled array of the
            // requested length.
            return new byte[length];
        }
    }

    public byte[] Transform(byte[] data, byte[] buffer, PlcTag tag)
    {
        ArgumentGuard.ValidateNotNull(data, StringTable.Get(1156724471), false);
        ArgumentGuard.ValidateNotNull(buffer, StringTable.Get(1156724463), false);
        ArgumentGuard.ValidateNotNull(tag, StringTable.Get(1156722021), false);

        return this.Transform(data, buffer, tag.Create(), tag.GetByteSize());
    }

    public byte[] Transform(byte[] data, byte[] buffer, PlcAddress2 address, int length)
    {
        ArgumentGuard.ValidateNotNull(data, StringTable.Get(1156724471), false);
        ArgumentGuard.ValidateNotNull(buffer, StringTable.Get(1156724463), false);
        ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156720086), false);
        ArgumentGuard.ValidateInRange<int>(length, StringTable.Get(1156724450), 0, data.Length);

        if (this.transforms.Contains(address.GetArea()))
        {
            return this.transforms[address.GetArea()].Write(data, buffer, address, length);
        }
        else
        {
            // For an area the chain does not cover, the buffer comes back with nothing merged into
            // it.
            return buffer;
        }
    }

    /// <summary>
    /// This holds one ByteWindow per memory area and is shared by every Transform call.
    /// </summary>
    private TransformMap transforms;
}
