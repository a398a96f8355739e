/// <summary>
/// Specifies the data type of a value in the controller.
/// </summary>
internal enum PlcDataType
{
	Empty = 0,
	Bool = 1,
	Byte = 2,
	Char = 3,
	Int = 4,
	Word = 5,
	DInt = 6,
	DWord = 7,
	Real = 8,
	Double = 9,
	Date = 10,
	Time = 11,
	TimeOfDay = 12,
	S5Time = 13,
	DateTime = 14,
	String = 15,
	LInt = 16,
	LWord = 17,
	LReal = 18,
	DateTimeLong = 19,
	Object = 100
}

/// <summary>
/// Specifies the family of a controller.
/// </summary>
internal enum PlcFamily
{
	Undefined = -1,
	Logo = 0,
	S7200 = 1,
	S7300_400 = 2,
	S71200 = 3,
	S71500 = 4,
	/// <summary>
	/// S7300 and S7400 use the values 23 and 24 rather than continuing the sequence 0 to 4, and
	/// both are separate from the combined S7300_400 member.
	/// </summary>
	S7300 = 23,
	S7400 = 24
}
