/*
 * Exposes a single controller character to COM clients as a string. Reads turn the CharTag's char
 * into a string with ValueConverter.CharToString. Writes pass the incoming string through
 * ValueConverter.FirstChar, whose single char is what gets stored. ToRawValue and FromRawValue
 * apply the same conversions when the base class moves values between the COM and raw forms.
 */
using Welrator.Advanced;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcChar")]
[Guid("1AC59C98-59A0-4D03-9AB0-C2BC89160A9E")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC value for a String value (in the PLC a CHAR) at an address.")]
public class PlcChar : PlcValue, IPlcChar
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CharTag charTag;
	#endregion

	#region Constructors
	internal PlcChar(CharTag defComPlcValue): base(defComPlcValue) => charTag = defComPlcValue;
	internal PlcChar(string address, char value): this(new CharTag((PlcValue2)address, value)) {}
	#endregion

	#region Public Properties
	public string Value
	{
		get => ValueConverter.CharToString(charTag.GetInitialValue());
		set => charTag.StoreValue(ValueConverter.FirstChar(value));
	}
	#endregion

	#region Public Methods
	public string GetValueUsingConnection(PlcDeviceConnection connection) => ValueConverter.CharToString(charTag.GetValue(connection.InnerConnection()));
	public string GetValueUsingDevice(PlcDevice device) => ValueConverter.CharToString(charTag.GetValue((IPlcDevice2)device.GetWelratorDevice()));
	public void SetValueUsingConnection(PlcDeviceConnection connection, string value) => charTag.SetValueOnConnection(connection.InnerConnection(), ValueConverter.FirstChar(value));
	public void SetValueUsingDevice(PlcDevice device, string value) => charTag.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), ValueConverter.FirstChar(value));
	#endregion

	#region Private Methods
	/// <summary>
	/// Both null and strings go to FirstChar, so a null from a script is converted here rather than
	/// reaching the base conversion. All other types fall through to base.ToRawValue.
	/// </summary>
	internal override object? ToRawValue(object? value) => value switch
	{
		null => ValueConverter.FirstChar(null),
		string stringValue => ValueConverter.FirstChar(stringValue),
		_ => base.ToRawValue(value)
	};
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlock) => new PlcChar((CharTag)defaultStatementBlock);
	/// <summary>
	/// Only a char is turned into a string; any other value, null included, comes back unchanged.
	/// </summary>
	internal override object? FromRawValue(object? value)
	{
		if (value is char character)
			return ValueConverter.CharToString(character);
		return value;
	}
	#endregion
}
