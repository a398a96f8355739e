/*
 * Sends log messages to one replaceable handler, and only while logging is enabled and the
 * message's level passes the current level mask. The level, culture and enabled flags are volatile
 * statics read without locking, while handler calls are serialized under syncRoot. Helpers format
 * exceptions, invocations and argument lists into text before passing it on, and nothing is
 * written when no handler is set.
 */
using System;
using System.Linq;

namespace PlcAccess
{
	internal static class Logger
	{
		internal static readonly string Prefix = "TIA.ADV";

		private static volatile System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;

		private static volatile bool enabled;
		private static volatile LogLevel currentLevel = LogLevel.Info;

		private static readonly object syncRoot = new object();

		public static System.Globalization.CultureInfo GetCulture() => culture;
		/// <summary>
		/// A null culture falls back to the invariant culture, so formatting never gets a null
		/// provider.
		/// </summary>
		public static void SetCulture(System.Globalization.CultureInfo value) => culture = value ?? System.Globalization.CultureInfo.InvariantCulture;
		public static bool IsEnabled() => enabled;
		public static void SetEnabled(bool value) => enabled = value;
		public static LogLevel GetLevel() => currentLevel;
		public static void SetLevel(LogLevel value) => currentLevel = value;

		private static LogWriter handler;
		public static LogWriter GetHandler() => handler;
		public static void SetHandler(LogWriter value) => handler = value;

		internal static void LogInfo(string message) => Write(LogLevel.Info, message);
		internal static void LogInfoFormat(string message, object[] values)
		{
			// The level is checked before string.Format runs, so filtered messages cost no
			// formatting. Write checks the level again.
			if(enabled && (currentLevel & LogLevel.Info) == LogLevel.Info)
			{
				LogInfo(string.Format(culture, message, values));
			}
		}

		internal static void LogWarning(string message) => Write(LogLevel.Warning, message);
		internal static void LogWarningFormat(string message, object[] values)
		{
			if(enabled && (currentLevel & LogLevel.Warning) == LogLevel.Warning)
			{
				LogWarning(string.Format(culture, message, values));
			}
		}

		internal static void LogError(string message) => Write(LogLevel.Error, message);
		internal static void LogErrorFormat(string message, object[] values)
		{
			if(enabled && (currentLevel & LogLevel.Error) == LogLevel.Error)
			{
				LogError(string.Format(culture, message, values));
			}
		}

		internal static void LogDebug(string message) => Write(LogLevel.Debug, message);
		internal static void LogDebugFormat(string message, object[] values)
		{
			if(enabled && (currentLevel & LogLevel.Debug) == LogLevel.Debug)
			{
				LogDebug(string.Format(culture, message, values));
			}
		}

		private static void Write(LogLevel level, string message)
		{
			// A message passes only when every bit of its level is also set in currentLevel.
			if(enabled && (currentLevel & level) == level)
			{
				lock(syncRoot)
				{
					// The handler is read inside the lock, so a handler swapped from another
					// thread is either called whole or not at all for this message.
					var logger = GetHandler();
					if(logger == null)
						return;

					logger.Invoke(level, message);
				}
			}
		}

		internal static void LogInvocation<T>(object[] arguments)
		{
			// Invocation traces are gated on and written at the Error level, not at Debug.
			if(enabled && (currentLevel & LogLevel.Error) == LogLevel.Error)
			{
				if(arguments.Length == 0)
				{
					LogError("Invoke " + typeof(T).Name + "()");
					return;
				}

				var parameters = FormatArguments(arguments);
				LogError("Invoke " + typeof(T).Name + "(" + parameters + ")");
			}
		}

		internal static void LogException<T>(T exception) where T : Exception => LogExceptionAt(LogLevel.Info, exception);
		internal static void LogExceptionAt<T>(LogLevel level, T exception) where T : Exception
		{
			// Writes the type name, message, stack trace and then each inner exception in the
			// chain, at the level that was asked for.
			if(exception != null && enabled && (currentLevel & level) == level)
			{
				Write(level, "T: " + exception.GetType().Name);
				Write(level, exception.Message);
				Write(level, "SC: ");
				Write(level, exception.StackTrace);

				if(exception.InnerException is Exception parent)
				{
					LogExceptionAt(level, parent);
				}
			}
		}

		internal static void LogMethodInvocation<T>(string methodName, object[] arguments)
		{
			if(enabled && (currentLevel & LogLevel.Error) == LogLevel.Error)
			{
				if(arguments.Length == 0)
				{
					LogError("Invoke " + typeof(T).Name + "." + methodName + "()");
					return;
				}

				var parameters = FormatArguments(arguments);
				LogError("Invoke " + typeof(T).Name + "." + methodName + "(" + parameters + ")");
			}
		}

		internal static void LogMessage<T>(string parameterName, string methodName) => LogMessageAt<T>(LogLevel.Error, parameterName, methodName);
		internal static void LogMessageAt<T>(LogLevel level, string parameterName, string methodName)
		{
			if(enabled && (currentLevel & level) == level)
			{
				// The text ends with "(" + parameterName + "." and carries no closing parenthesis.
				Write(level, "Invoke " + typeof(T).Name + "." + methodName + "(" + parameterName + ".");
			}
		}

		private static string FormatArgument(object value)
		{
			// Produces "text (TypeName)". For example, 5 gives "5 (Int32)", null gives "null", and
			// an int array {1, 2} gives "[1 (Int32), 2 (Int32)] (Int32[])" is avoided because
			// enumerables return early as "[1 (Int32), 2 (Int32)]".
			if(value == null)
				return "null";

			// Strings are enumerable over their chars, so they are excluded here so that they
			// print as one value.
			if(!(value is string))
			{
				if(value is System.Collections.IEnumerable enumerable)
				{
					return "[" + FormatArguments(enumerable.Cast<object>().ToArray()) + "]";
				}
			}

			var type = value.GetType();
			var text = value.ToString();

			if(value is Delegate del)
			{
				var name = del.Method.Name;
				// Delegate method names that begin with '<' are shown as "(Inline)".
				if(name[0] == '<')
				{
					name = "(Inline)";
				}

				text = name;
			}

			return text + " (" + type.Name + ")";
		}

		private static string FormatArguments(object[] arguments) => string.Join(", ", arguments.Select(FormatArgument));

		public delegate void LogWriter(LogLevel level, string message);
	}
}
