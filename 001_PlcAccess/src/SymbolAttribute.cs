/*
 * Attaches one symbol string to a field, at most once per field, and hands it back unchanged
 * through GetSymbol.
 */
#nullable disable
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
internal sealed class SymbolAttribute : System.Attribute
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string symbol;

    public SymbolAttribute(string symbol)
    {
        this.symbol = symbol;
    }

    public string GetSymbol()
    {
        return symbol;
    }
}
#nullable restore
