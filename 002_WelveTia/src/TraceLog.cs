/*
 * A process-wide logging switch. A message reaches the single LogWriter delegate only when logging
 * is enabled and the configured level contains the message's level bits. The format overloads test
 * the same condition before calling String.Format, so dropped messages are never formatted.
 * Tracing helpers build arrow-prefixed lines for constructions, calls and assignments, with each
 * argument rendered by FormatValue. Settings live in static fields that any thread may change, and
 * calls to the listener are serialized by one lock.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using WelveTia.Advanced;

internal static class TraceLog {
    internal static readonly System.String LogPrefix = "SyleTix.Advanced";
    /// <summary>
    /// The culture used by the format overloads; SetCulture turns null back into the invariant
    /// culture.
    /// </summary>
    private static volatile System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
    private static volatile System.Boolean enabled = false;
    /// <summary>
    /// Treated as bit flags. A message passes when (level &amp; messageLevel) equals messageLevel,
    /// that is, when every bit of its level is also set here.
    /// </summary>
    private static volatile PlcTraceLevel level = PlcTraceLevel.Error;
    private static readonly System.Object syncRoot = new System.Object();
    private static TraceLog.LogWriter listener;
    public static System.Globalization.CultureInfo GetCulture() {
        return TraceLog.culture;
    }
    public static void SetCulture(System.Globalization.CultureInfo value) {
        System.Globalization.CultureInfo newCulture = value;
        if ((value == null)) {
            newCulture = CultureInfo.InvariantCulture;
        }
        TraceLog.culture = newCulture;
    }
    public static System.Boolean IsEnabled() {
        return TraceLog.enabled;
    }
    public static void SetEnabled(System.Boolean value) {
        TraceLog.enabled = value;
    }
    public static PlcTraceLevel GetLevel() {
        return TraceLog.level;
    }
    public static void SetLevel(PlcTraceLevel value) {
        TraceLog.level = value;
    }
    public static TraceLog.LogWriter GetListener() {
        return TraceLog.listener;
    }
    public static void SetListener(TraceLog.LogWriter value) {
        TraceLog.listener = value;
    }
    internal static void LogError(System.String message) {
        TraceLog.Write(PlcTraceLevel.Error, message);
    }
    internal static void LogError(System.String format, System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Error) == PlcTraceLevel.Error;
        if (flag) {
            TraceLog.LogError(String.Format(TraceLog.culture, format, args));
        }
    }
    internal static void LogWarning(System.String message) {
        TraceLog.Write(PlcTraceLevel.Warning, message);
    }
    internal static void LogWarning(System.String format, System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Warning) == PlcTraceLevel.Warning;
        if (flag) {
            TraceLog.LogWarning(String.Format(TraceLog.culture, format, args));
        }
    }
    internal static void LogTrace(System.String message) {
        TraceLog.Write(PlcTraceLevel.Verbose, message);
    }
    internal static void LogTrace(System.String format, System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose;
        if (flag) {
            TraceLog.LogTrace(String.Format(TraceLog.culture, format, args));
        }
    }
    internal static void LogInfo(System.String message) {
        TraceLog.Write(PlcTraceLevel.Information, message);
    }
    internal static void LogInfo(System.String format, System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Information) == PlcTraceLevel.Information;
        if (flag) {
            TraceLog.LogInfo(String.Format(TraceLog.culture, format, args));
        }
    }
    private static void Write(PlcTraceLevel logLevel, System.String message) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & logLevel) == logLevel;
        if (flag) {
            // The enabled and level test runs here too because the single-message overloads call
            // Write directly. The lock keeps listener calls from overlapping, and a null listener
            // turns the call into a no-op.
            lock (TraceLog.syncRoot) {
                TraceLog.LogWriter writer = TraceLog.GetListener();
                if ((writer == null)) {
                    return;
                }
                writer(logLevel, message);
            }
        }
    }
    internal static void TraceConstruction<T>(System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose;
        if (flag) {
            // With no arguments the line reads ---› TypeName { }. Otherwise the formatted
            // arguments sit between the braces, as in ---› Foo { 5 (’Int32‘) }.
            flag = args.Length == 0;
            if (flag) {
                TraceLog.LogTrace("---\u203A " + typeof(T).Name + " { }");
            } else {
                String text = TraceLog.FormatValues(args);
                TraceLog.LogTrace("---\u203A " + typeof(T).Name + " { " + text + " }");
            }
        }
    }
    internal static void LogException<T>(T exception) where T: System.Exception {
        TraceLog.WriteException<T>(PlcTraceLevel.Error, exception);
    }
    internal static void WriteException<T>(PlcTraceLevel logLevel, T exception) where T: System.Exception {
        // A null exception writes nothing. The type name, the message, a stack trace header and
        // the stack trace are written as four separate messages. Each inner exception in the chain
        // is then written the same way at the same logLevel.
        Boolean flag = (object)exception != null && TraceLog.enabled && (TraceLog.level & logLevel) == logLevel;
        if (flag) {
            TraceLog.Write(logLevel, "> Exception: " + exception.GetType().Name);
            TraceLog.Write(logLevel, exception.Message);
            TraceLog.Write(logLevel, "> Stack Trace:");
            TraceLog.Write(logLevel, exception.StackTrace);
            System.Exception inner = exception.InnerException;
            if (inner != null) {
                TraceLog.WriteException(logLevel, inner);
            }
        }
    }
    internal static void TraceCall<T>(System.String method, System.Object[] args) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & PlcTraceLevel.Verbose) == PlcTraceLevel.Verbose;
        if (flag) {
            flag = args.Length == 0;
            if (flag) {
                // A call with no arguments reads ---› Foo .Open( ); with arguments, their
                // formatted list sits inside the parentheses.
                TraceLog.LogTrace("---\u203A " + typeof(T).Name + " ." + method + "( )");
            } else {
                String text = TraceLog.FormatValues(args);
                TraceLog.LogTrace("---\u203A " + typeof(T).Name + " ." + method + "( " + text + " )");
            }
        }
    }
    internal static void TraceAssignment<T>(System.String value, System.String member) {
        TraceLog.WriteAssignment<T>(PlcTraceLevel.Verbose, value, member);
    }
    internal static void WriteAssignment<T>(PlcTraceLevel logLevel, System.String value, System.String member) {
        Boolean flag = TraceLog.enabled && (TraceLog.level & logLevel) == logLevel;
        if (flag) {
            // Produces a line such as ---› Foo .Name( ‘abc’ ) when abc is assigned to member Name.
            TraceLog.Write(logLevel, "---\u203A " + typeof(T).Name + " ." + member + "( \u2018" + value + "\u2019 )");
        }
    }
    private static System.String FormatValue(System.Object value) {
        if (value == null) {
            return "{null}";
        }
        // Strings are IEnumerable of Char, so they are excluded here and not printed character by
        // character. Other enumerables become a parenthesized, comma-separated list, recursing
        // into nested collections.
        if (!(value is System.String)) {
            IEnumerable items = value as IEnumerable;
            if (items != null) {
                return "( " + TraceLog.FormatValues(items.Cast<System.Object>().ToArray<System.Object>()) + " )";
            }
        }
        System.Type valueType = value.GetType();
        System.String text = value.ToString();
        System.Delegate handler = value as System.Delegate;
        // For delegates, the target method's name replaces ToString; a name starting with '<' is
        // replaced by a StringTable entry.
        if (handler != null) {
            System.String methodName = handler.Method.Name;
            if (methodName[0] == '<') {
                methodName = StringTable.Get(1156726113);
            }
            text = methodName;
        }
        // Every non-null, non-enumerable value ends with its type name, so 5 becomes 5 (’Int32‘).
        return (text + " (\u2019" + valueType.Name + "\u2018)");
    }
    private static System.String FormatValues(System.Object[] values) {
        // Joins the formatted values with a comma and a space; an empty array gives an empty
        // string, so an empty collection renders as (  ).
        return String.Join(", ", values.Select<System.Object, System.String>(TraceLog.FormatValue));
    }
    public delegate void LogWriter(PlcTraceLevel level, System.String message);
}
