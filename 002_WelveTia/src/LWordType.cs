/// <summary>
/// Represents the LWORD type of STEP7,
/// 8 byte unsigned number.
/// </summary>
internal sealed class LWordType : PlcValueType
{
    /// <param name="encoding">An interface determines internal location in the CPU's memory</param>
    internal LWordType(TagDescriptor encoding) : base(encoding) { }

    /// <summary>
    /// Shared instance, built lazily by GetInstance under syncRoot so that concurrent first calls
    /// create only one.
    /// </summary>
    static LWordType instance;
    static object syncRoot = new object();

    /// <summary>
    /// Gets the shared instance.
    /// </summary>
    public static LWordType GetInstance() {
        lock( syncRoot ) {
            if( instance == null )
                instance = (LWordType)PlcTag.Create(PlcDataType.LWord, typeof(ulong));
        }
        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object CreateInstance() {
        // A new value starts at 0 as a boxed ulong.
        return default( ulong );
    }

    /// <param name="connection"></param>
    public static LWordType Create37(PlcValue2 connection) {
        // Unlike GetInstance, each call builds a new type bound to the given connection, and
        // Create36 also binds it to the address.
        return (LWordType)PlcTag.Create(PlcDataType.LWord, typeof(ulong), connection);
    }

    /// <param name="connection"></param>
    /// <param name="address"></param>
    public static LWordType Create36(PlcValue2 connection, TrimmedName address) {
        return (LWordType)PlcTag.Create(PlcDataType.LWord, typeof(ulong), connection, address);
    }

    /// <summary>
    /// Each call returns a new LWordFormatter over this type.
    /// </summary>
    public override ITyped GetTypeInfo() { return new LWordFormatter(this); }
}
