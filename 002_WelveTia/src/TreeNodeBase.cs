using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

/// <summary>
/// Base class for nodes that form a tree of parents and children.
/// </summary>
internal abstract class TreeNodeBase : OperationResult, ISupportInitialize
{
    #region Fields

    /// <summary>
    /// Null until the first GetChildren call, so HasChildren and Descendants check it for null and
    /// never allocate a list.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NodeList _Children;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TreeNodeBase _Parent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObjectCollection _Dependents;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ErrorStatus _Status;
    #endregion

    #region Properties

    /// <summary>
    /// Derived nodes supply the data type, the value and a way to set the data type.
    /// </summary>
    public abstract Address2 DataType();

    public abstract object Value();

    public abstract void DataType(object value);

    #endregion

    #region Methods

    /// <summary>
    /// Gets whether the node can be read.
    /// </summary>
    /// <remarks>The default value is true.</remarks>
    public virtual bool CanRead()
    {
        return true;
    }

    /// <summary>
    /// Gets whether the node can be written.
    /// </summary>
    /// <remarks>The default value is true.</remarks>
    public virtual bool CanWrite()
    {
        return true;
    }

    /// <summary>
    /// Gets a value indicating whether the node has child nodes.
    /// </summary>
    public bool HasChildren()
    {
        // Reports false both when no list was ever created and when the list is empty, without
        // allocating one.
        return _Children != null && _Children.Count != 0;
    }

    /// <summary>
    /// Gets a value indicating whether the node has dependents.
    /// </summary>
    public bool HasDependents()
    {
        return _Dependents != null && _Dependents.Count != 0;
    }

    /// <summary>
    /// Gets a value indicating whether the status object has been allocated.
    /// </summary>
    public bool HasStatus()
    {
        return _Status != null;
    }

    /// <summary>
    /// Gets the node's child nodes.
    /// </summary>
    /// <remarks>The collection is created on first access.</remarks>
    public NodeList GetChildren()
    {
        if (_Children == null)
        {
            _Children = new NodeList(this);
        }

        return _Children;
    }

    /// <summary>
    /// Gets the node's parent node.
    /// </summary>
    /// <remarks>The default value is null.</remarks>
    public TreeNodeBase GetParent()
    {
        return _Parent;
    }

    /// <summary>
    /// Sets the node's parent node.
    /// </summary>
    /// <param name="value">
    /// The parent node.
    /// </param>
    public void SetParent(TreeNodeBase value)
    {
        // Assigning the current parent again does nothing, so the child list is not touched.
        if (!ReferenceEquals(_Parent, value))
        {
            // The node is detached from its old parent before the new one is assigned, so it sits
            // in at most one child list.
            if (_Parent != null && _Parent._Children != null && _Parent._Children.Contains(this))
            {
                _Parent._Children.Remove(this);
            }

            _Parent = value;

            // GetChildren creates the new parent's list when needed, so the Add below works on a
            // list that exists.
            if (_Parent != null && !_Parent.GetChildren().Contains(this))
            {
                _Parent._Children.Add(this);
            }
        }
    }

    /// <summary>
    /// Gets the node's dependents.
    /// </summary>
    /// <remarks>The collection is created on first access.</remarks>
    public ObjectCollection GetDependents()
    {
        if (_Dependents == null)
        {
            _Dependents = new ObjectCollection();
        }

        return _Dependents;
    }

    /// <summary>
    /// Gets the status object of the node.
    /// </summary>
    public virtual ErrorStatus Status
    {
        get
        {
            // Created lazily; HasStatus lets callers test for a status object without forcing one
            // into existence.
            if (_Status == null)
            {
                _Status = new ErrorStatus();
            }

            return _Status;
        }
    }

    public virtual void BeginInit()
    {
    }

    public virtual void EndInit()
    {
    }

    /// <summary>
    /// Enumerates the node and all of its descendants.
    /// </summary>
    /// <returns>
    /// An enumerable list of nodes.
    /// </returns>
    internal IEnumerable<TreeNodeBase> Descendants()
    {
        yield return this;

        if (HasChildren())
        {
            foreach (TreeNodeBase item in _Children)
            {
                foreach (TreeNodeBase element in item.Descendants())
                {
                    yield return element;
                }
            }
        }
    }

    #endregion
}
