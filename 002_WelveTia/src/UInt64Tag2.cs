/// <summary>
/// Session descriptor for LWord values held as ulong. GetInstance lazily creates one shared
/// unaddressed instance, and the Create overloads build addressed ones through Address2.Create. The
/// default value is 0, and GetSessionInfo wraps this instance in a UInt64Tag.
/// </summary>
internal sealed class UInt64Tag2 : DeviceSessionBase {
    private static UInt64Tag2 instance;
    internal UInt64Tag2(ExpressionHost host) : base(host) {
    }
    private static global::System.Object syncRoot = new object();
    public static UInt64Tag2 GetInstance() {
        lock (syncRoot) {
            // The null check runs inside the lock, so concurrent first calls create only one
            // instance.
            if (instance == null) {
                instance = (UInt64Tag2)(object)Address2.Create(DataType.LWord, typeof(ulong));
            }
        }
        return instance;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object CreateDefaultValue() {
        return 0ul;
    }
    public static UInt64Tag2 Create(Address address) {
        return (UInt64Tag2)(object)Address2.Create(DataType.LWord, typeof(ulong), address);
    }
    public static UInt64Tag2 Create(Address address, CacheKey name) {
        return (UInt64Tag2)(object)Address2.Create(DataType.LWord, typeof(ulong), address, name);
    }
    public override IDescriptor GetSessionInfo() {
        return new UInt64Tag(this);
    }
}
