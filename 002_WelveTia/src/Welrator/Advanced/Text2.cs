/*
 * Holds a PLC string bound to a StringDomain whose length caps the text. Address-based
 * constructors get that length from ResolveLength. The constructors and the Value setter cut
 * longer text to it. Reads and writes go through a PlcDeviceConnection and then refresh Value, and
 * the text can be indexed and enumerated by character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Welrator.Advanced;

internal sealed class Text2 : PlcTypedValue<string>, IEnumerable, IEnumerable<char> {
	public Text2(StringDomain domain) : this(domain,string.Empty) {
	}
	public Text2(Address address,int length) : this(address,string.Empty,length) {
	}
	/// <summary>
	/// Length comes from the text itself, so null or empty text gives 0, which ResolveLength turns
	/// into 254.
	/// </summary>
	public Text2(Address address,string value) : this(address,value,(value ?? string.Empty).Length) {
	}
	public Text2(StringDomain domain,string value) : base(domain,value) {
		if (value != null && value.Length > Type.GetLength()) {
			Value = value.Substring(0,Type.GetLength());
		}
	}
	public Text2(Address address,string value,int length) : this(StringDomain.Create(address,ResolveLength(value,length)),value) {
	}
	public Text2(StringDomain domain,CacheKey key) : this(domain,key,string.Empty) {
	}
	public Text2(Address address,CacheKey key,int length) : this(address,key,string.Empty,length) {
	}
	public Text2(Address address,CacheKey key,string value) : this(address,key,value,(value ?? string.Empty).Length) {
	}
	public Text2(StringDomain domain,CacheKey key,string value) : base(domain,key,value) {
		if (value != null && value.Length > Type.GetLength()) {
			Value = value.Substring(0,Type.GetLength());
		}
	}
	public Text2(Address address,CacheKey key,string value,int length) : this(StringDomain.Create(address,ResolveLength(value,length)),key,value ?? string.Empty) {
	}
	public int GetMaxLength() {
		return Type.GetLength();
	}
	public override string Value {
		get {
			return base.Value;
		}
		set {
			Guard.NotNull(value,ResourceStrings2.GetString(-1955382219),false);
			// Longer text is cut to the domain length, so with length 5, "abcdefgh" becomes
			// "abcde".
			if (value.Length > Type.GetLength()) {
				value = value.Substring(0,Type.GetLength());
			}
			base.Value = value;
		}
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public char this[int index] {
		get {
			// The index is checked against the current text length, not the configured length.
			Guard.InRange(index,ResourceStrings2.GetString(-1955384226),0,Value.Length - 1);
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
		text = ((text == null) ? ResourceStrings2.GetString(-1955383854) : (ResourceStrings2.GetString(-1955388791) + text + ResourceStrings2.GetString(-1955388791)));
		// When the type's name equals this value's name, the short type form is used instead of
		// the full type.
		if (Type.Name == Name) {
			return string.Format(ResourceStrings2.GetString(-1955384001),Type.ToShortString(),Name,text);
		}
		return string.Format(ResourceStrings2.GetString(-1955384027),Type,Name,text);
	}
	/// <summary>
	/// Picks the string length: a length of 0 means use the text's length, or 254 when the text is
	/// null or empty. For example, ("abc",0) gives 3, (null,0) gives 254 and ("abc",10) gives 10.
	/// </summary>
	internal static int ResolveLength(string value,int length) {
		Guard.InRange(length,ResourceStrings2.GetString(-1955386839),0,254);
		if (length == 0) {
			if (value == null) {
				length = 254;
			}
			else if (value.Length > 0) {
				length = value.Length;
			}
		}
		if (length == 0 || length > 254) {
			length = 254;
		}
		return length;
	}
	protected override string ReadFrom(PlcDeviceConnection connection) {
		// The read result passes through the Value setter, so it is truncated before it is
		// returned.
		Value = connection.ReadString((StringDomain)Type);
		return Value;
	}
	protected override NativeValueBase CreateInstance(AccessContext context) {
		// The copy keeps the current text and length but is bound to the address taken from the
		// context.
		return new Text2((Address)context,Name,Value,Type.GetLength());
	}
	protected override void WriteTo(PlcDeviceConnection connection,string value) {
		connection.WriteString((StringDomain)Type,value);
		// The cached Value changes only after WriteString returns, and it goes through the
		// setter's truncation.
		Value = value;
	}
}
