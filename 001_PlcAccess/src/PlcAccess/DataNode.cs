/*
 * Defines the base of a tree of data nodes, each with an optional parent, child collection, extras
 * and status. Children, extras and status are created only on first request, and the Has methods
 * check them without creating them. SetParent keeps both sides of a parent link in step by
 * removing the node from its old parent's children and adding it to the new parent's. Subclasses
 * supply the type and the source object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal abstract class DataNode : IDescribable, ISupportInitialize
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcTagCollection children;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private DataNode parent;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private dK extras;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcStatus status;

		public abstract WelveTia.Advanced.PlcType GetPlcType();

		public abstract object GetSourceObject();

		public abstract void SetSourceObject(object value);

		protected DataNode()
		{
		}

		public virtual bool CanRead()
		{
			return true;
		}

		public virtual bool CanWrite()
		{
			return true;
		}

		public bool HasChildren()
		{
			return this.children != null && this.children.Count != 0;
		}

		public bool HasExtras()
		{
			return this.extras != null && this.extras.Count != 0;
		}

		public bool HasStatus()
		{
			return this.status != null;
		}

		public PlcTagCollection GetChildren()
		{
			if (this.children == null)
			{
				// The new collection is given this node as its owner.
				this.children = new PlcTagCollection(this);
			}
			return this.children;
		}

		public DataNode GetParent()
		{
			return this.parent;
		}

		/// <summary>
		/// Does nothing when the parent is the same object. Otherwise the node is moved from the
		/// old parent's children to the new parent's, and Contains prevents adding it twice.
		/// </summary>
		public void SetParent(DataNode value)
		{
			if ((object)this.parent != (object)value)
			{
				if (this.parent != null && this.parent.children.Contains(this))
				{
					this.parent.children.Remove(this);
				}
				this.parent = value;
				if (this.parent != null && !this.parent.GetChildren().Contains(this))
				{
					this.parent.children.Add(this);
				}
			}
		}

		public dK GetExtras()
		{
			if (this.extras == null)
			{
				this.extras = new dK();
			}
			return this.extras;
		}

		public virtual PlcStatus Status
		{
			get
			{
				if (this.status == null)
				{
					this.status = new PlcStatus();
				}
				return this.status;
			}
		}

		public virtual void BeginInit()
		{
		}

		public virtual void EndInit()
		{
		}

		/// <summary>
		/// Lazy depth-first pre-order walk: a root with children A and B, where A has child A1,
		/// yields root, A, A1, B. Nodes are produced only as the enumeration proceeds.
		/// </summary>
		internal IEnumerable<DataNode> GetSelfAndDescendants()
		{
			yield return this;
			if (!this.HasChildren())
			{
				yield break;
			}
			foreach (DataNode child in this.children)
			{
				foreach (DataNode descendant in child.GetSelfAndDescendants())
				{
					yield return descendant;
				}
			}
		}
	}
}
