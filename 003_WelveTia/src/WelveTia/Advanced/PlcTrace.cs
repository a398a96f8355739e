using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Provides trace logging functionality for PLC operations.
	/// </summary>
	public static class PlcTrace
	{
		/// <summary>
		/// Sets the culture used for formatting messages that are being logged.
		/// </summary>
		public static CultureInfo Culture
		{
			get => culture;
			// Null falls back to the invariant culture, so string.Format is never given a null
			// culture.
			set => culture = value ?? CultureInfo.InvariantCulture;
		}

		/// <summary>
		/// Gets or sets if logging is enabled.
		/// </summary>
		public static bool IsEnabled
		{
			get => isEnabled;
			set => isEnabled = value;
		}

		/// <summary>
		/// Gets or sets the level at which messages are logged.
		/// </summary>
		public static PlcTraceLevel Level
		{
			get =>level;
			set => level = value;
		}

		/// <summary>
		/// Sets the delegate method used for writing trace entries.
		/// </summary>
		public static WriteEntryDelegate WriteEntry
		{
			get => writeEntry;
			set => writeEntry = value;
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		internal static void LogError(string description)
		{
			WriteEvent(PlcTraceLevel.Error, description);
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		/// <param name="args">The arguments to format.</param>
		internal static void LogErrorFormat(string description, object[] args)
		{
			// The level is checked before formatting so no string is built when the entry would be
			// dropped; WriteEvent checks it again.
			if (isEnabled && (level & PlcTraceLevel.Error) == PlcTraceLevel.Error)
			{
				LogError(string.Format(culture, description, args));
			}
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		internal static void LogInformation(string description)
		{
			WriteEvent(PlcTraceLevel.Information, description);
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		/// <param name="args">The arguments to format.</param>
		internal static void LogInformationFormat(string description, object[] args)
		{
			// The level is checked before formatting so no string is built when the entry would be
			// dropped.
			if (isEnabled && (level & PlcTraceLevel.Information) == PlcTraceLevel.Information)
			{
				LogInformation(string.Format(culture, description, args));
			}
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		internal static void LogVerbose(string description)
		{
			WriteEvent(PlcTraceLevel.Verbose, description);
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		/// <param name="args">The arguments to format.</param>
		internal static void LogVerboseFormat(string description, object[] args)
		{
			// The level is checked before formatting so no string is built when the entry would be
			// dropped.
			if (isEnabled && (level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose)
			{
				LogVerbose(string.Format(culture, description, args));
			}
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		internal static void LogWarning(string description)
		{
			WriteEvent(PlcTraceLevel.Warning, description);
		}

		/// <summary>
		/// Creates a new trace entry with the specified description.
		/// </summary>
		/// <param name="description">The description to log.</param>
		/// <param name="args">The arguments to format.</param>
		internal static void LogWarningFormat(string description, object[] args)
		{
			// The level is checked before formatting so no string is built when the entry would be
			// dropped.
			if (isEnabled && (level & PlcTraceLevel.Warning) == PlcTraceLevel.Warning)
			{
				LogWarning(string.Format(culture, description, args));
			}
		}

		/// <summary>
		/// Writes the specified message to the trace log.
		/// </summary>
		/// <param name="type">The type of message being written.</param>
		/// <param name="message">The message being logged.</param>
		private static void WriteEvent(PlcTraceLevel type, string message)
		{
			// Level is a set of flags; an entry is written only when every bit of type is set in
			// level, so a level holding Error and Warning drops Verbose entries.
			if (isEnabled && (level & type) == type)
			{
				// The lock serializes calls to the writer, so the writer is never run on two
				// threads at once.
				lock (syncLock)
				{
					// With no writer set, entries are dropped.
					WriteEntry?.Invoke(type, message);
				}
			}
		}

		/// <summary>
		/// Arguments must not be null. With arguments for type Foo, the text reads "Code running in
		/// Foo. with arguments (1 (Int32))".
		/// </summary>
		internal static void TraceEnter<T>(params object[] arguments)
		{
			if (isEnabled && (level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose)
			{
				var argumentText = arguments.Length == 0 ? "()" : $" with arguments ({ConvertToText(arguments)})";
				LogVerbose($"Code running in {typeof(T).Name}.{argumentText}");
			}
		}

		/// <summary>
		/// Writes the details of the specified exception.
		/// </summary>
		/// <param name="value">The exception to use when logging.</param>
		internal static void LogException<T>(T value)
			where T : Exception
		{
			LogExceptionAt(PlcTraceLevel.Error, value);
		}

		/// <summary>
		/// Writes the details of the specified exception.
		/// </summary>
		/// <param name="type">The trace level.</param>
		/// <param name="value">The exception to use when logging.</param>
		internal static void LogExceptionAt<T>(PlcTraceLevel type, T value)
			where T : Exception
		{
			// A null exception is ignored, and the level is checked once before the four entries
			// are written.
			if (!ReferenceEquals(value, null) && isEnabled && (level & type) == type)
			{
				WriteEvent(type, $"The following exception was detected when running code: {value.GetType().Name}");
				WriteEvent(type, value.Message);
				WriteEvent(type, "The following call stack was active when the exception was detected");
				// An exception that was never thrown has a null stack trace, which is passed on to
				// the writer as is.
				WriteEvent(type, value.StackTrace);
				var innerException = value.InnerException;
				if (!ReferenceEquals(innerException, null))
				{
					// The chain of inner exceptions is walked by recursion, one block of entries
					// for each level of nesting.
					LogExceptionAt(type, innerException);
				}
			}
		}

		/// <summary>
		/// Arguments must not be null.
		/// </summary>
		internal static void TraceEnterNamed<T>(string methodName, params object[] arguments)
		{
			if (isEnabled && (level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose)
			{
				if (arguments.Length == 0)
				{
					LogVerbose($"Code running in {typeof(T).Name}.{methodName}() with arguments ()");
					return;
				}

				var argumentText = ConvertToText(arguments);
				LogVerbose($"Code running in {typeof(T).Name}.{methodName}() with arguments ({argumentText})");
			}
		}

		internal static void TraceAssignment<T>(string type, string value)
		{
			TraceAssignmentAt<T>(PlcTraceLevel.Verbose, type, value);
		}

		/// <summary>
		/// The parameter hides the field of the same name, so the field is reached as
		/// PlcTrace.level.
		/// </summary>
		internal static void TraceAssignmentAt<T>(PlcTraceLevel level, string type, string value)
		{
			if (isEnabled && (PlcTrace.level & level) == level)
			{
				// value is written as the member name and type as the quoted argument: type "x"
				// with value "Bar" on Foo gives Code running in Foo.Bar("x").
				WriteEvent(level, $"Code running in {typeof(T).Name}.{value}(\"{type}\")");
			}
		}

		/// <summary>
		/// Formats the specified item to text.
		/// </summary>
		/// <param name="value">The item to convert.</param>
		/// <returns>The formatted text.</returns>
		private static string FormatToText(object value)
		{
			if (value is null)
			{
				return "null";
			}

			// A string is also an IEnumerable of chars; it is excluded so it prints as text, not
			// as a list of characters.
			if (!(value is string))
			{
				if (value is IEnumerable collection)
				{
					// Collections are formatted element by element, recursing into nested ones,
					// with no type suffix: an int array of 1 and 2 gives "[1 (Int32), 2 (Int32)]".
					return $"[{ConvertToText(collection.Cast<object>().ToArray())}]";
				}
			}

			var text = value.ToString();
			if (value is Delegate)
			{
				var name = ((Delegate)value).Method.Name;
				// Lambdas and anonymous methods have names starting with '<', so those are shown
				// as "delegate".
				if (name[0] == '<')
				{
					name = "delegate";
				}

				text = name;
			}

			// Every value ends with its runtime type name, so 5 gives "5 (Int32)".
			return $"{text} ({value.GetType().Name})";
		}

		/// <summary>
		/// Formats the specified arguments to text.
		/// </summary>
		/// <param name="arguments">The array of arguments to format.</param>
		/// <returns>the formatted arguments.</returns>
		private static string ConvertToText(object[] arguments)
		{
			// Arguments must not be null; null elements print as "null".
			return string.Join(", ", arguments.Select(FormatToText));
		}

		/// <summary>
		/// Identifies the writeEntry callback method used when logging trace information.
		/// </summary>
		/// <param name="type">The type of message being written.</param>
		/// <param name="message">The message being written.</param>
		public delegate void WriteEntryDelegate(PlcTraceLevel type, string message);

		/// <summary>
		/// Identifies the name of the subsystem.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly string TraceSource = "Gardabex .NET Application";

		/// <summary>
		/// The settings are volatile because they are read outside the lock.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile CultureInfo culture = CultureInfo.InvariantCulture;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile bool isEnabled = false;
		/// <summary>
		/// With these defaults nothing is logged until IsEnabled is set to true.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static volatile PlcTraceLevel level = PlcTraceLevel.Error;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly object syncLock = new object();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static WriteEntryDelegate writeEntry;
	}
}
