/// <summary>
/// Base for nodes that pair a data type and location with a value of type T. The value is exposed
/// through Tag and, boxed, through IPlcRecordNode.GetValue. Subclasses can replace it through
/// SetTag.
/// </summary>
internal abstract class TaggedConnection<T> : TypeBinding, IPlcRecordNode, IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
    private T tag;

    protected TaggedConnection(PlcTag type, TrimmedName location)
        : this(type, location, default)
    {
    }

    protected TaggedConnection(PlcTag type, TrimmedName location, T tag)
        : base(type, location)
    {
        this.tag = tag;
    }

    public T Tag()
    {
        return tag;
    }

    protected void SetTag(T value)
    {
        tag = value;
    }

    object IPlcRecordNode.GetValue()
    {
        return tag;
    }

    public override string ToString()
    {
        object value = tag;
        // A null tag, possible when T is a reference or nullable type, is shown as a fixed text
        // from the string table.
        if (value == null)
        {
            value = StringTable.GetString(1156722512);
        }
        // When the type name equals the location, the type's source is printed in place of the
        // type text.
        if (GetDataType().Name == GetLocation())
        {
            return string.Format(StringTable.GetString(1156722501), GetDataType().GetSource(), GetLocation(), value);
        }
        return string.Format(StringTable.GetString(1156722559), GetDataType().ToString(), GetLocation(), value);
    }
}
