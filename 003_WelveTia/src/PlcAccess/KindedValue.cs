/*
 * Checks its three fields once in the constructor, and afterwards the three accessor methods only
 * read them back, so every constructed instance keeps the rule.
 */
using System;
using System.Diagnostics;

namespace PlcAccess;

internal readonly struct KindedValue
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueKind _kind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _isComplete;

    public KindedValue(ValueKind kind, int value = 0, bool isComplete = true)
    {
        // For example, kind 0 with value 5 and isComplete false passes, while a nonzero kind with
        // value 5, or with isComplete false, throws.
        if (kind != 0 && (value != 0 || !isComplete))
            throw new ArgumentException(StringResources.GetString(-1445229328));

        _kind = kind;
        _value = value;
        _isComplete = isComplete;
    }

    public ValueKind Kind()
    {
        return _kind;
    }

    public int Value()
    {
        return _value;
    }

    public bool IsComplete()
    {
        return _isComplete;
    }
}
