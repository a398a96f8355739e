/*
 * The old and the new value of a change, set once when it is raised: typed variables raise it
 * for their own type, and ObjectPair carries the two values as objects.
 */
using System;
using System.Diagnostics;

internal class ValueChangedArgs<T> : EventArgs
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T oldValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T newValue;

    public ValueChangedArgs(T oldValue, T newValue)
    {
        this.oldValue = oldValue;
        this.newValue = newValue;
    }

    public T GetOldValue()
    {
        return this.oldValue;
    }

    public T GetNewValue()
    {
        return this.newValue;
    }
}
