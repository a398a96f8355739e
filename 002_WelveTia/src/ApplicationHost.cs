/*
 * Holds one host object per managed thread and a process-wide current host, and its static
 * accessors read from the current host, returning null or a default when there is none. The first
 * host constructed becomes current; later hosts only register for their own thread. Execute runs
 * OnStartup, stores GetExitCode in Environment.ExitCode, then runs OnShutdown, while Run only
 * calls OnRun. Each instance also keeps a string-keyed bag of values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

internal abstract class ApplicationHost
{
	private readonly Dictionary<string, object> values;

	/// <summary>
	/// Keyed by ManagedThreadId; the constructor throws InvalidOperationException rather than
	/// register a second host for the same thread.
	/// </summary>
	private static readonly Dictionary<int, ApplicationHost> instancesByThread = new Dictionary<int, ApplicationHost>();

    private static ApplicationHost current;

    private readonly string name;

	private readonly object tag;

    private readonly string label;

	private readonly Version version;

	public static string GetAppName()
	{
		return GetCurrent()?.GetName();
	}

	public static ApplicationHost GetThreadInstance()
	{
		int managedThreadId = Thread.CurrentThread.ManagedThreadId;
		lock (instancesByThread)
		{
			if (instancesByThread.ContainsKey(managedThreadId))
			{
				return instancesByThread[managedThreadId];
			}
		}
		return null;
	}

	public static object GetUserData()
	{
		return GetCurrent()?.GetTag();
	}

	public static string GetAppLabel()
	{
		return GetCurrent()?.GetLabel();
	}

	public static string GetExecutablePath()
	{
		ApplicationHost host = GetCurrent();
		if (host == null)
		{
			return null;
		}
		string path = host.GetProcessFileName();
		if (path == null)
		{
			return null;
		}
		return StringExtensions.TrimOrNull(path);
	}

	public static LicenseEdition GetDefaultStatus()
	{
		return GetCurrent()?.GetStatus() ?? default(LicenseEdition);
	}

	public static ApplicationHost GetCurrent()
	{
		return current;
	}

	private static void SetCurrent(ApplicationHost host)
	{
		current = host;
	}

	public static Version GetVersion()
	{
		return GetCurrent()?.GetAppVersion();
	}

	public virtual string GetProcessFileName()
	{
		using (Process process = Process.GetCurrentProcess())
		{
			return process.MainModule.FileName;
		}
	}

	public virtual string GetName()
	{
		return name;
	}

	public virtual object GetTag()
	{
		return tag;
	}

	public virtual string GetLabel()
	{
		return label;
	}

	public virtual LicenseEdition GetStatus()
	{
		return default(LicenseEdition);
	}

	public virtual Version GetAppVersion()
	{
		return version;
	}

	public static Process StartProcess(string[] args)
	{
		// Without a current host's path, this process's own executable is started; the arguments
		// are quoted where needed and joined with tabs, so "a" and "b c" stay two separate arguments.
		return Process.Start(GetExecutablePath() ?? Process.GetCurrentProcess().MainModule.FileName, string.Join("\t", Array.ConvertAll(args, QuoteArgument)));
	}

	private static string QuoteArgument(string arg)
	{
		arg = arg ?? string.Empty;
		if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
		{
			return arg;
		}
		StringBuilder sb = new StringBuilder("\"");
		int backslashes = 0;
		foreach (char c in arg)
		{
			if (c == '\\')
			{
				backslashes++;
				continue;
			}
			sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
			backslashes = 0;
			sb.Append(c);
		}
		sb.Append('\\', backslashes * 2);
		sb.Append('"');
		return sb.ToString();
	}

	protected abstract int GetExitCode();

	protected ApplicationHost()
	{
		// Only the first host ever constructed becomes current; later hosts leave it unchanged.
		int managedThreadId = Thread.CurrentThread.ManagedThreadId;
		lock (instancesByThread)
		{
			if (GetCurrent() == null)
			{
				SetCurrent(this);
			}
			if (instancesByThread.ContainsKey(managedThreadId))
			{
				throw new InvalidOperationException();
			}
			instancesByThread.Add(managedThreadId, this);
		}
		values = new Dictionary<string, object>();
	}

	public T GetValue<T>(string key)
	{
		// Returns default(T) both for a missing key and for a stored value of another type: after
		// SetValue("n", 5), GetValue<string>("n") yields null.
		if (values.TryGetValue(key, out var value) && value is T result)
		{
			return result;
		}
		return default(T);
	}

	public void Run()
	{
		OnRun();
	}

	public void Execute()
	{
		OnStartup();
		Environment.ExitCode = GetExitCode();
		OnShutdown();
	}

	public void SetValue<T>(string key, T value)
	{
		if (values.ContainsKey(key))
		{
			values[key] = value;
		}
		else
		{
			values.Add(key, value);
		}
	}

	protected virtual void OnShutdown()
	{
	}

	protected virtual void OnStartup()
	{
	}

	protected virtual void OnRun()
	{
	}
}
