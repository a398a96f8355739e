/*
 * Cancels a token source and swallows the AggregateException that Cancel throws when registered
 * callbacks fail.
 */
using System;
using System.Threading;

internal static class CancellationExtensions
{
	public static void CancelQuietly(this CancellationTokenSource source)
	{
		try
		{
			source.Cancel();
		}
		catch (AggregateException)
		{
		}
	}
}
