/*
 * Immutable pair whose equality and hash follow both values through their default comparers, so
 * two pairs holding equal values compare equal and hash alike.
 */
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Encapsulates a pair of values.
/// </summary>
internal sealed class Pair4<T0, T1>
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 _First;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 _Second;
    #endregion

    #region Behaviors

    /// <summary>
    /// Initializes new instances of the <see cref="Pair4{T0,T1}"/> class.
    /// </summary>
    [DebuggerHidden]
    public Pair4(T0 first, T1 second)
    {
        _First = first;
        _Second = second;
    }

    public T0 First()
    {
        return _First;
    }

    public T1 Second()
    {
        return _Second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The class is sealed, so `as` yields null for any other type or for null, which makes
        // Equals false; null members compare equal to each other.
        Pair4<T0, T1> other = obj as Pair4<T0, T1>;

        return ReferenceEquals(this, other) ||
            other != null &&
            EqualityComparer<T0>.Default.Equals(_First, other._First) &&
            EqualityComparer<T1>.Default.Equals(_Second, other._Second);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The first hash is scaled before the second is added, so swapping the two values usually
        // changes the result; the arithmetic wraps on overflow in an unchecked context.
        return (127352934 + EqualityComparer<T0>.Default.GetHashCode(_First)) * -1521134295 +
            EqualityComparer<T1>.Default.GetHashCode(_Second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        string pattern = ResourceStrings2.GetString(-1955381330);
        object first = _First != null ? _First.ToString() : null;
        object second = _Second != null ? _Second.ToString() : null;

        return string.Format(null, pattern, new object[] { first, second });
    }
    #endregion
}
