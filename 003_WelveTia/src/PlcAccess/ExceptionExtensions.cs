/*
 * Ends the process at once on out-of-memory exceptions; otherwise returns true, so catch filters
 * still match.
 */
namespace PlcAccess {
	using System;
	internal static class ExceptionExtensions {

		public static bool FailFastOnOutOfMemory(this Exception exception) {
			if (exception is OutOfMemoryException) {
				Environment.FailFast(exception.Message, exception);
			}
			return true;
		}
	}
}
