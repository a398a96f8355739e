/*
 * Keeps one process-wide host instance, set by the first subclass constructed, and a per-thread
 * registry that allows one host per managed thread. The static getters read the name, state
 * object, product name, version, license and executable path through virtual Read methods of the
 * process-wide instance. They return null, or the default LicenseLevel, when no instance exists.
 * Each instance also carries a string-keyed value store, and Exit runs the exiting hook, then sets
 * the process exit code, then runs the exited hook.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PlcAccess {
	abstract class AppHost {
		
		private readonly Dictionary<string, object> values;

		private static AppHost current;

		private static readonly object registryLock = new object();

		private readonly string name;

		private readonly object stateObject;

		private readonly string productName;

		private readonly Version version;

		protected abstract int GetExitCode();

		protected AppHost() {
			lock (registryLock) {
				// Only the first host ever constructed becomes the current instance; later ones are
				// only registered for their thread.
				if (GetInstance() == null) {
					SetInstance(this);
				}
				int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
				// The registry is keyed by managed thread id and no code here removes entries, so
				// constructing a second host on the same thread throws InvalidOperationException.
				if (instancesByThread.ContainsKey(threadId)) {
					throw new System.InvalidOperationException();
				}
				instancesByThread.Add(threadId, this);
			}
			values = new System.Collections.Generic.Dictionary<string, object>();
		}

		private static readonly Dictionary<int, AppHost> instancesByThread = new System.Collections.Generic.Dictionary<int, AppHost>();

		public static string GetName() {
			return GetInstance()?.GetAppName();
		}

		public static AppHost GetCurrentThreadInstance() {
			int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
			lock (registryLock) {
				if (instancesByThread.ContainsKey(threadId)) {
					return instancesByThread[threadId];
				}
			}
			return null;
		}

		public static object GetStateObject() {
			return GetInstance()?.ReadStateValue();
		}
		public static string GetProductName() {
			return GetInstance()?.ReadProductName();
		}

		/// <summary>
		/// Gets location of this module within local filesystem.
		/// </summary>
		public static string GetExecutablePath() {
			AppHost instance = GetInstance();
			if (instance == null) {
				return null;
			}
			string path = instance.ReadExecutablePath();
			if (path == null) {
				return null;
			}
			return StringExtensions.TrimToNull(path);
		}


		public static LicenseLevel GetLicense() {
			return GetInstance()?.ReadLicense() ?? default(LicenseLevel);
		}

		public static AppHost GetInstance() {
			return current;
		}
		private static void SetInstance(AppHost instance) {
			current = instance;
		}

		public static System.Version GetVersion() {
			return GetInstance()?.ReadVersion();
		}

		public virtual string ReadExecutablePath() {
			using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess()) {
				return process.MainModule.FileName;
			}
		}
		public virtual string GetAppName() {
			return name;
		}
		public virtual object ReadStateValue() {
			return stateObject;
		}
		public virtual string ReadProductName() {
			return productName;
		}
		public virtual LicenseLevel ReadLicense() {
			return default(LicenseLevel);
		}
		public virtual System.Version ReadVersion() {
			return version;
		}

		/// <summary>
		/// Starts a system process.
		/// </summary>
		public static System.Diagnostics.Process StartProcess(string[] arguments) {
			// Falls back to the current process's main module when there is no host or no path,
			// and joins the arguments with a separator taken from StringResources.
			return System.Diagnostics.Process.Start(GetExecutablePath()??System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, string.Join(StringResources.GetString(-1445224072), arguments));
		}

		public T GetValue<T>(string key) {
			object stored;
			// Returns default(T) both when the key is missing and when the stored value is not a
			// T, so a stored null also yields default.
			if (this.values.TryGetValue(key, out stored) && stored is T) {
				T result = (T)stored;
				return result;
			}
			return default(T);
		}

		public void Shutdown() {
			OnShutdown();
		}

		public void Exit() {
			OnExiting();
			// ExitCode is set only between the two hooks, so OnExited already sees the final value
			// in Environment.ExitCode.
			System.Environment.ExitCode = GetExitCode();
			OnExited();
		}

		public void SetValue<T>(string key, T value) {
			// Adds a new key or overwrites an existing one, so storing the same key twice never
			// throws.
			if (this.values.ContainsKey(key)) {
				this.values[key] = value;
				return;
			}
			this.values.Add(key, value);
		}

		protected virtual void OnExited() {
		}
		protected virtual void OnExiting() {
		}

		protected virtual void OnShutdown() {
		}
	}}
