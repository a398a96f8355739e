/*
 * Provides a placeholder value that occupies an address range but carries no data, and a group
 * node that ties a member to a DynamicPlcObject. NullPlcValue accepts only null and reads null. It
 * writes nothing after checking its device or connection argument, ignores change subscriptions
 * and relocates to new placeholders of the same length. TagGroupBase takes its type from its
 * member. It reads and writes its source object through the matching variable of an owner found
 * via its parent node, falling back to the value stored in its base.
 */
using System;
using WelveTia.Advanced;
using System.ComponentModel;

namespace PlcAccess
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class NullPlcValue : IPlcValue, IChangeNotifier, IHasPlcType, IDescribable, IKeyedValue<IPlcValue>, IRelocatable, ISupportInitialize
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private string description;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcIdentifier name;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcStatus status;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private object tag;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcType type;

		public NullPlcValue(PlcAddress address)
			: this(address, 1)
		{
		}

		public NullPlcValue(PlcAddress address, int count)
			: this()
		{
			// count must be at least 1. The type has code Empty and element type void at the given
			// address.
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			Guard2.EnsureInRange(count, StringResources.GetString(-1445216924), 1, int.MaxValue);
			this.name = (PlcIdentifier)StringResources.GetString(-1445222600);
			this.type = PlcType.Of(PlcTypeCode.Empty, typeof(void), (PlcTarget)address, count);
		}

		/// <summary>
		/// Both public constructors chain here, so a status always exists.
		/// </summary>
		private NullPlcValue()
		{
			this.status = new PlcStatus();
		}

		/// <summary>
		/// Handlers are discarded, so subscribers are never called.
		/// </summary>
		event ChangeHandler IPlcValue.Changed
		{
			add
			{
			}
			remove
			{
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public PlcIdentifier Name
		{
			get
			{
				return this.name;
			}
		}

		PlcStatus IDescribable.Status
		{
			get
			{
				return this.status;
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		public PlcType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Always null; assigned values are dropped.
		/// </summary>
		object IPlcValue.Value
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		/// <summary>
		/// Only validates the argument; nothing is read from the device.
		/// </summary>
		object IPlcValue.GetValue(IDevice device)
		{
			Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
			return null;
		}

		object IPlcValue.GetValue(PlcDeviceConnection connection)
		{
			Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
			return null;
		}

		/// <summary>
		/// Only null passes as a valid type or value.
		/// </summary>
		public bool IsValidType(object value)
		{
			return value == null;
		}

		public bool IsValidValue(object value)
		{
			return value == null;
		}

		/// <summary>
		/// The shorter Relocate overloads pass zeros for the missing offsets and end in the
		/// three-offset form.
		/// </summary>
		public IPlcValue Relocate(int first)
		{
			return this.Relocate(first, 0);
		}

		IRelocatable IRelocatable.Relocate(int first)
		{
			return this.Relocate(first);
		}

		public IPlcValue Relocate(int first, int second)
		{
			return this.Relocate(first, second, 0);
		}

		IRelocatable IRelocatable.Relocate(int first, int second)
		{
			return this.Relocate(first, second);
		}

		public IPlcValue Relocate(int first, int second, int third)
		{
			// Offsets the current start address and keeps the element count, so a 4-element
			// placeholder relocated by (2, 0, 0) gives a new 4-element placeholder at the offset
			// address.
			return new NullPlcValue(this.type.Address.Offset(first, second, third), this.type.Length);
		}

		IRelocatable IRelocatable.Relocate(int first, int second, int third)
		{
			return this.Relocate(first, second, third);
		}

		public IPlcValue Relocate(PlcAddress address)
		{
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			return new NullPlcValue(address, this.type.Length);
		}

		IRelocatable IRelocatable.Relocate(PlcAddress address)
		{
			return this.Relocate(address);
		}

		/// <summary>
		/// Nothing is written; only the argument is checked.
		/// </summary>
		void IPlcValue.SetValue(IDevice device)
		{
			Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
		}

		void IPlcValue.SetValue(IDevice device, object value)
		{
			Guard2.EnsureNotNull(device, StringResources.GetString(-1445220118), false);
		}

		void IPlcValue.SetValue(PlcDeviceConnection connection)
		{
			Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
		}

		void IPlcValue.SetValue(PlcDeviceConnection connection, object value)
		{
			Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
		}

		public override string ToString()
		{
			return StringResources.GetString(-1445219930);
		}

		/// <summary>
		/// Accepts any value without throwing.
		/// </summary>
		public void ValidateValue(object value)
		{
		}
	}
    internal class TagGroupBase : c3
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private IPlcMember member;


        /// <summary>
        /// The base receives the member's type through the static GetMemberType. That method checks
        /// member for null itself, because it runs before this constructor's body.
        /// </summary>
        public TagGroupBase(IPlcMember member) : base(TagGroupBase.GetMemberType(member))
        {
            Guard2.EnsureNotNull((object)member, StringResources.GetString(-1445222812), false);
            this.member = member;
            // A ValueMember's value is pushed in as the initial source object.
            ValueMember valueMember = member as ValueMember;
            if (valueMember != null)
            {
                this.SetSourceObject(valueMember.zn3728tzpuhdehrxwqbhjh87nn2vjh3tJBQ());
            }
        }

        public IPlcMember GetMember()
        {
            return this.member;
        }

        public override object GetSourceObject()
        {
            DynamicPlcObject owner = null;
            PlcVariableBase variable = null;
            if (this.TryGetMember(out owner, out variable))
            {
                // If the owner's variable yields null, the object stored in the base is returned
                // instead.
                return variable.ReadValue(owner) ?? base.GetSourceObject();
            }
            return base.GetSourceObject();
        }

        public override void SetSourceObject(object value)
        {
            DynamicPlcObject owner = null;
            PlcVariableBase variable = null;
            if (this.TryGetMember(out owner, out variable))
            {
                // Writes to the owner's variable when one is found, and always stores the value in
                // the base as well so it stays available as the fallback.
                variable.WriteValue(owner, value);
            }
            base.SetSourceObject(value);
        }

        private static PlcType GetMemberType(IPlcMember member)
        {
            Guard2.EnsureNotNull(member, StringResources.GetString(-1445222812), false);
            return member.qqydyys7tmqellxag5hdfhqppelb8mweJBV();
        }
        private bool TryGetMember(out DynamicPlcObject owner, out PlcVariableBase variable)
        {
            owner = null;
            variable = null;
            // The owner comes from a c3 parent's source object, or else from a MemberNode parent's
            // source; any other parent yields no owner.
            c3 parentGroup = this.GetParent() as c3;
            if (parentGroup == null)
            {
                MemberNode memberNode = this.GetParent() as MemberNode;
                if (memberNode != null)
                {
                    owner = memberNode.GetSource();
                }
            }
            else
            {
                owner = (parentGroup.GetSourceObject() as DynamicPlcObject);
            }
            if (owner != null)
            {
                PlcIdentifier memberName = this.member.qqydyys7tmqellxag5hdfhqppelb8mweJBQ();
                TagCollection members = owner.Members;
                // The variable is looked up by the member's name. A missing name leaves it null,
                // and the method returns false.
                if (members.Contains(memberName))
                {
                    variable = members[memberName];
                }
            }
            return owner != null && variable != null;
        }
    }
}
