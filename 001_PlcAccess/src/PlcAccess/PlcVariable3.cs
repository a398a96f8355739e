/*
 * Abstract base for a controller variable bound to a data type and a scope, with an optional name
 * set afterwards. Every relocation overload ends in Relocate on the stored type, which hands the
 * moved type to the subclass's CreateVariable. Relocation therefore yields a new variable and
 * never reassigns this instance's fields.
 */
namespace PlcAccess {
	using System;
	using WelveTia.Advanced;
	internal abstract class PlcVariable3 : IPlcMember, IRelocatable<IPlcMember>, IRelocatable {

		PlcIdentifier scope;

		PlcType type;

		string name;

		public abstract IPlcMember RelocateOperand(PlcTarget target);

		protected abstract PlcVariable3 CreateVariable(PlcType type);

		protected PlcVariable3(PlcType type, PlcIdentifier scope) {
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
			Guard2.EnsureNotNull(scope, StringResources.GetString(-1445222829), false);
			// A type code of None is rejected after the null checks, so every instance has a
			// concrete type.
			if (type.TypeCode == PlcTypeCode.None) {
				throw new ArgumentException(LocalizedStrings.GetTextNine());
			}
			this.type = type;
			this.scope = scope;
		}

		public PlcIdentifier Scope() {
			return scope;
		}

		public PlcType DataType() {
			return type;
		}

		public string Name() {
			return name;
		}

		public void SetName(string name) {
			this.name = name;
		}

		/// <summary>
		/// Shorter overloads fill the missing byte and bit numbers with 0, so Relocate(5) equals
		/// Relocate(5, 0, 0).
		/// </summary>
		public IPlcMember Relocate(int operandNumber) {
			return Relocate(operandNumber, 0);
		}


		IRelocatable IRelocatable.Relocate(int operandNumber) {
			return Relocate(operandNumber);
		}

		public IPlcMember Relocate(int operandNumber, int byteNumber) {
			return Relocate(operandNumber, byteNumber, 0);
		}


		IRelocatable IRelocatable.Relocate(int operandNumber, int byteNumber) {
			return Relocate(operandNumber, byteNumber);
		}

		public IPlcMember Relocate(int operandNumber, int byteNumber, int bitNumber) {
			return CreateVariable(type.Relocate(operandNumber, byteNumber, bitNumber));
		}


		IRelocatable IRelocatable.Relocate(int operandNumber, int byteNumber, int bitNumber) {
			return Relocate(operandNumber, byteNumber, bitNumber);
		}

		public IPlcMember Relocate(PlcAddress address) {
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			return CreateVariable(type.Relocate(address));
		}


		IRelocatable IRelocatable.Relocate(PlcAddress address) {
			return Relocate(address);
		}

		public override string ToString() {
			// When the type's name equals the scope, the short Identity form is printed; otherwise
			// the type's full ToString is used.
			if (DataType().Name == Scope()) {
				return string.Format(StringResources.GetString(-1445217057), DataType().Identity, Scope());
			}
			return string.Format(StringResources.GetString(-1445217041), DataType().ToString(), Scope());
		}
	}
}
