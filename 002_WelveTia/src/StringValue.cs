/*
 * Describes the String data type. The factories create a String tag with a given length and an
 * optional area and name, new instances start as an empty string, and the type information is a
 * StringVariable wrapping this type.
 */
using System;

sealed class StringValue : PlcValueType
{
    internal StringValue(TagDescriptor descriptor)
        : base(descriptor) { }

    public override object CreateInstance()
    {
        return string.Empty;
    }

    public static StringValue Create(int length)
    {
        return (StringValue)(object)PlcTag.Create(PlcDataType.String, typeof(string), length);
    }

    public static StringValue Create33(PlcValue2 plcArea, int length)
    {
        return (StringValue)(object)PlcTag.Create(PlcDataType.String, typeof(string), plcArea, length);
    }

    public static StringValue Create32(PlcValue2 plcArea, TrimmedName name, int length)
    {
        return (StringValue)(object)PlcTag.Create(PlcDataType.String, typeof(string), plcArea, name, length);
    }

    public override ITyped GetTypeInfo()
    {
        return new StringVariable(this);
    }
}
