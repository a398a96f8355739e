/*
 * Builds object-typed bindings whose values are DynamicNode instances. Every Create overload ends
 * in one of three ddw calls with DataType.Object and typeof(DynamicNode). Array overloads forward
 * their nodes as IEnumerable, and the address-and-rule overload passes an empty node list.
 */
using System;
using System.Collections.Generic;

internal sealed class ObjectBinding : Address2
{
    internal ObjectBinding(ExpressionHost e) : base(e) { }

    public override object NewInstance()
    {
        // When ddy reports DynamicNode, a fresh DynamicNode is created directly, and any other
        // type falls back to the base construction.
        if (this.ddy() == typeof(DynamicNode))
        {
            return new DynamicNode();
        }

        return base.NewInstance();
    }

    public static ObjectBinding Create(AlignmentRule e, BoundNode[] @as) => Create(e, (IEnumerable<BoundNode>)@as);

    public static ObjectBinding Create(Address e, AlignmentRule @as) => Create(e, @as, Array.Empty<BoundNode>());

    public static ObjectBinding Create(Address e, AlignmentRule @as, BoundNode[] by) => Create(e, @as, (IEnumerable<BoundNode>)by);

    public static ObjectBinding Create(Address e, CacheKey @as, AlignmentRule by, BoundNode[] @do) => Create(e, @as, by, (IEnumerable<BoundNode>)@do);

    public static ObjectBinding Create(Address e, CacheKey @as, AlignmentRule by, IEnumerable<BoundNode> @do) => (ObjectBinding)ddw(DataType.Object, typeof(DynamicNode), e, @as, by, @do);

    public static ObjectBinding Create(AlignmentRule e, IEnumerable<BoundNode> @as) => (ObjectBinding)ddw(DataType.Object, typeof(DynamicNode), e, @as);

    public static ObjectBinding Create(Address e, AlignmentRule @as, IEnumerable<BoundNode> by) => (ObjectBinding)ddw(DataType.Object, typeof(DynamicNode), e, @as, by);

    /// <summary>
    /// The view wraps this binding in a DynamicNode.
    /// </summary>
    public override IDescriptor CreateView() => new DynamicNode(this);
}
