/*
 * Holds one char controller variable and moves it over a device connection, with ReadFromDevice
 * and WriteToDevice keeping Value equal to what last crossed it. Constructors given a target
 * derive the type through PlcCharType.Of, and those given no value start at '\0'.
 */
using WelveTia.Advanced;
using System;

namespace PlcAccess
{
	internal sealed class PlcCharVariable: PlcVariable<char>
	{
		public PlcCharVariable(PlcTarget target): this(target, '\0') {}

		public PlcCharVariable(PlcCharType type): this(type, '\0') {}

		public PlcCharVariable(PlcTarget target, char value): this(PlcCharType.Of(target), value) {}

		public PlcCharVariable(PlcCharType type, char value): base(type, value) {}

		public PlcCharVariable(PlcTarget target, PlcIdentifier name): this(target, name, '\0') {}

		public PlcCharVariable(PlcCharType type, PlcIdentifier name): this(type, name, '\0') {}

		public PlcCharVariable(PlcTarget target, PlcIdentifier name, char value): this(PlcCharType.Of(target), name, value) {}

		public PlcCharVariable(PlcCharType type, PlcIdentifier name, char value): base(type, name, value) {}

		/// <summary>
		/// Wraps the value on both sides with the same resource string, then formats with
		/// Type.Identity when the type's name equals the variable's name, or with the full
		/// Type.ToString() otherwise.
		/// </summary>
		public override string ToString() {
			string text = Value.ToString();
			if(text == null)
				text = StringResources.GetString(-1445219930);
			else
				text = StringResources.GetString(-1445216876) + text + StringResources.GetString(-1445216876);
			if(Type.Name == Name)
				return string.Format(StringResources.GetString(-1445216868), Type.Identity, Name, text);
			return string.Format(StringResources.GetString(-1445216854), Type.ToString(), Name, text);
		}

		protected override char ReadFromDevice(PlcDeviceConnection connection) {
			Value = connection.ReadChar((PlcCharType)(object)Type);
			return Value;
		}
		protected override IPlcValue CreateRelocated(PlcAddress address) => new PlcCharVariable((PlcTarget)address, Name, Value);
		/// <summary>
		/// Value is set only after WriteChar returns, so a write that throws leaves the old value
		/// in place.
		/// </summary>
		protected override void WriteToDevice(PlcDeviceConnection connection, char value) {
			connection.WriteChar((PlcCharType)(object)Type, value);
			Value = value;
		}
	}
}
