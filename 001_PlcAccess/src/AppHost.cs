using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// Provides properties for messaging and template user code flow.
/// </summary>
/// <remarks>
/// This class is an abstract class and uses inheritance design. The inherited class should implement this class to provide user code.
/// </remarks>
internal abstract class AppHost
{
    private readonly Dictionary<String, Object> shareableProperties;

    /// <summary>
    /// self is the one common instance for the whole process. __instances holds one instance per
    /// managed thread id. The static getters below read only self.
    /// </summary>
    private static AppHost self;
    private readonly String appName;
    private readonly Object tag;
    private readonly String description;
    private readonly Version version;

    /// <summary>
    /// Provides a single instance per thread.
    /// </summary>
    private static readonly Dictionary<Int32, AppHost> __instances = new Dictionary<Int32, AppHost>();

    /// <summary>
    /// Returns the exit code of this application.
    /// </summary>
    /// <returns>Exit code of this application.</returns>
    protected abstract Int32 ComputeExitCode();
    /// <summary>
    /// Create a <see cref="AppHost"/> object for each thread, protect its singularity.
    /// </summary>
    /// <exception cref="InvalidOperationException">The thread already created an instance before.</exception>
    protected AppHost()
    {
        Int32 tid = Thread.CurrentThread.ManagedThreadId;
        lock (AppHost.__instances)
        {
            // The first instance created in the process becomes the common instance. Later instances,
            // from any thread, leave it unchanged.
            if (AppHost.GetCurrent() == null)
            {
                AppHost.Register(this);
            }

            // Each managed thread may create only one instance. A second construction on the same
            // thread throws InvalidOperationException.
            if (AppHost.__instances.ContainsKey(tid))
            {
                throw new InvalidOperationException();
            }
            AppHost.__instances.Add(tid, this);
        }
        this.shareableProperties = new Dictionary<String, Object>();
    }

    /// <summary>
    /// Returns the application name of the current instance.
    /// </summary>
    /// <returns>Application name.</returns>
    public static String GetAppName()
    {
        // Null is returned when no common instance exists yet.
        return AppHost.GetCurrent()?.GetAppName2();
    }

    /// <summary>
    /// Returns the instance created by the current thread.
    /// </summary>
    /// <returns>The instance of the current thread, or null.</returns>
    public static AppHost GetForThread()
    {
        // Unlike GetCurrent, this looks up the instance by the calling thread's id.
        Int32 tid = Thread.CurrentThread.ManagedThreadId;
        lock (AppHost.__instances)
        {
            if (!AppHost.__instances.ContainsKey(tid))
                return null;
            return AppHost.__instances[tid];
        }
    }

    /// <summary>
    /// Returns the tag of the current instance.
    /// </summary>
    /// <returns>The tag object.</returns>
    public static Object GetTag()
    {
        return AppHost.GetCurrent()?.GetTagValue();
    }

    /// <summary>
    /// Returns the description of the current instance.
    /// </summary>
    /// <returns>The description.</returns>
    public static String GetDescription()
    {
        return AppHost.GetCurrent()?.GetDescriptionText();
    }

    /// <summary>
    /// Obtains the executable path of the current instance.
    /// </summary>
    /// <returns>The trimmed path, or null.</returns>
    public static String GetExecutableDirectory()
    {
        AppHost instance = AppHost.GetCurrent();
        if (instance == null) return null;
        String cs = instance.GetExecutablePath();
        if (cs == null) return null;
        // Null is returned when there is no common instance or it reports no path.
        return StringExtensions.TrimToNull(cs);
    }

    /// <summary>
    /// Returns the flags of the current instance.
    /// </summary>
    /// <returns>The flags.</returns>
    public static AppFlags GetFlags()
    {
        // With no common instance this yields None instead of null.
        return AppHost.GetCurrent()?.GetFlagsValue() ?? AppFlags.None;
    }

    /// <summary>
    /// Returns the common instance.
    /// </summary>
    /// <returns>The common instance, or null.</returns>
    public static AppHost GetCurrent()
    {
        return AppHost.self;
    }

    /// <summary>
    /// Registers an instance as the common instance.
    /// </summary>
    /// <param name="instance">Instance to register.</param>
    private static void Register(AppHost instance)
    {
        AppHost.self = instance;
    }

    /// <summary>
    /// Returns the version of the current instance.
    /// </summary>
    /// <returns>The version.</returns>
    public static Version GetVersion()
    {
        return AppHost.GetCurrent()?.GetVersionValue();
    }

    /// <summary>
    /// Returns the path of the executable of this process.
    /// </summary>
    /// <returns>Executable path.</returns>
    public virtual String GetExecutablePath()
    {
        using (Process process = Process.GetCurrentProcess())
        {
            return process.MainModule.FileName;
        }
    }

    /// <summary>
    /// Returns the application name.
    /// </summary>
    /// <returns>Application name.</returns>
    public virtual String GetAppName2()
    {
        return this.appName;
    }

    /// <summary>
    /// Returns the tag.
    /// </summary>
    /// <returns>The tag object.</returns>
    public virtual Object GetTagValue()
    {
        return this.tag;
    }

    /// <summary>
    /// Returns the description.
    /// </summary>
    /// <returns>The description.</returns>
    public virtual String GetDescriptionText()
    {
        return this.description;
    }

    /// <summary>
    /// Returns the flags.
    /// </summary>
    /// <returns>The flags.</returns>
    public virtual AppFlags GetFlagsValue()
    {
        return AppFlags.None;
    }

    /// <summary>
    /// Returns the version.
    /// </summary>
    /// <returns>The version.</returns>
    public virtual Version GetVersionValue()
    {
        return this.version;
    }

    /// <summary>
    /// Start this application with specified parameters.
    /// </summary>
    /// <param name="argument">The arguments.</param>
    /// <returns>The started process.</returns>
    public static Process StartWithArgs(String[] argument)
    {
        // The fallback is the current process's main module file. String.Join adds no quoting, so
        // an argument containing the separator ends up as several arguments. A null array throws
        // ArgumentNullException.
        return Process.Start(AppHost.GetExecutableDirectory() ?? Process.GetCurrentProcess().MainModule.FileName, String.Join(StringResolver.GetString(1496442413), argument));
    }

    /// <summary>
    /// Obtains shared property value from the shared container.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    /// <param name="propertyName">Property name.</param>
    /// <returns>Property value.</returns>
    public T GetValue<T>(String propertyName)
    {
        Object value;
        // A missing name and a stored value of another type both yield default(T), so neither can
        // be told apart from a stored default. A null name throws ArgumentNullException.
        if (this.shareableProperties.TryGetValue(propertyName, out value) && value is T)
        {
            T returnValue = (T)value;
            return returnValue;
        }
        return default(T);
    }

    /// <summary>
    /// Invokes the initialization handler.
    /// </summary>
    public void Initialize()
    {
        this.OnInitialize();
    }

    /// <summary>
    /// Runs the handlers and sets the exit code.
    /// </summary>
    public void Run()
    {
        this.OnBeforeRun();
        // If ComputeExitCode throws, the exit code stays unchanged and OnAfterRun does not run.
        Environment.ExitCode = this.ComputeExitCode();
        this.OnAfterRun();
    }

    /// <summary>
    /// Add entry into shared property storage.
    /// </summary>
    /// <typeparam name="T">Property type of given property.</typeparam>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="value">Value of the property.</param>
    public void SetValue<T>(String propertyName, T value)
    {
        // An existing entry is overwritten rather than added, because Add would throw on a
        // duplicate name.
        if (this.shareableProperties.ContainsKey(propertyName))
        {
            this.shareableProperties[propertyName] = value;
            return;
        }
        this.shareableProperties.Add(propertyName, value);
    }

    protected virtual void OnAfterRun()
    {

    }

    protected virtual void OnBeforeRun()
    {

    }

    protected virtual void OnInitialize()
    {

    }
}
