/// <summary>
/// The tag object type.
/// </summary>
internal abstract class ValueHolderBase<T0, T1> : ObjectValueBase
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="data"></param>
    protected ValueHolderBase(Address2 instance, T1 data)
        : base(instance, (object)data)
    {
    }

    #region "   Public... (ITagObject Method)"

    #region "     Public..."
    /// <summary>
    /// Reads data and returns it.
    /// </summary>
    /// <returns></returns>
    public virtual T1 GetValue()
    {
        // The stored object is cast back to T1. A stored value of another type throws
        // InvalidCastException, and null throws when T1 is a value type.
        return (T1)ReadData();
    }

    /// <summary>
    /// Writes the data specified.
    /// </summary>
    /// <param name="data"></param>
    public virtual void SetValue(T1 data)
    {
        // Value types are boxed before being handed to the untyped base.
        WriteData((object)data);
    }
    #endregion
    #endregion
}
