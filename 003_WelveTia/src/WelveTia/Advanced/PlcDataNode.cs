using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Les autres informations
    /// </summary>
    public abstract class PlcDataNode : IPlcStatusProvider, ISupportInitialize
    {
        /// <summary>
        /// Indique si la lecture est possible
        /// </summary>
        public virtual Boolean CanRead { get { return true; } }

        /// <summary>
        /// Indique si l'écriture est possible
        /// </summary>
        public virtual Boolean CanWrite { get { return true; } }

        /// <summary>
        /// Type
        /// </summary>
        public abstract PlcType Type { get; }

        /// <summary>
        /// Nœuds enfants
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PlcDataNodeCollection? nodes;
        /// <summary>
        /// This reads the field rather than Nodes, so a check never allocates an empty collection.
        /// </summary>
        public Boolean HasNodes { get { return nodes != null && nodes.Count != 0; } }

        /// <summary>
        /// Origine
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PlcDataNode? parent;

        /// <summary>
        /// Sources
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PlcDataNodeSourceCollection? sources;

        /// <summary>
        /// Statut
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PlcStatus? status;
        /// <summary>
        /// This reads the field, so checking does not create a status.
        /// </summary>
        public Boolean HasStatus { get { return status != null; } }

        /// <summary>
        /// Nœuds enfants
        /// </summary>
        public PlcDataNodeCollection Nodes {
            get {
                // The collection is owned by this node, so adding a child through it also sets the
                // child's Parent.
                if (nodes == null) { nodes = new PlcDataNodeCollection(this); }
                return nodes;
            }
        }

        /// <summary>
        /// Origine
        /// </summary>
        public PlcDataNode? Parent {
            get { return parent; }
            set {
                // The equality check ends the recursion with the collection. Its InsertItem sets
                // Parent back to the same value, which then does nothing.
                if (parent != value) {
                    // Removing from the old collection re-enters this setter with null through
                    // RemoveItem. That inner call clears parent, and the assignment below then
                    // overwrites it.
                    if (parent != null && parent.nodes != null && parent.nodes.Contains(this)) {
                        parent.nodes.Remove(this);
                    }

                    parent = value;

                    // Children are keyed by Type. Adding a second child whose Type is already a
                    // key throws ArgumentException, and by then parent is already set.
                    if (parent != null && !parent.Nodes.Contains(this)) {
                        parent.Nodes.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Sources
        /// </summary>
        public Boolean HasSources { get { return sources != null && sources.Count != 0; } }

        /// <summary>
        /// Sources
        /// </summary>
        public PlcDataNodeSourceCollection Sources {
            get {
                // The collection is created on first access and has no owner link.
                if (sources == null) {
                    sources = new PlcDataNodeSourceCollection();
                }

                return sources;
            }
        }

        /// <summary><inheritdoc/></summary>
        public virtual PlcStatus Status {
            get {
                // The status is created on first access. HasStatus stays false until then.
                if (status == null) { status = new PlcStatus(); }
                return status;
            }
        }

        /// <summary>
        /// Valeur de réception
        /// </summary>
        public abstract Object Value { get; set; }

        #region Method

        /// <summary><inheritdoc/></summary>
        public virtual void BeginInit() { }

        /// <summary><inheritdoc/></summary>
        public virtual void EndInit() { }

        /// <summary>
        /// This is a pre-order walk: this node first, then each child's subtree in collection
        /// order. Recursion goes as deep as the tree.
        /// </summary>
        internal IEnumerable<PlcDataNode> EnumerateDescendants() {
            yield return this;

            if (this.HasNodes) {
                // HasNodes has just proved the field is non-null.
                foreach (var item in this.nodes!) {
                    foreach (var node in item.EnumerateDescendants()) {
                        yield return node;
                    }
                }
            }
        }

        #endregion
    }

    #region Collection

    /// <summary>
    /// Représente l'ensemble des informations d'opération du PLC
    /// </summary>
    public class PlcDataNodeCollection : KeyedCollection<PlcType, PlcDataNode>
    {
        /// <summary>
        /// Instancie <see cref="PlcDataNodeCollection"/>
        /// </summary>
        public PlcDataNodeCollection() : base() {}

        /// <summary>
        /// Instancie <see cref="PlcDataNodeCollection"/> avec la référence de la source fournie
        /// </summary>
        public PlcDataNodeCollection(PlcDataNode owner) : this() {
            // An owner is required here. The parameterless constructor leaves owner null, and then
            // Parent links are never touched.
            ArgumentGuard.ValidateNotNull(owner, nameof(owner), false);
            this.owner = owner;
        }

        /// <summary>
        /// Instancie <see cref="PlcDataNodeCollection"/> avec la référence de la liste fournie
        /// </summary>
        public PlcDataNodeCollection(PlcDataNode owner, IEnumerable<PlcDataNode> items) : this(owner) {
            // Each Add goes through InsertItem, so every item gets this owner as Parent.
            foreach (var item in items) this.Add(item);
        }

        /// <summary>
        /// Propriétaire
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PlcDataNode? owner;

        /// <summary>
        /// Propriétaire
        /// </summary>
        public PlcDataNode? Owner { get { return owner; } }

        #region Methode

        /// <summary><inheritdoc/></summary>
        protected override void ClearItems() {

            // Parent links are cleared only when the collection has an owner.
            if (owner != null) {
                for (var i = this.Count - 1; i >= 0; i--) {
                    this.Items[i].Parent = null;
                }
            }

            base.ClearItems();
        }

        /// <summary><inheritdoc/></summary>
        protected override PlcType GetKeyForItem(PlcDataNode item) {
            // The key is the child's Type. A null item throws before the key is read.
            ArgumentGuard.ValidateNotNull(item, "item", false);

            return item.Type;
        }

        /// <summary><inheritdoc/></summary>
        protected override void InsertItem(int index, PlcDataNode item) {
            // The item is inserted before Parent is set, so the Parent setter finds it already
            // present and does not add it a second time.
            base.InsertItem(index, item);
            if (this.owner != null) { item.Parent = this.owner; }
        }

        /// <summary><inheritdoc/></summary>
        protected override void RemoveItem(int index) {
            // The item is read before removal, because afterwards the index no longer refers to
            // it.
            PlcDataNode oldItem = this.Items[index];

            // The item is removed before Parent is cleared, so the setter finds it gone and does
            // not call Remove again.
            base.RemoveItem(index);
            if (this.owner != null) { oldItem.Parent = null; }
        }

        /// <summary><inheritdoc/></summary>
        protected override void SetItem(int index, PlcDataNode item) {
            PlcDataNode oldItem = this.Items[index];
            base.SetItem(index, item);
            if (this.owner != null) { oldItem.Parent = null; }
            if (this.owner != null) { item.Parent = this.owner; }
        }

        #endregion
    }

    /// <summary>
    /// Représente l'ensemble d'informations de configuration sur l'automate PLC
    /// </summary>
    public class PlcDataNodeSourceCollection : Collection<Object>
    {
        /// <summary>
        /// Instancie <see cref="PlcDataNodeSourceCollection"/>
        /// </summary>
        public PlcDataNodeSourceCollection() : base() { }
        /// <summary>
        /// Instancie <see cref="PlcDataNodeSourceCollection"/> avec la liste d'origine fournie
        /// </summary>
        public PlcDataNodeSourceCollection(IList<Object> list) : base(list) { }
    }

    #endregion
}
