/*
 * A string variable whose text is never longer than the length of its string type. Constructors
 * that take a target work out that length with ClampLength and create the type. The type-based
 * constructors and the Value setter then cut any longer text to that length. Device reads and
 * writes use the connection's string calls and store the result through the same setter.
 */
namespace PlcAccess {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using WelveTia.Advanced;
	internal sealed class PlcString : PlcVariable<string>, IEnumerable<char>, IEnumerable {

		public PlcString(PlcStringType type)
			: this(type, string.Empty) {
		}

		public PlcString(PlcTarget target, int length)
			: this(target, string.Empty, length) {
		}

		public PlcString(PlcTarget target, string value)
			: this(target, value, (value ?? string.Empty).Length) {
		}

		public PlcString(PlcStringType type, string value)
			: base(type, value) {
			// The base stores the full value first and it is shortened here. For example, length 5
			// with text ABCDEFG keeps ABCDE.
			if (value != null && value.Length > base.Type.Length) {
				base.Value = value.Substring(0, base.Type.Length);
			}
		}

		public PlcString(PlcTarget target, string value, int length)
			: this(PlcStringType.Of(target, ClampLength(value, length)), value) {
		}

		public PlcString(PlcStringType type, PlcIdentifier name)
			: this(type, name, string.Empty) {
		}

		public PlcString(PlcTarget target, PlcIdentifier name, int length)
			: this(target, name, string.Empty, length) {
		}

		public PlcString(PlcTarget target, PlcIdentifier name, string value)
			: this(target, name, value, (value ?? string.Empty).Length) {
		}

		public PlcString(PlcStringType type, PlcIdentifier name, string value)
			: base(type, name, value) {
			if (value != null && value.Length > base.Type.Length) {
				base.Value = value.Substring(0, base.Type.Length);
			}
		}

		public PlcString(PlcTarget target, PlcIdentifier name, string value, int length)
			: this(PlcStringType.Of(target, ClampLength(value, length)), name, value ?? string.Empty) {
		}

		public int GetLength() {
			return base.Type.Length;
		}

		public override string Value {
			get {
				return base.Value;
			}
			set {
				// Unlike the constructors, the setter rejects null.
				Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
				if (value.Length > base.Type.Length) {
					value = value.Substring(0, base.Type.Length);
				}
				base.Value = value;
			}
		}

		[IndexerName("Chars")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public char this[int index] {
			get {
				// The guard checks against the declared length, so an index past the current text
				// is refused separately.
				Guard2.EnsureInRange<int>(index, StringResources.GetString(-1445217027), 0, base.Type.Length);
				if (index >= Value.Length) {
					throw new ArgumentOutOfRangeException("index");
				}
				return Value[index];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return Value.GetEnumerator();
		}

		public IEnumerator<char> GetEnumerator() {
			return Value.GetEnumerator();
		}

		public override string ToString() {
			string text = Value;
			// Null text gets a placeholder; other text is wrapped in the same resource string on
			// both sides.
			if (text == null) {
				text = StringResources.GetString(-1445219930);
			} else {
				text = StringResources.GetString(-1445220599) + text + StringResources.GetString(-1445220599);
			}
			if (base.Type.Name == Name) {
				return string.Format(StringResources.GetString(-1445216868), base.Type.Identity, Name, text);
			}
			return string.Format(StringResources.GetString(-1445216854), base.Type.ToString(), Name, text);
		}

		internal static Int32 ClampLength(String value, Int32 length) {
			// A length of 0 means the length is derived: null text gives 254, non-empty text gives
			// its own length, and empty text also ends at 254. For example, (ABC, 0) gives 3 and
			// (null, 0) gives 254.
			Guard2.EnsureInRange<int>(length, StringResources.GetString(-1445216924), 0, 254);
			if (length == 0) {
				if (value == null) {
					length = 254;
				} else if (value.Length > 0) {
					length = value.Length;
				}
			}
			if (length == 0 || length > 254) {
				length = 254;
			}
			return length;
		}

		protected override string ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection) {
			Value = connection.ReadString((PlcStringType)base.Type);
			return Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address) {
			return new PlcString((PlcTarget)address, Name, Value, base.Type.Length);
		}

		protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection connection, System.String value) {
			connection.WriteString((PlcStringType)base.Type, value);
			// The cached Value changes only after the write returns, so a failed write leaves it
			// untouched. It is stored through the truncating setter.
			Value = value;
		}
	}
}
