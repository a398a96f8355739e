/*
 * Callback taking an integer code and two native pointers.
 */
using System;

namespace PlcAccess
{
    internal delegate void TransferHandler(int code, IntPtr first, IntPtr second);
}
