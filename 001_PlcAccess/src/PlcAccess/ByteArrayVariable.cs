/*
 * A byte-array controller variable whose type is built from a size, optionally at an address.
 * Relocation and type change produce new instances that keep the scope and the name; no value is
 * passed to the new instance.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class ByteArrayVariable : PlcArray2<byte>
	{
		public ByteArrayVariable(PlcIdentifier name, int size) : this(PlcByteArrayType.Of(size), name) {}

		public ByteArrayVariable(PlcTarget address, PlcIdentifier name, int size) : this(PlcByteArrayType.Of(address, size), name) {}

		public ByteArrayVariable(PlcByteArrayType type, PlcIdentifier name) : base(type, name) {}

		public override IPlcMember RelocateOperand(PlcTarget address)
		{
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445216937), false);
			// An absolute type is returned unchanged, so only relative variables are moved to the
			// given address.
			if (DataType().IsAbsolute)
			{
				return this;
			}
			ByteArrayVariable result = new ByteArrayVariable((PlcByteArrayType)DataType().MakeAbsoluteType(address), Scope());
			result.SetName(Name());
			return result;
		}

		protected override PlcVariable3 CreateVariable(PlcType type)
		{
			ByteArrayVariable result = new ByteArrayVariable((PlcByteArrayType)type, Scope());
			result.SetName(Name());
			return result;
		}
    }
}
