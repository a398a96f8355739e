/*
 * Options of a device's connection; the COM device options cast to it by number.
 */
using System;

[Flags]
internal enum ConnectionOptions
{
    Default = 0,
    CompactLayout = 0x1 << 0
}
