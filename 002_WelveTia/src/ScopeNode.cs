/*
 * Forms the base node of a variable tree: each node may have a parent, a child collection owned by
 * the node, attachments and a status object. The child collection, the attachments and the status
 * are each created on first request. Derived types supply the data type and how the value is read
 * and written. SetParentNode keeps both sides of the link in step by taking the node out of the
 * old parent's child list and adding it to the new one's.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Diagnostics;

internal abstract partial class ScopeNode: IHasStatus, ISupportInitialize
{
	#region Fields, private

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OwnedItemCollection _mChilds;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ScopeNode _mParent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AttachmentCollection _mAttachments;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OperationStatus _mStatus;

	#endregion // Fields, private

	#region Construction

	protected ScopeNode()
	{
	}

	#endregion // Construction

	#region Methods, abstract

	public abstract PlcTag GetDataType();

	public abstract object GetValue();

	public abstract void SetValue(object aValue);

	#endregion // Methods, abstract

	#region Methods

	public virtual bool IsEnabled()
		=> true;

	public virtual bool IsVisible()
		=> true;

	/// <summary>
	/// Test, ob Liste der Childs gefüllt ist.
	/// </summary>
	public bool HasChildNodes()
		=> _mChilds != null && _mChilds.Count > 0;

	/// <summary>
	/// Test, ob Anhänge vorhanden sind.
	/// </summary>
	public bool HasAttachments()
		=> _mAttachments != null && _mAttachments.Count != 0;

	/// <summary>
	/// Test, ob Status-Objekt vorhanden.
	/// </summary>
	public bool HasStatusInfo()
		=> _mStatus != null;

	/// <summary>
	/// Service-Methode implementiert den Zugriff auf alle Child-Objekte.
	/// </summary>
	public OwnedItemCollection GetChildNodes()
	{
		// HasChildNodes reads the field directly, so it reports false until this first call has
		// created the collection and a child has been added.
		if (_mChilds == null)
		{
			_mChilds = new OwnedItemCollection(this);
		}

		return _mChilds;
	}

	/// <summary>
	/// Service-Methode liefert Parent-Objekt.
	/// </summary>
	public ScopeNode GetParentNode()
		=> _mParent;

	/// <summary>
	/// Ordnet aktuellem Objekt Parent zu.
	/// </summary>
	public void SetParentNode(ScopeNode aValue)
	{
		// Assigning the current parent again does nothing, so a node is never added twice to the
		// same child list.
		if (!ReferenceEquals(_mParent, aValue))
		{
			if (_mParent != null)
			{
				if (_mParent._mChilds.Contains(this))
				{
					_mParent._mChilds.Remove(this);
				}
			}

			// The field is set before the node is added, so after the add the new parent's list
			// and this field agree.
			_mParent = aValue;

			if (_mParent != null)
			{
				if (!_mParent.GetChildNodes().Contains(this))
				{
					_mParent.GetChildNodes().Add(this);
				}
			}
		}
	}

	/// <summary>
	/// Service-Methode liefert die Anhänge.
	/// </summary>
	public AttachmentCollection GetAttachments()
	{
		if (_mAttachments == null)
		{
			_mAttachments = new AttachmentCollection();
		}

		return _mAttachments;
	}

	public virtual void BeginInit()
	{
	}

	public virtual void EndInit()
	{
	}

	#endregion // Methods

	#region Properties

	public virtual OperationStatus Status
	{
		get
		{
			// HasStatusInfo turns true only after Status has been read once.
			if (_mStatus == null)
			{
				_mStatus = new OperationStatus();
			}

			return _mStatus;
		}
	}

	#endregion // Properties
}
