/// <summary>
/// Holds numeric codes for value data types and device families. DataType runs from 0 to 19, with
/// Object set apart at 100; DeviceType jumps from 4 to 23.
/// </summary>
internal enum DataType {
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
    Object = 100,
}

internal enum DeviceType {
    Logo = 0,
    S7200 = 1,
    S7300_400 = 2,
    S71200 = 3,
    S71500 = 4,
    S7300 = 23,
    S7400 = 24,
}
