using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;

/// <summary>
/// Immutable pair with value equality over both elements.
/// </summary>
internal sealed class Pair<T0, T1>
{
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly T0 first;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly T1 second;
 [DebuggerHidden]
 public Pair(T0 first, T1 second)
 {
  this.first = first;
  this.second = second;
 }

 public T0 First() { return this.first; }
 public T1 Second() { return this.second; }
 [DebuggerHidden]
 public override bool Equals(object obj)
 {
  Pair<T0, T1> other = obj as Pair<T0, T1>;
  // Reference equality short-circuits; otherwise both elements are compared with their default
  // comparers, and a pair of another generic shape is never equal.
  return this == other || (other != null && EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second));
 }

 [DebuggerHidden]
 public override int GetHashCode()
 {
  // Combines both element hashes so equal pairs always hash alike; null elements are handled by
  // the default comparer.
  return ((-990995738 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second));
 }

 [DebuggerHidden]
 public override string ToString()
 {
  string format = StringResolver.GetString(1596913551);
  object[] args = new object[2];
  // Null elements are passed as null rather than calling ToString on them.
  T0 firstValue = this.first; args[0] = ((object)firstValue != null) ? firstValue.ToString() : null;
  T1 secondValue = this.second; args[1] = ((object)secondValue != null) ? secondValue.ToString() : null;
  return string.Format(null, format, args);
 }

}
