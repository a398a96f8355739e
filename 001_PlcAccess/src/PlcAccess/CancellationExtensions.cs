/*
 * Cancels a source and swallows the AggregateException thrown when registered callbacks fail.
 */
using System;
using System.Threading;
namespace PlcAccess
{
	internal static class CancellationExtensions
	{
		public static void CancelSafely(this CancellationTokenSource source)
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
}
