/// <summary>
/// How DeviceHandle.Open opens a device; the numbers are passed on as libc's O_* open flags.
/// </summary>
internal enum DeviceOpenMode
{
    ReadOnly = 0,
    WriteOnly = 1,
    ReadWrite = 2,
}
