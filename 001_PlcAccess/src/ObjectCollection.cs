/// <summary>
/// A plain Collection of objects, either empty or wrapping a given list.
/// </summary>
internal sealed class ObjectCollection : System.Collections.ObjectModel.Collection<object>
{
    public ObjectCollection()
    {
    }

    public ObjectCollection(System.Collections.Generic.IList<object> items) : base(items)
    {
    }
}
