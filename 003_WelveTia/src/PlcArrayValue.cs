/// <summary>
/// Array value read from the controller area at construction and written back on SetValue. The type
/// code of the PLC type picks the transfer routine, and each routine works on an array of its own
/// raw width.
/// </summary>
internal sealed class PlcArrayValue<TElement, TRawElement> : TypedPlcValue<TElement[], TRawElement[]> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TElement[] rawValues;
    public PlcArrayValue(WelveTia.Advanced.PlcType type, TRawElement[] value) : base(type, value) {
        WelveTia.Advanced.PlcTypeCode typeCode = this.DataType().TypeCode;
        // The constructor reads from the controller before storing value, so it performs I/O. An
        // unsupported type code throws before anything is stored.
        if (typeCode == WelveTia.Advanced.PlcTypeCode.Bool) {
            this.ReadBitValues<byte>(new PlcArrayValue<TElement, TRawElement>.BitReadDelegate<byte>(Bit));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Byte) {
            this.ReadValues<byte>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<byte>(Byte));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Char) {
            this.ReadValues<char>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<char>(Byte));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Double) {
            this.ReadValues<double>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<double>(Real));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Int) {
            this.ReadValues<short>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<short>(Int16));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.DInt) {
            this.ReadValues<int>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<int>(DWord));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LInt) {
            this.ReadValues<long>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<long>(Int64));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Real) {
            this.ReadValues<float>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<float>(Real));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LReal) {
            this.ReadValues<double>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<double>(LReal));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Word) {
            this.ReadValues<ushort>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<ushort>(Word));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.DWord) {
            this.ReadValues<uint>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<uint>(DWord));
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LWord) {
            this.ReadValues<ulong>(new PlcArrayValue<TElement, TRawElement>.ReadDelegate<ulong>(UInt64));
        } else {
            throw new System.NotSupportedException();
        }
        // Sending the passed array through SetValue writes it to the controller right after the
        // read.
        SetValue((object)value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetValue() {
        return base.GetValue();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue(object value) {
        // Each branch first converts the incoming sequence to the raw element type of the routine.
        // A cast failure therefore throws before anything is written.
        WelveTia.Advanced.PlcTypeCode typeCode = this.DataType().TypeCode;
        if (typeCode == WelveTia.Advanced.PlcTypeCode.Bool) {
            byte[] bits = System.Linq.Enumerable.ToArray<byte>(global::EnumerableExtensions.CastTo<byte>((System.Collections.IEnumerable)value));
            this.WriteBitValues<byte>(new PlcArrayValue<TElement, TRawElement>.BitWriteDelegate<byte>(Bit), bits);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Byte) {
            byte[] bytes = System.Linq.Enumerable.ToArray<byte>(global::EnumerableExtensions.CastTo<byte>((System.Collections.IEnumerable)value));
            this.WriteValues<byte>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<byte>(Byte), bytes);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Char) {
            // Each char is turned into the first byte returned by PlcBytes.WriteChar, so one char becomes exactly
            // one byte sent.
            byte[] chars = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Select<char, byte>(global::EnumerableExtensions.CastTo<char>((System.Collections.IEnumerable)value), character => global::PlcBytes.WriteChar(character)[0]));
            this.WriteValues<byte>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<byte>(Byte), chars);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Double) {
            double[] doubles = System.Linq.Enumerable.ToArray<double>(global::EnumerableExtensions.CastTo<double>((System.Collections.IEnumerable)value));
            this.WriteValues<double>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<double>(Real), doubles);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Int) {
            short[] shorts = System.Linq.Enumerable.ToArray<short>(global::EnumerableExtensions.CastTo<short>((System.Collections.IEnumerable)value));
            this.WriteValues<short>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<short>(Int16), shorts);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.DInt) {
            int[] ints = System.Linq.Enumerable.ToArray<int>(global::EnumerableExtensions.CastTo<int>((System.Collections.IEnumerable)value));
            this.WriteValues<int>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<int>(DWord), ints);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LInt) {
            long[] longs = System.Linq.Enumerable.ToArray<long>(global::EnumerableExtensions.CastTo<long>((System.Collections.IEnumerable)value));
            this.WriteValues<long>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<long>(Int64), longs);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Real) {
            float[] floats = System.Linq.Enumerable.ToArray<float>(global::EnumerableExtensions.CastTo<float>((System.Collections.IEnumerable)value));
            this.WriteValues<float>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<float>(Real), floats);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LReal) {
            double[] longReals = System.Linq.Enumerable.ToArray<double>(global::EnumerableExtensions.CastTo<double>((System.Collections.IEnumerable)value));
            this.WriteValues<double>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<double>(LReal), longReals);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.Word) {
            ushort[] words = System.Linq.Enumerable.ToArray<ushort>(global::EnumerableExtensions.CastTo<ushort>((System.Collections.IEnumerable)value));
            this.WriteValues<ushort>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<ushort>(Word), words);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.DWord) {
            uint[] doubleWords = System.Linq.Enumerable.ToArray<uint>(global::EnumerableExtensions.CastTo<uint>((System.Collections.IEnumerable)value));
            this.WriteValues<uint>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<uint>(DWord), doubleWords);
        } else if (typeCode == WelveTia.Advanced.PlcTypeCode.LWord) {
            ulong[] longWords = System.Linq.Enumerable.ToArray<ulong>(global::EnumerableExtensions.CastTo<ulong>((System.Collections.IEnumerable)value));
            this.WriteValues<ulong>(new PlcArrayValue<TElement, TRawElement>.WriteDelegate<ulong>(UInt64), longWords);
        }
        // The stored value is updated only after the write call returns. The routine's int result
        // is not inspected.
        base.SetValue(value);
    }
    /// <summary>
    /// The element count sent equals the length of data, not the declared size of the type.
    /// </summary>
    private void WriteValues<TRawData>(PlcArrayValue<TElement, TRawElement>.WriteDelegate<TRawData> writer, TRawData[] data) {
        WelveTia.Advanced.PlcAddress address = this.DataType().Address;
        TRawData[] buffer = data;
        // An operand number of -1 is sent as 0, so areas without a block number address block 0.
        writer.Invoke(WelveTia.Advanced.PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, buffer.Length, buffer);
    }
    private void WriteBitValues<TRawData>(PlcArrayValue<TElement, TRawElement>.BitWriteDelegate<TRawData> writer, TRawData[] data) {
        WelveTia.Advanced.PlcAddress address = this.DataType().Address;
        TRawData[] buffer = data;
        writer.Invoke(WelveTia.Advanced.PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, buffer.Length, buffer);
    }
    /// <summary>
    /// The buffer length comes from GetSize(), so the read count follows the declared size of the
    /// type.
    /// </summary>
    private void ReadValues<TRawData>(PlcArrayValue<TElement, TRawElement>.ReadDelegate<TRawData> reader) {
        WelveTia.Advanced.PlcAddress address = this.DataType().Address;
        TRawData[] buffer = new TRawData[this.GetSize()];
        reader.Invoke(WelveTia.Advanced.PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, buffer.Length, buffer);
        // The cast through object only succeeds when TRawData is TElement at runtime; otherwise it
        // throws InvalidCastException.
        this.rawValues = (TElement[])(object)buffer;
    }
    private void ReadBitValues<TRawData>(PlcArrayValue<TElement, TRawElement>.BitReadDelegate<TRawData> reader) {
        WelveTia.Advanced.PlcAddress address = this.DataType().Address;
        TRawData[] buffer = new TRawData[this.GetSize()];
        reader.Invoke(WelveTia.Advanced.PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, buffer.Length, buffer);
        this.rawValues = (TElement[])(object)buffer;
    }
    /// <summary>
    /// All four delegate types share one shape: area letter, block number, byte offset, an optional
    /// bit offset, the element count, and the buffer. They return the int result of the routine.
    /// </summary>
    private delegate int BitWriteDelegate<TRaw>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, TRaw[] values);
    private delegate int WriteDelegate<TRaw>(char operandType, int operandNumber, int byteNumber, int count, TRaw[] values);
    private delegate int BitReadDelegate<TRaw>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, TRaw[] values);
    private delegate int ReadDelegate<TRaw>(char operandType, int operandNumber, int byteNumber, int count, TRaw[] values);
}
