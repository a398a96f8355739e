/*
 * Binds one PLC variable to a member of a DynamicPlcObject owner. Reads and writes go through the
 * variable against the owner, and readability, writability and the PLC type come from the
 * variable. When the variable's value type is an object type, the constructor makes sure a nested
 * DynamicPlcObject exists, writes it back through the variable and registers it as children.
 * CreateChild builds further bindings of the same kind for nested members.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
    /// <summary>
    ///   Represents reference as a component property.
    /// </summary>
    ///
    internal class PlcVariableBinding : MemberNode
    {
        /// <summary>
        /// The bound variable, assigned once in the constructor after its null check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcVariableBase reference;

        /// <summary>
        ///   Initializes a new instance of the class.
        /// </summary>
        ///
        /// <param name="owner">The entity that declares this member.</param>
        /// <param name="reference">The reference to encompass.</param>
        ///
        public PlcVariableBinding(DynamicPlcObject owner, PlcVariableBase reference)
            : base(owner)
        {
            Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);

            // Assigned before the object-type step because GetSourceObject, GetPlcType and
            // SetSourceObject below all read it.
            this.reference = reference;

            // For object-typed variables, the owner's current value is reused when it is a
            // DynamicPlcObject; otherwise one is created from the PLC type. Writing that entity
            // back means later reads through the variable return the same entity whose members
            // were added as children.
            if (reference.GetValueType().TypeCode == PlcTypeCode.Object)
            {
                var entity = this.GetSourceObject() as DynamicPlcObject;
                if (entity == null)
                    entity = this.GetPlcType().CreateEntity() as DynamicPlcObject;
                if (entity != null)
                {
                    this.SetSourceObject(entity);
                    this.AddChildren(entity);
                }
            }
        }

        /// <summary>
        ///   Gets a value whether this member can be read from a device.
        /// </summary>
        ///
        [SpecialName]
        public override bool CanRead()
        {
            return this.reference.GetReadable();
        }

        /// <summary>
        ///   Gets a value whether this member can be written to a device.
        /// </summary>
        ///
        [SpecialName]
        public override bool CanWrite()
        {
            return this.reference.GetWritable();
        }

        /// <summary>
        ///   The underlying reference.
        /// </summary>
        ///
        public new PlcVariableBase GetSource()
        {
            return this.reference;
        }

        [SpecialName]
        public override PlcType GetPlcType()
        {
            return this.reference.GetValueType();
        }

        /// <summary>
        ///   Gets the value of the member from the owner.
        /// </summary>
        ///
        [SpecialName]
        public override object GetSourceObject()
        {
            return this.reference.ReadValue(base.GetSource());
        }

        /// <summary>
        ///   Sets the value of the member at the owner.
        /// </summary>
        ///
        [SpecialName]
        public override void SetSourceObject(object value)
        {
            this.reference.WriteValue(base.GetSource(), value);
        }

        /// <summary>
        ///   Associates event handlers in the specified entity with
        ///   the events of this reference.
        /// </summary>
        ///
        protected override void AddChildren(DynamicPlcObject entity)
        {
            // Skips registration when the entity is the object returned by base.GetSource(), so
            // that object is never added as a child of itself.
            if ((object)entity != (object)base.GetSource())
                base.AddChildren(entity);
        }

        /// <summary>
        ///   Returns a new instance of this class with the specified 'owner'.
        /// </summary>
        ///
        protected override DataNode CreateChild(DynamicPlcObject owner, PlcVariableBase reference)
        {
            // Both arguments are checked here before the new binding's constructor runs its own
            // reference check and object-type set-up.
            Guard2.EnsureNotNull(owner, StringResources.GetString(-1445220238), false);
            Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);

            return new PlcVariableBinding(owner, reference);
        }
    }
}
