/*
 * Stores a value of T1 in the base item as an Object, so GetValue casts it back and SetValue boxes
 * it.
 */
using System;

internal abstract class TypedVariable3<T0, T1> : FilterItem {
    protected TypedVariable3(PlcTag tag, T1 value) : base(tag, ((System.Object)(value))) {}
    public virtual T1 GetValue() {
        return ((T1)(this.GetRawValue()));
    }
    public virtual void SetValue(T1 value) {
        this.SetRawValue(((Object)(value)));
    }
}
