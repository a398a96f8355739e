/*
 * Routes reads and writes of a node's field through abstract members that a subclass supplies, and
 * keeps enabled, visible, key, tag and context state. A write first compares the old and new
 * values and raises the change event and the node's item-changed notice only when they differ.
 * Every indexing overload ends in CreateFrom with a new access context, and the handler list is
 * updated without locks.
 */
using System;
using System.Threading;

/// <summary>
/// Base class for a variable bound to a device context whose value is read and written through a node.
/// </summary>
internal abstract class DeviceVariable : BoundNode, IBindable<BoundNode>, IIndexable
{
    #region Fields

    private bool _Enabled;

    private bool _Visible;

    private CacheKey _Key;

    private object _Tag;

    private Address2 _Context;

    private of _ValueChanged;
    #endregion

    #region Behaviors

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceVariable"/> class.
    /// </summary>
    protected DeviceVariable(CacheKey key, Address2 context)
    {
        // Both arguments are required, and the field settings below make a new variable start
        // enabled and visible.
        Guard.bqp(key, ResourceStrings2.GetString(-1955382039), false);
        Guard.bqp(context, ResourceStrings2.GetString(-1955384530), false);

        _Key = key;
        _Context = context;
        _Enabled = true;
        _Visible = true;
    }
    #endregion

    #region Abstract members

    public abstract BoundNode Bind(Address address);

    protected abstract object ReadField(DynamicNode node);

    protected abstract bool CanReadField(DynamicNode node);

    protected abstract DeviceVariable CreateFrom(AccessContext context);

    protected abstract void WriteField(DynamicNode node, object value);
    #endregion

    #region Events

    /// <summary>
    /// Lock-free add: the combined list is stored only if the field still holds the list just read.
    /// If another thread changed it, CompareExchange returns that newer list and the loop retries
    /// with it.
    /// </summary>
    public void AddValueChanged(of value)
    {
        of handler = _ValueChanged;

        of seed;
        do
        {
            seed = handler;
            of value2 = (of)Delegate.Combine(seed, value);
            handler = Interlocked.CompareExchange(ref _ValueChanged, value2, seed);
        }
        while (!ReferenceEquals(handler, seed));
    }

    /// <summary>
    /// Same retry loop as the add; Delegate.Remove yields null once the last handler is gone.
    /// </summary>
    public void RemoveValueChanged(of value)
    {
        of handler = _ValueChanged;

        of seed;
        do
        {
            seed = handler;
            of value2 = (of)Delegate.Remove(seed, value);
            handler = Interlocked.CompareExchange(ref _ValueChanged, value2, seed);
        }
        while (!ReferenceEquals(handler, seed));
    }
    #endregion

    #region Properties

    public virtual bool IsEnabled()
    {
        return _Enabled;
    }

    public virtual void IsEnabled(bool value)
    {
        _Enabled = value;
    }

    public virtual bool IsVisible()
    {
        return _Visible;
    }

    public virtual void IsVisible(bool value)
    {
        _Visible = value;
    }

    public CacheKey Key()
    {
        return _Key;
    }

    public virtual object Tag()
    {
        return _Tag;
    }

    public virtual void Tag(object value)
    {
        _Tag = value;
    }

    public Address2 Context()
    {
        return _Context;
    }
    #endregion

    #region Methods

    public object ReadValue(DynamicNode node)
    {
        Guard.bqp(node, ResourceStrings2.GetString(-1955384556), false);

        return ReadField(node);
    }

    /// <summary>
    /// Returns only whether the subclass reports the field readable for this node; no value is
    /// read.
    /// </summary>
    public bool TryReadValue(DynamicNode node)
    {
        Guard.bqp(node, ResourceStrings2.GetString(-1955384556), false);

        return CanReadField(node);
    }

    /// <summary>
    /// Omitted size and usage default to 0, and each shorter overload forwards to the longer one.
    /// </summary>
    BoundNode IBindable<BoundNode>.avc(int offset)
    {
        return ((IBindable<BoundNode>)this).avc(offset, 0);
    }

    IIndexable IIndexable.avc(int offset)
    {
        return ((IBindable<BoundNode>)this).avc(offset);
    }

    BoundNode IBindable<BoundNode>.avc(int offset, int size)
    {
        return ((IBindable<BoundNode>)this).avc(offset, size, 0);
    }

    IIndexable IIndexable.avc(int offset, int size)
    {
        return ((IBindable<BoundNode>)this).avc(offset, size);
    }

    BoundNode IBindable<BoundNode>.avc(int offset, int size, int usage)
    {
        return CreateFrom(_Context.ddw().aje(offset, size, usage));
    }

    IIndexable IIndexable.avc(int offset, int size, int usage)
    {
        return ((IBindable<BoundNode>)this).avc(offset, size, usage);
    }

    /// <summary>
    /// A given context is accepted only when its ajk() result equals the one from this variable's
    /// context; otherwise ArgumentException is thrown.
    /// </summary>
    BoundNode IBindable<BoundNode>.avc(AccessContext context)
    {
        Guard.bqp(context, ResourceStrings2.GetString(-1955383588), false);

        if (_Context.ddw().ajk() != context.ajk())
        {
            throw new ArgumentException(ResourceStrings2.GetString(-1955385886));
        }

        return CreateFrom(context);
    }

    IIndexable IIndexable.avc(AccessContext context)
    {
        return ((IBindable<BoundNode>)this).avc(context);
    }

    public void WriteValue(DynamicNode node, object value)
    {
        Guard.bqp(node, ResourceStrings2.GetString(-1955384556), false);

        // Example: with field 5 and value 5, nothing is written or raised; with field 5 and value
        // 7, the write happens first, then both notices get old 5 and new 7. If WriteField throws,
        // neither notice fires.
        object item = ReadField(node);

        if (!Equals(item, value))
        {
            WriteField(node, value);

            OnValueChanged(new nk(item, value));

            node.RaiseItemChanged(this, item, value);
        }
    }

    protected virtual void OnValueChanged(nk args)
    {
        // The local copy keeps a concurrent removal from nulling the handler between the check and
        // the call.
        of handler = _ValueChanged;

        if (handler != null)
        {
            handler(this, args);
        }
    }
    #endregion
}
