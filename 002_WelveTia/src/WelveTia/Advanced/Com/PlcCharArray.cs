/*
 * Exposes a controller character array to COM clients as an array of strings, one string per char.
 * Whole-array reads map the CharArrayValueHandle's char[] through ValueConverter.CharsToStrings.
 * Whole-array writes map string[] back with StringsToChars before handing it to a connection or
 * device. Single elements are read and written in the array GetInitialValue returns, and element
 * wrappers come back as PlcChar objects over CharTag.
 */
using Welrator.Advanced;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcCharArray")]
[Guid("95EA5DE1-58C7-4F7F-BC1B-DFF14F777431")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC array of String values (in the PLC an ARRAY OF CHAR) at an address.")]
public class PlcCharArray : PlcArray, IPlcCharArray
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CharArrayValueHandle charArray;
	#endregion

	#region Constructors
	internal PlcCharArray(string address, int elementCount): this(new CharArrayValueHandle((PlcValue2)address, elementCount)) {}
	internal PlcCharArray(string address, char[] values): this(new CharArrayValueHandle((PlcValue2)address, values)) {}
	private PlcCharArray(CharArrayValueHandle charArray): base(charArray) => this.charArray = charArray;
	#endregion

	#region Public Properties
	public object Value
	{
		get => ValueConverter.CharsToStrings(charArray.GetInitialValue());
		// ToRawValue's result must be a char[] or null, or the cast throws InvalidCastException.
		set => charArray.StoreValue((char[]?)ToRawValue(value));
	}
	#endregion

	#region Public Methods
	public new PlcChar GetElement(int index) => (PlcChar)base.GetElement(index);
	public string GetValue(int index) => ValueConverter.CharToString(charArray.GetInitialValue()[index]);
	public string[] GetValueUsingConnection(PlcDeviceConnection connection) => ValueConverter.CharsToStrings(charArray.GetValue(connection.InnerConnection()));
	public string[] GetValueUsingDevice(PlcDevice device) => ValueConverter.CharsToStrings(charArray.GetValue((IPlcDevice2)device.GetWelratorDevice()));
	/// <summary>
	/// Only the char that FirstChar produces is stored at the index, and an index outside the array
	/// throws.
	/// </summary>
	public void SetValue(int index, string value) => charArray.GetInitialValue()[index] = ValueConverter.FirstChar(value);
	/// <summary>
	/// The ref array is converted with StringsToChars and never reassigned, so the caller's
	/// string[] reference is unchanged.
	/// </summary>
	public void SetValueUsingConnection(PlcDeviceConnection connection, ref string[] value) => charArray.SetValueOnConnection(connection.InnerConnection(), ValueConverter.StringsToChars(value));
	public void SetValueUsingDevice(PlcDevice device, ref string[] value) => charArray.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), ValueConverter.StringsToChars(value));
	#endregion

	#region Private Methods
	/// <summary>
	/// Maps null and single strings to one char through FirstChar, the same way PlcChar.ToRawValue
	/// does. Other values go to the base method.
	/// </summary>
	internal override object ToElementValue(object value) => value switch
	{
		null => ValueConverter.FirstChar(null),
		string stringValue => ValueConverter.FirstChar(stringValue),
		_ => base.ToElementValue(value)
	};
	internal override PlcValue CreateElement(IPlcVariable defaultArrayElement) => new PlcChar((CharTag)defaultArrayElement);
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlockValue) => new PlcCharArray((CharArrayValueHandle)defaultStatementBlockValue);
	#endregion
}
