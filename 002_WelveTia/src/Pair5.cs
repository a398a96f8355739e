/*
 * An immutable pair with value equality. Two pairs are equal when both parts compare equal under
 * the default equality comparers, and GetHashCode mixes the same two parts, so equal pairs hash
 * alike.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

/// <summary>
/// Describes a read-only pair of values.
/// </summary>
internal sealed class Pair5<T0, T1> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 _key;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T1 _value;

  /// <summary>
  /// Creates an instance of the pair
  /// </summary>
  /// <param name="key"> said first value</param>
  /// <param name="value"> said second value</param>
  [DebuggerHidden]
  public Pair5(T0 key, T1 value) {
    _key = key;
    _value = value;
  }

  /// <summary>
  /// Returns said first value
  /// </summary>
  public T0 GetFirst() { return _key; }

  /// <summary>
  /// Returns said second value
  /// </summary>
  public T1 GetSecond() { return _value; }

  [DebuggerHidden]
  public override Boolean Equals(Object obj) {
    Pair5<T0, T1> other = obj as Pair5<T0, T1>;
    // An object of another type, or null, becomes null through the as cast and compares unequal.
    // The reference test first makes a pair equal to itself.
    return (object)this == (object)other
        || (other != null && EqualityComparer<T0>.Default.Equals(_key, other._key)
        && EqualityComparer<T1>.Default.Equals(_value, other._value));
  }


  [DebuggerHidden]
  public override int GetHashCode() {
    // Each part's hash goes through EqualityComparer.Default, so null parts hash without throwing.
    return (-990995738 + EqualityComparer<T0>.Default.GetHashCode(_key)) * -1521134295 +
        EqualityComparer<T1>.Default.GetHashCode(_value);
  }

  [DebuggerHidden]
  public override String ToString() {
    // Null parts are passed as null arguments, which String.Format writes as empty text.
    return String.Format((IFormatProvider)null, StringTable.GetString(1156719575),
        _key != null ? _key.ToString() : null,
        _value != null ? _value.ToString() : null);
  }
}
