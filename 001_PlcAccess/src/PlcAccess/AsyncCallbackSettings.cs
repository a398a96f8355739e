/*
 * Holds an on/off flag and an async handler that takes a CancellationToken, with plain get/set
 * pairs and no checks. The flag and the handler are independent, so a handler may be set while
 * disabled or stay null while enabled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal sealed class AsyncCallbackSettings
	{
		private bool enabled;

		private Func<CancellationToken, ValueTask> asyncHandler;

		public AsyncCallbackSettings() {}

		public bool GetEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public Func<CancellationToken, ValueTask> GetAsyncHandler()
		{
			return this.asyncHandler;
		}

		public void SetAsyncHandler(Func<CancellationToken, ValueTask> handler)
		{
			this.asyncHandler = handler;
		}
	}
}
