/*
 * The levels of Logger's messages, as bit flags: a message passes when every bit of its level is
 * set in the current level. The bits follow PlcTraceLevel's.
 */
using System;

namespace PlcAccess
{
	[Flags]
	internal enum LogLevel
	{
		Error = 1,
		Warning = 2,
		Info = 4,
		Debug = 8
	}
}
