/*
 * Holds an immutable pair of values with value-based equality. Two pairs built from equal parts
 * compare equal and hash alike, so a pair can serve as a dictionary key or set member. ToString
 * renders both parts through a format string from the string table.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair4<TFirst, TSecond>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TFirst first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TSecond second;
    [DebuggerHidden]
    public Pair4(TFirst first, TSecond second)
    {
        this.first = first;
        this.second = second;
    }
    public TFirst First()
    {
        return first;
    }
    public TSecond Second()
    {
        return second;
    }
    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The class is sealed, so the as cast accepts only Pair4 instances with the same type
        // arguments. Any other object, or null, yields null and the method returns false.
        Pair4<TFirst, TSecond> other = obj as Pair4<TFirst, TSecond>;
        return (object)this == other || (other != null && EqualityComparer<TFirst>.Default.Equals(first, other.first) && EqualityComparer<TSecond>.Default.Equals(second, other.second));
    }
    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Combines the two element hashes with a fixed seed and multiplier, so equal pairs always
        // produce the same hash.
        return (127352934 + EqualityComparer<TFirst>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<TSecond>.Default.GetHashCode(second);
    }
    [DebuggerHidden]
    public override string ToString()
    {
        string format = StringTable.GetString(1156719296);
        object[] args = new object[2];
        // A null element becomes a null format argument instead of throwing.
        args[0] = first?.ToString();
        args[1] = second?.ToString();
        return string.Format(null, format, args);
    }
}
