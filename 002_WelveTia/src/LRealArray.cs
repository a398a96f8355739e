/*
 * Array tag of doubles whose device I/O goes through a DoubleArrayVariable. The constructors build
 * that variable from a source and a length, or from the count of the supplied values, and the read
 * and write overrides pass it to ReadLReal and WriteLReal on the connection. Element access yields
 * LRealVariable items named after the array.
 */
using System;
using Welrator.Advanced;

internal sealed class LRealArray : PlcArrayTag<double, LRealVariable>
{
    public LRealArray(DoubleArrayVariable variable) : base(variable, Array.Empty<double>())
    {
    }

    public LRealArray(PlcValue2 source, int arrayLength) : this(DoubleArrayVariable.Create3(source, arrayLength))
    {
    }

    public LRealArray(PlcValue2 source, params double[] values) : this(DoubleArrayVariable.Create3(source, values.Length), values)
    {
    }

    public LRealArray(DoubleArrayVariable variable, params double[] values) : base(variable, values)
    {
    }

    public LRealArray(PlcValue2 source, TrimmedName name, int arrayLength) : base(DoubleArrayVariable.Create3(source, arrayLength), name, Array.Empty<double>())
    {
    }

    public LRealArray(PlcValue2 source, TrimmedName name, params double[] values) : base(DoubleArrayVariable.Create3(source, values.Length), name, values)
    {
    }

    public LRealArray(DoubleArrayVariable variable, TrimmedName name, params double[] values) : base(variable, name, values)
    {
    }

    protected override LRealVariable CreateItem(int index)
    {
        var type = (RealDataType)this.Type.GetElement(index);
        // Element names use array syntax: an array named Temps gives Temps[2] for index 2.
        var variableName = string.Format("{0}[{1}]", Name, index);
        return new LRealVariable(type, (TrimmedName)variableName, base[index]);
    }
    protected override double[] ReadFromDevice(PlcDeviceConnection conn)
    {
        var valuesFromPlc = conn.ReadLReal((DoubleArrayVariable)this.Type);
        var thisValues = GetInitialValue();
        // Copies only the shorter length, so a reply of 5 values into a 3-element tag copies 3,
        // and a shorter reply leaves the tail as it was.
        Array.Copy(valuesFromPlc, thisValues, Math.Min(valuesFromPlc.Length, thisValues.Length));
        return GetInitialValue();
    }
    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        // Re-creates the tag at another address with the same name and element count.
        return new LRealArray((PlcValue2)address, Name, GetCount());
    }
    protected override void WriteToDevice(PlcDeviceConnection conn, double[] values)
    {
        conn.WriteLReal((DoubleArrayVariable)this.Type, values);
        var thisValues = GetInitialValue();
        Array.Copy(values, thisValues, Math.Min(values.Length, thisValues.Length));
    }
}
