/*
 * Process-wide registry of host contexts. The first instance constructed becomes the root returned
 * by GetCurrent, and every instance is also registered under the managed id of the thread that
 * built it, which allows one context per thread. The static Current* helpers read the root, while
 * GetThreadInstance reads the calling thread's entry. Each instance carries its own key/value
 * store. Execute runs OnBeforeRun, then RunCore, whose result becomes the process exit code, then
 * OnAfterRun.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal abstract class HostContext
{
    private readonly Dictionary<string, object> _store;
    /// <summary>
    /// Keyed by managed thread id and accessed only under _contextLock.
    /// </summary>
    private static readonly Dictionary<int, HostContext> _availableContexts = new Dictionary<int, HostContext>();
    private static HostContext _rootContext;
    private static readonly object _contextLock = new object();
    private readonly string _product;
    private readonly object _data;
    private readonly string _configurationName;
    private readonly Version _version;

    protected abstract int RunCore();

    protected HostContext()
    {
        lock (_contextLock)
        {
            // The root is chosen inside the lock, so when several threads construct contexts at
            // once only one of them becomes the root.
            if (GetCurrent() == null)
            {
                SetCurrent(this);
            }
            int key = Thread.CurrentThread.ManagedThreadId;
            if (_availableContexts.ContainsKey(key))
            {
                // A second context created on the same thread throws; the existing root and
                // registration stay in place.
                throw new InvalidOperationException();
            }
            _availableContexts.Add(key, this);
        }
        this._store = new Dictionary<string, object>();
    }

    public static string CurrentProductName()
    {
        return GetCurrent()?.GetProductName();
    }

    public static HostContext GetThreadInstance()
    {
        int key = Thread.CurrentThread.ManagedThreadId;
        lock (_contextLock)
        {
            if (_availableContexts.ContainsKey(key))
            {
                return _availableContexts[key];
            }
        }
        return null;
    }

    public static object CurrentData()
    {
        return GetCurrent()?.GetData();
    }

    public static string CurrentConfigurationName()
    {
        return GetCurrent()?.GetConfigurationName();
    }

    public static string CurrentExecutablePath()
    {
        HostContext rootCtx = GetCurrent();
        if (rootCtx == null)
        {
            return null;
        }

        string value = rootCtx.GetAssemblyPath();
        if (value == null)
        {
            return null;
        }

        return StringExtensions.TrimOrNull(value);
    }

    public static LicenseMode CurrentMode()
    {
        // With no root context the mode is LicenseMode.None.
        return GetCurrent()?.GetMode() ?? LicenseMode.None;
    }

    public static HostContext GetCurrent()
    {
        return _rootContext;
    }

    static void SetCurrent(HostContext context)
    {
        _rootContext = context;
    }

    public static Version CurrentVersion()
    {
        return GetCurrent()?.GetVersionInfo();
    }

    public virtual string GetAssemblyPath()
    {
        using (var process = System.Diagnostics.Process.GetCurrentProcess())
        {
            // Main module of the running process, which is the host executable that started it.
            return process.MainModule.FileName;
        }
    }

    public virtual string GetProductName()
    {
        return this._product;
    }

    public virtual object GetData()
    {
        return this._data;
    }

    public virtual string GetConfigurationName()
    {
        return this._configurationName;
    }

    public virtual LicenseMode GetMode()
    {
        return LicenseMode.None;
    }

    public virtual Version GetVersionInfo()
    {
        return this._version;
    }

    public static System.Diagnostics.Process StartProcess(string[] args)
    {
        // Restarts the program with the given arguments joined by a resolved separator; if no
        // executable path is available, the current main module's file is used.
        return System.Diagnostics.Process.Start(CurrentExecutablePath() ?? System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, string.Join(StringResolver.GetString(1596908294), args));
    }

    public T GetValue<T>(string dataKey)
    {
        // Returns default(T) both for a missing key and for a stored value of another type; for
        // example, an int 5 read as string yields null.
        if (_store.TryGetValue(dataKey, out object value))
        {
            if (value is T val)
            {
                return val;
            }
        }
        return default(T);
    }

    public void Start()
    {
        OnStart();
    }

    public void Execute()
    {
        OnBeforeRun();
        // RunCore's return value becomes the process exit code before OnAfterRun runs.
        Environment.ExitCode = RunCore();
        OnAfterRun();
    }

    public void SetValue<T>(string dataKey, T dataValue)
    {
        // An existing key is overwritten, so the last SetValue for a key wins.
        if (_store.ContainsKey(dataKey))
        {
            _store[dataKey] = dataValue;
        }
        else
        {
            _store.Add(dataKey, dataValue);
        }
    }

    protected virtual void OnAfterRun()
    {
    }

    protected virtual void OnBeforeRun()
    {
    }

    protected virtual void OnStart()
    {
    }
}
