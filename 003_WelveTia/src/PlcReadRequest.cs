/*
 * Bundles a device connection with the data nodes, types or values to read, and lists the
 * initialization status objects involved. Each constructor fills at most one of the three
 * collections and leaves the others empty. The params overloads cast their arrays to IEnumerable
 * so that they forward to the collection overloads. GetStatuses is a lazy iterator, so the
 * collections are walked only when enumerated, and changes made before then are seen.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

internal sealed class PlcReadRequest
{
    private readonly PlcDeviceConnection connection;

    private readonly IEnumerable<PlcDataNode> nodes;
    private readonly IEnumerable<PlcType> types;
    private readonly IEnumerable<IPlcValue> values;

    public PlcReadRequest(PlcDeviceConnection connection)
    {
        ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);
        this.connection = connection;
        nodes = Array.Empty<PlcDataNode>();
        types = Array.Empty<PlcType>();
        values = Array.Empty<IPlcValue>();
    }

    public PlcReadRequest(PlcDeviceConnection connection, IEnumerable<PlcDataNode> autoBeginRoot) : this(connection)
    {
        ArgumentGuard.ValidateNotNull(autoBeginRoot, nameof(autoBeginRoot), false);
        nodes = autoBeginRoot;
    }

    public PlcReadRequest(PlcDeviceConnection connection, params PlcDataNode[] autoBeginRoot) : this(connection, autoBeginRoot as IEnumerable<PlcDataNode>) { }

    public PlcReadRequest(PlcDeviceConnection connection, IEnumerable<PlcType> autoBeginType) : this(connection)
    {
        ArgumentGuard.ValidateNotNull(autoBeginType, nameof(autoBeginType), false);
        types = autoBeginType;
    }

    public PlcReadRequest(PlcDeviceConnection connection, params PlcType[] autoBeginType) : this(connection, autoBeginType as IEnumerable<PlcType>) { }

    public PlcReadRequest(PlcDeviceConnection connection, IEnumerable<IPlcValue> autoBeginValue) : this(connection)
    {
        ArgumentGuard.ValidateNotNull(autoBeginValue, nameof(autoBeginValue), false);
        values = autoBeginValue;
    }

    public PlcReadRequest(PlcDeviceConnection connection, params IPlcValue[] autoBeginValue) : this(connection, autoBeginValue as IEnumerable<IPlcValue>) { }

    public PlcDeviceConnection GetConnection() => connection;

    public IEnumerable<PlcDataNode> GetNodes() => nodes;

    public IEnumerable<PlcType> GetTypes() => types;

    public IEnumerable<IPlcValue> GetValues() => values;

    /// <summary>
    /// The connection status comes first. For each node, each descendant's status is followed by
    /// the connection's status for that descendant's type. The nodes themselves come next, then the
    /// status of each type, then each value's status and type status, and finally the values. One
    /// node with two descendants and nothing else yields 1 + 4 + 1 = 6 items.
    /// </summary>
    public IEnumerable<ISupportInitialize> GetStatuses()
    {
        yield return connection.Status;

        if (nodes != null)
        {
            foreach (var node in nodes)
            {
                foreach (var child in node.EnumerateDescendants())
                {
                    yield return child.Status;
                    yield return connection.GetStatus(child.Type);
                }
            }

            // Nodes are yielded in a second pass after all the descendant statuses, so the nodes
            // collection is enumerated twice.
            foreach (var node in nodes) yield return node;
        }

        if (types != null)
        {
            foreach (var type in types) yield return connection.GetStatus(type);
        }

        if (values != null)
        {
            foreach (var value in values)
            {
                yield return value.Status;
                yield return connection.GetStatus(value.Type);
            }

            // Like the nodes, the values come after all their statuses, so the values collection
            // is also enumerated twice.
            foreach (var value in values) yield return value;
        }
    }
}
