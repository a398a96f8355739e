/// <summary>
/// Base for values whose stored object is a TRaw; the typed accessors cast to and from the object
/// slot held by PlcVariable2.
/// </summary>
internal abstract class TypedPlcValue<TValue, TRaw> : PlcVariable2 {
    protected TypedPlcValue(WelveTia.Advanced.PlcType type, TRaw value) : base(type, (object)value) {
    }
    public virtual TRaw GetValue2() {
        return (TRaw)GetValue();
    }
    public virtual void SetValue(TRaw value) {
        // Boxes the value and hands it to the object overload, so any override of SetValue(object)
        // also runs here.
        SetValue((object)value);
    }
}
