/*
 * Keeps PLC values in memory instead of reading them from a device. A dictionary keyed by
 * PlcAddress serves as the process image, and every read or write runs through Execute. Execute
 * takes the base class's sync lock, runs the given function on the dictionary and turns the
 * outcome into a PlcStatus. DoConnect creates the dictionary once, DoDisconnect empties it and
 * disposal drops it, so reads and writes before DoConnect report PlcStatusCode.General. Reads of
 * addresses that were never written give back default values. IsCompatible lets another connection
 * share this cache only if it targets the same local device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WelveTia.Advanced;

namespace PlcAccess {
  internal sealed class PlcCachedProvider : DeviceConnectionBase {
    /// <summary>
    /// Hash code of the LocalPlcDevice seen in the constructor; it stays 0 when the connection's
    /// device is of another type, and IsCompatible compares against it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int deviceHashCode;

    /// <summary>
    /// The cache itself. It is null before DoConnect and after disposal, and Execute reports
    /// PlcStatusCode.General while it is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<PlcAddress, object> values;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcCachedProvider"/>-Klasse.
    /// </summary>
    public PlcCachedProvider(MemoryBackedPlcConnection connection)
      : base(connection) {
      var device = connection.Device as LocalPlcDevice;
      if (device != null) {
        this.deviceHashCode = device.GetHashCode();
      }
    }

    public override bool IsConnected() {
      this.ThrowIfDisposed();

      // True from the first DoConnect until disposal. DoDisconnect clears the entries but leaves
      // the dictionary in place.
      return this.values != null;
    }

    /// <summary>
    /// Leert das Prozessabbild.
    /// </summary>
    protected override PlcStatus DoDisconnect() {
      return this.Execute(x => {
        x.Clear();
        return PlcStatusCode.NoError;
      });
    }

    protected override PlcStatus DoReset() {
      // Reset changes no data. It yields General when there is no dictionary and NoError
      // otherwise.
      return this.Execute(x => PlcStatusCode.NoError);
    }

    /// <summary>
    /// Implementiert die Close-Methode des Ressourcen-Proxys.
    /// </summary>
    protected override void ReleaseResources(bool disposing) {
      base.ReleaseResources(disposing);

      if (disposing) {
        this.values = null;
      }
    }

    protected override bool IsCompatible(PlcDeviceConnection connection) {
      if (base.IsCompatible(connection)) {
        var device = connection.Device as LocalPlcDevice;
        if (device != null) {
          // Compatible only when the base check passes and the other device is a LocalPlcDevice
          // with the same hash code; a non-local device always yields false.
          return this.deviceHashCode == device.GetHashCode();
        }
      }

      return false;
    }

    /// <summary>
    /// Implementiert die Open-Methode des Ressourcen-Proxys.
    /// </summary>
    protected override PlcStatus DoConnect() {
      // A dictionary that already exists, for example one cleared by DoDisconnect, is kept rather
      // than replaced.
      if (this.values == null) {
        this.values = new Dictionary<PlcAddress, object>();
      }

      return this.Execute(x => PlcStatusCode.NoError);
    }

    private PlcStatus Execute(Func<Dictionary<PlcAddress, object>, PlcStatusCode> func) {
      var returnValue = new PlcStatus();

      var statusCode = PlcStatusCode.NoError;
      var handleCode = 0;
      Exception exception = null;
      try {
        // Threadsynchronisierung (Lock-Objekt)
        lock (this.GetSyncLock()) {
          // Wurde die Ressource geöffnet, Prozessbild anwenden
          if (this.values == null) {
            statusCode = PlcStatusCode.General;
          } else {
            statusCode = func(this.values);
          }

          // func may return Success; it is folded into NoError so callers see a single success
          // code.
          if (statusCode == PlcStatusCode.Success) {
            statusCode = PlcStatusCode.NoError;
          }
        }
        return returnValue;

        #region Fehlerbehandlung

      } catch (Exception ex) {
        // An exception from func is caught, not rethrown: statusCode becomes General and the
        // exception is kept for the finally block.
        statusCode = PlcStatusCode.General;
        exception = ex;

        return returnValue;

        #endregion

      } finally {
        // Runs on both the normal and the exception path, passing the final code, handle code 0
        // and any caught exception to Q.
        returnValue.Q(statusCode);

        returnValue.Q(handleCode);
        returnValue.Q(exception);
      }
    }
    internal PlcStatus ReadArray<T>(PlcAddress address, int length, out T[] result) {
      object table = null;

      // The lambda writes the looked-up entry into the captured local table, which is read only
      // after Execute returns.
      Func<Dictionary<PlcAddress, object>, PlcStatusCode> __f = y => {
        y.TryGetValue(address, out table);

        return PlcStatusCode.NoError;
      };

      this.ThrowIfDisposed();
      var status = this.Execute(__f);
      // A missing entry, a stored value of another type, or no dictionary at all yields a new
      // T[length] of default elements; for example, length 4 with T int gives {0,0,0,0}. Only the
      // returned status tells the no-dictionary case apart.
      result = table as T[] ?? new T[length];

      return status;
    }
    internal PlcStatus ReadValue<T>(PlcAddress address, out T value, T defaultValue) where T : class {
      object table = null;

      Func<Dictionary<PlcAddress, object>, PlcStatusCode> __f = y => {
        y.TryGetValue(address, out table);

        return PlcStatusCode.NoError;
      };

      this.ThrowIfDisposed();
      var status = this.Execute(__f);
      // The as cast makes a missing entry and an entry of another type both fall back to
      // defaultValue; the class constraint on T is what permits this cast.
      value = table as T;
      if (value == null) {
        value = defaultValue;
      }

      return status;
    }
    internal PlcStatus WriteArray<T>(PlcAddress address, T[] value) {
      Func<Dictionary<PlcAddress, object>, PlcStatusCode> wa = delegate(Dictionary<PlcAddress, object> X) {
        if (X.ContainsKey(address)) {
          // Stores the caller's array reference itself, so later changes to that array appear in
          // later reads of this address.
          X[address] = value;
        } else {
          X.Add(address, value);
        }

        return PlcStatusCode.NoError;
      };

      this.ThrowIfDisposed();
      return this.Execute(wa);
    }
    internal PlcStatus WriteValue<T>(PlcAddress address, T value) {
      Func<Dictionary<PlcAddress, object>, PlcStatusCode> wa = delegate(Dictionary<PlcAddress, object> X) {
        if (X.ContainsKey(address)) {
          // Inserts or overwrites. Equality of PlcAddress decides whether two addresses share one
          // entry.
          X[address] = value;
        } else {
          X.Add(address, value);
        }

        return PlcStatusCode.NoError;
      };

      this.ThrowIfDisposed();
      return this.Execute(wa);
    }
  }
}
