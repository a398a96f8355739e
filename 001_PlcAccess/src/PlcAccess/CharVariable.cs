/*
 * A character controller tag whose value defaults to '\0' and whose type defaults to
 * PlcCharType.Relative when no address is given. RelocateOperand turns a relative tag into one
 * with an absolute type at the given address, and CreateVariable rebuilds the tag for another
 * type; both carry over the scope, the current value and the name.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class CharVariable : PlcTag<char>
	{
		public CharVariable(PlcIdentifier name) : this(name, '\0') {}

		public CharVariable(PlcIdentifier name, char value) : this(PlcCharType.Relative, name, value) {}

		public CharVariable(PlcTarget address, PlcIdentifier name) : this(PlcCharType.Of(address), name) {}

		public CharVariable(PlcTarget address, PlcIdentifier name, char value) : this(PlcCharType.Of(address), name, value) {}

		public CharVariable(PlcCharType type, PlcIdentifier name) : this(type, name, '\0') {}

		public CharVariable(PlcCharType type, PlcIdentifier name, char value) : base(type, name, value) {}

		public override IPlcMember RelocateOperand(PlcTarget address)
		{
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445216937), false);
			// An already absolute tag is returned as is, so relocating it again keeps its first
			// address.
			if (DataType().IsAbsolute)
			{
				return this;
			}
			CharVariable result = new CharVariable((PlcCharType)DataType().MakeAbsoluteType(address), Scope(), this.GetValue());
			// The constructor receives Scope() as its identifier, so Name() has to be copied
			// separately or the copy would lose it.
			result.SetName(Name());
			return result;
		}

		public override string ToString()
		{
			string str = this.GetValue().ToString();
			if (str == null)
			{
				str = StringResources.GetString(-1445219930);
			}
			else
			{
				str = StringResources.GetString(-1445216876) + str + StringResources.GetString(-1445216876);
			}
			// The format is chosen by whether the type's name equals Scope(): the first form uses
			// the type's Identity, the second the type's full ToString.
			if (DataType().Name == Scope())
			{
				return string.Format(StringResources.GetString(-1445216868), DataType().Identity, Scope(), str);
			}
			return string.Format(StringResources.GetString(-1445216854), DataType().ToString(), Scope(), str);
		}

		protected override PlcVariable3 CreateVariable(PlcType type)
		{
			// Same carry-over as RelocateOperand, but the type is taken as given instead of being
			// made absolute.
			CharVariable result = new CharVariable((PlcCharType)type, Scope(), this.GetValue());
			result.SetName(Name());
			return result;
		}
    }
}
