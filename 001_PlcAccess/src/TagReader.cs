/*
 * Turns a tag descriptor and a raw payload into typed reader objects, chosen by the descriptor's
 * PLC value type. It also exposes the descriptor, the payload, an element count and an ErrorKind
 * read through dhi(). For most types CreateReaders yields one scalar or array reader, and strings
 * yield a StringTag. Bool arrays are split into byte readers for groups of eight bits and bit
 * readers for the rest. The payload must already match the type the factory casts to.
 */
using WelveTia.Advanced;

internal abstract class TagReader : BaseTag {
    private TagDescriptor descriptor;

    private object payload;

    protected TagReader(TagDescriptor e, object @as) {
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496446975), false);
        descriptor = e;
        dhc(0);
        payload = @as;
    }

    public int GetElementCount() {
        // One element when descriptor.atq() returns -1, otherwise the count from atq(); DateTime
        // descriptors use att() instead.
        int e = (descriptor.atq() == -1) ? 1 : GetAddress().atq();
        if (descriptor.atw() == PlcValueType.DateTime) {
            e = descriptor.att();
        }
        return e;
    }

    public ErrorKind GetInfo() {
        return (ErrorKind)dhi();
    }

    public bool IsNull() {
        return dhi() == 0;
    }

    public TagDescriptor GetAddress() {
        return descriptor;
    }

    public virtual object GetValue() {
        return payload;
    }

    public virtual void SetValue(object e) {
        payload = e;
    }

    public static global::System.Collections.Generic.IEnumerable<TagReader> CreateReaders(TagDescriptor e, object @as) {
        // CreateReaders is an iterator, so this check and the type dispatch run only when
        // enumeration begins, not at the call.
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496446975), false);
        PlcValueType type = e.atw();
        if (type == PlcValueType.Bool) {
            global::System.Collections.Generic.IEnumerable<TagReader> readers = null;
            if (e.atn()) {
                readers = CreateBoolArrayReaders(e, @as);
            }
            else {
                readers = CreateSingleBoolReaders(e, @as);
            }
            foreach (TagReader reader in readers) {
                yield return reader;
            }
        }
        else if (type == PlcValueType.Byte) {
            // The first type argument is the raw PLC form and the second is the payload's .NET
            // type. Several PLC types share a mapping, such as Double and LReal.
            yield return CreateReader<byte, byte>(e, @as);
        }
        else if (type == PlcValueType.Char) {
            yield return CreateReader<char, char>(e, @as);
        }
        else if (type == PlcValueType.Date) {
            yield return CreateReader<ushort, global::System.DateTime>(e, @as);
        }
        else if (type == PlcValueType.DateTime) {
            yield return CreateReader<byte, global::System.DateTime>(e, @as);
        }
        else if (type == PlcValueType.DateTimeLong) {
            yield return CreateReader<byte, global::System.DateTime>(e, @as);
        }
        else if (type == PlcValueType.Double) {
            yield return CreateReader<double, double>(e, @as);
        }
        else if (type == PlcValueType.Int) {
            yield return CreateReader<short, short>(e, @as);
        }
        else if (type == PlcValueType.DInt) {
            yield return CreateReader<int, int>(e, @as);
        }
        else if (type == PlcValueType.LInt) {
            yield return CreateReader<long, long>(e, @as);
        }
        else if (type == PlcValueType.Real) {
            yield return CreateReader<float, float>(e, @as);
        }
        else if (type == PlcValueType.LReal) {
            yield return CreateReader<double, double>(e, @as);
        }
        else if (type == PlcValueType.S5Time) {
            yield return CreateReader<ushort, global::System.TimeSpan>(e, @as);
        }
        else if (type == PlcValueType.Time) {
            yield return CreateReader<int, global::System.TimeSpan>(e, @as);
        }
        else if (type == PlcValueType.TimeOfDay) {
            yield return CreateReader<uint, global::System.TimeSpan>(e, @as);
        }
        else if (type == PlcValueType.Word) {
            yield return CreateReader<ushort, ushort>(e, @as);
        }
        else if (type == PlcValueType.DWord) {
            yield return CreateReader<uint, uint>(e, @as);
        }
        else if (type == PlcValueType.LWord) {
            yield return CreateReader<ulong, ulong>(e, @as);
        }
        else if (type == PlcValueType.String) {
            // Strings never take the array path. Any type not matched here yields an empty
            // sequence.
            yield return new StringTag<string, string>(e, (string)@as);
        }
    }

    private static TagReader CreateReader<TRaw, TSource>(TagDescriptor e, object @as) {
        // atn() selects the array form, which needs a TSource[] payload; otherwise the payload is
        // cast to TSource. A mismatched type throws InvalidCastException.
        if (e.atn()) {
            return new ArrayTag<TRaw, TSource>(e, (TSource[])@as);
        }
        return new ScalarTag<TRaw, TSource>(e, (TSource)@as);
    }

    private static global::System.Collections.Generic.IEnumerable<TagReader> CreateBoolArrayReaders(TagDescriptor e, object @as) {
        Connection address = e.ath();
        bool[] bits = (bool[])@as;
        for (int index = 0; index < bits.Length; index++) {
            // Packs a whole byte only when address.ask() returns 0 and at least eight bits remain,
            // since (Length - index) / 8 is positive only then.
            if (address.ask() == 0 && (bits.Length - index) / 8 > 0) {
                byte value = 0;
                for (int by = 0; by < 8; by++) {
                    if (bits[index + by]) {
                        // Bit number by is stored at bit position by, so [true, false, true,
                        // false, false, false, false, false] gives 1 + 4 = 5.
                        value |= (byte)(1 << by);
                    }
                }

                yield return CreateReader<byte, byte>((TagDescriptor)ElementFactory.aig((Address)address), (object)value);
                address = address.ask(0, 1);
                // Adding 7 plus the loop increment skips the eight packed bits, while the address
                // moves on through ask(0, 1).
                index += 7;
            }
            else {
                // Remaining bits get their own readers. For example, with ten bits where ask()
                // first returns 0, bits 8 and 9 become bit readers after one byte reader.
                yield return CreateReader<byte, bool>((TagDescriptor)BitFactory.ahu((Address)address), (object)bits[index]);
                address = address.ask(0, 0, 1);
            }
        }
    }

    private static global::System.Collections.Generic.IEnumerable<TagReader> CreateSingleBoolReaders(TagDescriptor e, object @as) {
        // Wrapping the single reader in a sequence lets both bool branches be enumerated the same
        // way.
        yield return CreateReader<byte, bool>(e, @as);
    }
}
