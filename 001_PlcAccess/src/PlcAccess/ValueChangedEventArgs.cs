/*
 * Carries the new and old value of a change to event handlers; both are set once in the
 * constructor and exposed only through getters.
 */
using System;
using System.Diagnostics;

namespace PlcAccess {
  internal class ValueChangedEventArgs<T> : EventArgs {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T oldValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T newValue;

    /// <summary>
    /// The arguments come in this order: new value first, then old value.
    /// </summary>
    public ValueChangedEventArgs(T newValue, T oldValue) {
      this.SetNewValue(newValue);
      this.SetOldValue(oldValue);
    }

    public T GetOldValue() {
      return this.oldValue;
    }
    private void SetOldValue(T oldValue) {
      this.oldValue = oldValue;
    }
    public T GetNewValue() {
      return this.newValue;
    }
    private void SetNewValue(T newValue) {
      this.newValue = newValue;
    }
  }
}
