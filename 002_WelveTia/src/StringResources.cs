/*
 * StringResources, moved out of SyleTix.Advanced.Com.cs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welrator.Advanced;

internal static class StringResources
{
	public static string GetFirstText()
	{
		return StringTable.GetString(1156718988);
	}

	public static string GetSecondText()
	{
		return StringTable.GetString(1156735453);
	}
}
