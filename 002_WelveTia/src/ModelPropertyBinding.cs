/*
 * Binds a node to a member of a device-backed object found through its parent. Reads and writes
 * are forwarded to that member's device variable, while a local copy of the value is kept. The
 * target is looked up again on each access, so changes to the parent or its members take effect
 * without rebinding.
 */
using System.Diagnostics;

internal class ModelPropertyBinding : CompositeNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoundNode source;

    public ModelPropertyBinding(BoundNode source)
        : base(GetAddress(source))
    {
        Guard.NotNull(source, ResourceStrings2.GetString(-1955385991), false);

        this.source = source;

        if (source is TypedBoundNode typed)
        {
            DataType = typed.GetDataType();
        }
    }

    public BoundNode GetSource()
    {
        return source;
    }

    public override object Value
    {
        get
        {
            if (this.TryGetTarget(out var node, out var variable))
            {
                // A null read from the device falls back to the locally stored value.
                return variable.ReadValue(node) ?? base.Value;
            }
            return base.Value;
        }
        set
        {
            if (this.TryGetTarget(out var node, out var variable))
            {
                variable.WriteValue(node, value);
            }
            // The local value is set even when no target is found, so later reads without a target
            // return it.
            base.Value = value;
        }
    }

    public override object DataType
    {
        set
        {
            base.DataType = value;
        }
    }

    /// <summary>
    /// This is called in the base constructor call, which runs before the constructor body, so it
    /// repeats the null guard.
    /// </summary>
    private static Address2 GetAddress(BoundNode source)
    {
        Guard.NotNull(source, ResourceStrings2.GetString(-1955385991), false);

        return source.Context();
    }

    private bool TryGetTarget(out DynamicNode node, out DeviceVariable variable)
    {
        node = null;
        variable = null;
        // A CompositeNode parent supplies its current Value as the target object, and a TypeNode
        // parent supplies its descriptor. Any other parent gives no target.
        CompositeNode parent = this.GetParent() as CompositeNode;
        if (parent == null)
        {
            if (this.GetParent() is TypeNode typeNode)
            {
                node = typeNode.GetDescriptor();
            }
        }
        else
        {
            node = parent.Value as DynamicNode;
        }
        if (node != null)
        {
            CacheKey key = this.source.Key();
            MemberCollection members = node.Members;
            // The member is matched by the source's key; a missing member means there is no
            // target.
            if (members.Contains(key))
            {
                variable = members[key];
            }
        }
        return node != null && variable != null;
    }
}
