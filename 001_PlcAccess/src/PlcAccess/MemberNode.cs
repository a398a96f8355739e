/*
 * A tree node for a dynamic PLC object: building it adds one child per member of the object, each
 * made by CreateChild as a binding between the owner and that member. Subclasses can change which
 * children are made by overriding AddChildren or CreateChild.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal class MemberNode : DataNode
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DynamicPlcObject source;

		public MemberNode(DynamicPlcObject source)
		{
			Guard2.EnsureNotNull(source, StringResources.GetString(-1445220238), false);
			this.source = source;
			// This is a virtual call from the constructor, so an override in a subclass runs
			// before that subclass's own constructor body.
			AddChildren(this.source);
		}

		public DynamicPlcObject GetSource()
		{
			return source;
		}

		public override PlcType GetPlcType()
		{
			return source?.Type;
		}

		public override object GetSourceObject()
		{
			return source;
		}

		public override void SetSourceObject(object value)
		{
			// A value of any other type stores null, after which GetPlcType returns null; the
			// existing children are not rebuilt.
			source = value as DynamicPlcObject;
		}

		protected virtual void AddChildren(DynamicPlcObject owner)
		{
			Guard2.EnsureNotNull(owner, StringResources.GetString(-1445220238), false);
			TagCollection members = owner.Members;
			if (members.Count == 0)
			{
				return;
			}
			PlcTagCollection children = GetChildren();
			foreach (PlcVariableBase item in members)
			{
				children.Add(CreateChild(owner, item));
			}
		}

		protected virtual DataNode CreateChild(DynamicPlcObject owner, PlcVariableBase member)
		{
			Guard2.EnsureNotNull(owner, StringResources.GetString(-1445220238), false);
			Guard2.EnsureNotNull(member, StringResources.GetString(-1445222812), false);
			return new PlcVariableBinding(owner, member);
		}
	}
}
