/*
 * Filters trace messages by an on/off flag and a level mask, formats them with a shared culture,
 * and hands each surviving line to one registered handler under a lock. Every write path ends in
 * Emit, which applies the gate again. Nothing reaches a handler until SetEnabled(true) and
 * SetHandler have both been called, and the default mask passes only Info.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 提供内部函数的跟踪和堆栈报告支持功能。
/// </summary>
internal static class Log
{
	/// <summary>
	/// 提供一个调用函数报告跟踪的委托模板。
	/// </summary>
	public delegate void LogHandler(LogLevel level, string message);

	internal static readonly string LogPrefix;

	/// <summary>
	/// Volatile so a culture set on one thread is seen by other threads; SetCulture maps null to
	/// the invariant culture.
	/// </summary>
	private static volatile System.Globalization.CultureInfo 格式化区域;

	/// <summary>
	/// Starts false, so nothing is emitted until SetEnabled(true).
	/// </summary>
	private static volatile bool 是否支持;

	/// <summary>
	/// Used as a flag mask: a message of level L passes only when every bit of L is set here; the
	/// default lets only Info through.
	/// </summary>
	private static volatile LogLevel 报告类型;

	/// <summary>
	/// Serializes handler calls so the registered delegate never runs on two threads at once.
	/// </summary>
	private static readonly object 跟踪加锁对象;

	private static LogHandler 报告委托;

	static Log()
	{
		LogPrefix = ResourceStrings2.GetString(-1955388923);
		格式化区域 = System.Globalization.CultureInfo.InvariantCulture;
		报告类型 = LogLevel.Info;
		跟踪加锁对象 = new object();
	}

	/// <summary>
	/// 获取当前格式化区域的信息。
	/// </summary>
	public static System.Globalization.CultureInfo GetCulture()
	{
		return 格式化区域;
	}

	/// <summary>
	/// 设置当前格式化区域的信息；为 <c>null</c> 时使用固定区域。
	/// </summary>
	public static void SetCulture(System.Globalization.CultureInfo e)
	{
		System.Globalization.CultureInfo xx = e;
		if (e == null)
		{
			xx = System.Globalization.CultureInfo.InvariantCulture;
		}
		格式化区域 = xx;
	}

	/// <summary>
	/// 获取当前是否支持函数跟踪报告.
	/// </summary>
	public static bool GetEnabled()
	{
		return 是否支持;
	}

	/// <summary>
	/// 设置当前是否支持函数跟踪报告.
	/// </summary>
	public static void SetEnabled(bool e)
	{
		是否支持 = e;
	}

	/// <summary>
	/// 获取当前跟踪报告的信息类型。
	/// </summary>
	public static LogLevel GetLevels()
	{
		return 报告类型;
	}

	/// <summary>
	/// 设置当前跟踪报告的信息类型。
	/// </summary>
	public static void SetLevels(LogLevel e)
	{
		报告类型 = e;
	}

	/// <summary>
	/// 获取当前可用的跟踪报告。
	/// </summary>
	public static LogHandler GetHandler()
	{
		return 报告委托;
	}

	/// <summary>
	/// 设置当前可用的跟踪报告。
	/// </summary>
	public static void SetHandler(LogHandler e)
	{
		报告委托 = e;
	}

	internal static void WriteInfo(string xx)
	{
		Emit(LogLevel.Info, xx);
	}

	internal static void WriteInfoFormat(string xx, object[] yy)
	{
		// Checking the gate before string.Format avoids building text that Emit would drop; Emit
		// checks it again.
		if (是否支持 && (报告类型 & LogLevel.Info) == LogLevel.Info)
		{
			WriteInfo(string.Format(格式化区域, xx, yy));
		}
	}

	internal static void WriteWarning(string xx)
	{
		Emit(LogLevel.Warning, xx);
	}

	internal static void WriteWarningFormat(string xx, object[] yy)
	{
		if (是否支持 && (报告类型 & LogLevel.Warning) == LogLevel.Warning)
		{
			WriteWarning(string.Format(格式化区域, xx, yy));
		}
	}

	internal static void WriteDebug(string xx)
	{
		Emit(LogLevel.Debug, xx);
	}

	internal static void WriteDebugFormat(string xx, object[] yy)
	{
		if (是否支持 && (报告类型 & LogLevel.Debug) == LogLevel.Debug)
		{
			WriteDebug(string.Format(格式化区域, xx, yy));
		}
	}

	internal static void WriteError(string xx)
	{
		Emit(LogLevel.Error, xx);
	}

	internal static void WriteErrorFormat(string xx, object[] yy)
	{
		if (是否支持 && (报告类型 & LogLevel.Error) == LogLevel.Error)
		{
			WriteError(string.Format(格式化区域, xx, yy));
		}
	}

	private static void Emit(LogLevel 报告方法, string 报告信息)
	{
		if (是否支持 && (报告类型 & 报告方法) == 报告方法)
		{
			lock (跟踪加锁对象)
			{
				// The handler is read inside the lock; a null handler drops the message without
				// error.
				LogHandler handler = GetHandler();
				handler?.Invoke(报告方法, 报告信息);
			}
		}
	}

	internal static void DebugCall<T>(object[] yy)
	{
		if (是否支持 && (报告类型 & LogLevel.Debug) == LogLevel.Debug)
		{
			// An empty argument array picks a shorter message with no argument list; the array
			// must not be null once Debug tracing is on.
			if (yy.Length == 0)
			{
				WriteDebug(ResourceStrings2.GetString(-1955383865) + typeof(T).Name + ResourceStrings2.GetString(-1955388801));
				return;
			}
			string message = FormatArguments(yy);
			WriteDebug(ResourceStrings2.GetString(-1955383865) + typeof(T).Name + ResourceStrings2.GetString(-1955388818) + message + ResourceStrings2.GetString(-1955388841));
		}
	}

	internal static void LogException<T>(T x0) where T : Exception
	{
		EmitException<T>(LogLevel.Info, x0);
	}

	internal static void EmitException<T>(LogLevel 报告方法, T exception) where T : Exception
	{
		if (exception != null && 是否支持 && (报告类型 & 报告方法) == 报告方法)
		{
			// Each exception yields four handler calls: a label with its type name, its message, a
			// fixed separator text and its stack trace.
			Emit(报告方法, ResourceStrings2.GetString(-1955388850) + exception.GetType().Name);
			Emit(报告方法, exception.Message);
			Emit(报告方法, ResourceStrings2.GetString(-1955388488));
			Emit(报告方法, exception.StackTrace);
			Exception innerException;
			// Inner exceptions are logged at the level the outer one used, each exactly once.
			for (innerException = exception.InnerException; innerException != null; innerException = innerException.InnerException)
			{
				Emit(报告方法, ResourceStrings2.GetString(-1955388850) + innerException.GetType().Name);
				Emit(报告方法, innerException.Message);
				Emit(报告方法, ResourceStrings2.GetString(-1955388488));
				Emit(报告方法, innerException.StackTrace);
			}
		}
	}

	internal static void DebugCallWithArgs<T>(string e, object[] yy)
	{
		if (是否支持 && (报告类型 & LogLevel.Debug) == LogLevel.Debug)
		{
			if (yy.Length == 0)
			{
				WriteDebug(ResourceStrings2.GetString(-1955383865) + typeof(T).Name + ResourceStrings2.GetString(-1955388502) + e + ResourceStrings2.GetString(-1955388510));
				return;
			}
			string message = FormatArguments(yy);
			WriteDebug(ResourceStrings2.GetString(-1955383865) + typeof(T).Name + ResourceStrings2.GetString(-1955388502) + e + ResourceStrings2.GetString(-1955388526) + message + ResourceStrings2.GetString(-1955388841));
		}
	}

	internal static void DebugNamedValue<T>(string e, string message)
	{
		EmitNamedValue<T>(LogLevel.Debug, e, message);
	}

	internal static void EmitNamedValue<T>(LogLevel 报告方法, string message, string e)
	{
		if (是否支持 && (报告类型 & 报告方法) == 报告方法)
		{
			// The line joins the type name of T, then this method's e parameter, then its message
			// parameter, with fixed texts between them.
			Emit(报告方法, ResourceStrings2.GetString(-1955383865) + typeof(T).Name + ResourceStrings2.GetString(-1955388502) + e + ResourceStrings2.GetString(-1955388424) + message + ResourceStrings2.GetString(-1955388502));
		}
	}

	private static string FormatArgument(object message)
	{
		// Null arguments are shown by a fixed text instead of calling ToString.
		if (message == null)
		{
			return ResourceStrings2.GetString(-1955388430);
		}
		// Strings implement IEnumerable but are excluded so they print whole; any other sequence
		// is expanded recursively into a nested list between fixed texts.
		if (!(message is string) && message is System.Collections.IEnumerable source)
		{
			return ResourceStrings2.GetString(-1955388447) + FormatArguments(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<object>(source))) + ResourceStrings2.GetString(-1955388455);
		}
		string text = message.ToString();
		Delegate @delegate = message as Delegate;
		if ((object)@delegate != null)
		{
			string name = @delegate.Method.Name;
			// Method names starting with '<' are replaced by a fixed text, so only a named method
			// is shown.
			if (name[0] == '<')
			{
				name = ResourceStrings2.GetString(-1955388463);
			}
			text = name;
		}
		// Each non-null, non-sequence argument ends with its runtime type name, e.g. the integer 5
		// becomes "5", fixed text, "Int32", closing text.
		return text + ResourceStrings2.GetString(-1955388612) + message.GetType().Name + ResourceStrings2.GetString(-1955388617);
	}

	private static string FormatArguments(object[] message)
	{
		// Arguments are formatted in order and joined by one fixed separator; an empty array gives
		// an empty string.
		return string.Join(ResourceStrings2.GetString(-1955388625), System.Linq.Enumerable.Select(message, (Func<object, string>)FormatArgument));
	}
}
