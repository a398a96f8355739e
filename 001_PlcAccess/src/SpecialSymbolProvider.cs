#region GlobalVar

internal sealed class IntHandle : DataType
{
    /// <summary>
    /// Lazily created shared instance, built once by GetInstance and then returned on every later
    /// call.
    /// </summary>
    private static IntHandle _instance;

    internal IntHandle(Context address) : base(address)
    {
    }

    private static object _syncRoot = new object();

    public static IntHandle GetInstance()
    {
        // The lock ensures that threads racing on the first call build only one instance; later
        // calls still take the lock before reading the field.
        lock (_syncRoot)
        {
            if (_instance == null)
            {
                // Builds the DInt descriptor without an address; the direct cast throws
                // InvalidCastException if MakeSymbolS returns some other type.
                _instance = (IntHandle)TagDescriptor.MakeSymbolS(PlcValueType.DInt, typeof(int));
            }
        }

        return _instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object DefaultValue()
    {
        return 0;
    }

    public static IntHandle Create(Address address)
    {
        return (IntHandle)TagDescriptor.MakeSymbolS(PlcValueType.DInt, typeof(int), address);
    }

    public static IntHandle Create(Address address, TagName tagName)
    {
        return (IntHandle)TagDescriptor.MakeSymbolS(PlcValueType.DInt, typeof(int), address, tagName);
    }

    public override ITypedItem CreateAccessor()
    {
        return new IntAccessor(this);
    }
}

internal sealed class WordBuffer : BufferBase
{
    internal WordBuffer(Context address) : base(address)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object DefaultValue()
    {
        // The default is a zero-filled uint array whose length is GetSize(); for example, a size
        // of 4 gives four zeros.
        return new uint[this.GetSize()];
    }

    public static WordBuffer FromWord(int maxIndex)
    {
        // Each overload describes DWord elements read as uint and passes maxIndex on to
        // MakeSymbolS.
        return (WordBuffer)TagDescriptor.MakeSymbolS(PlcValueType.DWord, typeof(uint), maxIndex);
    }

    public static WordBuffer FromWord(Address address, int maxIndex)
    {
        return (WordBuffer)TagDescriptor.MakeSymbolS(PlcValueType.DWord, typeof(uint), address, maxIndex);
    }

    public static WordBuffer FromWord(Address address, TagName tagName, int maxIndex)
    {
        return (WordBuffer)TagDescriptor.MakeSymbolS(PlcValueType.DWord, typeof(uint), address, tagName, maxIndex);
    }

    public override ITypedItem CreateAccessor()
    {
        // The accessor wraps this descriptor, so reads go through UIntArrayTag.
        return new UIntArrayTag(this);
    }
}

#endregion
