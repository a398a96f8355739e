/// <summary>
/// Describes the date data type. It offers a lazily created shared instance and factories that bind
/// the type to an address and, optionally, a name. CreateInstance returns MinDate as the default
/// value, and GetTypeInfo wraps this type in a DateTag.
/// </summary>
internal sealed class DateTagType : PlcValueType {
	private static DateTagType instance;
	internal DateTagType(TagDescriptor descriptor) : base(descriptor) {
	}
	public static readonly System.DateTime MaxDate = new System.DateTime(2168, 12, 31, 0, 0, 0, 0);
	public static readonly System.DateTime MinDate = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);
	private static object syncRoot = new object();
	public static DateTagType GetInstance() {
		// The lock makes sure that concurrent first calls create only one instance.
		lock (syncRoot) {
			if (instance == null) {
				instance = (DateTagType)(object)PlcTag.Create(PlcDataType.Date, typeof(System.DateTime));
			}
		}
		return instance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CreateInstance() {
		return MinDate;
	}

	public static DateTagType Create59(PlcValue2 address) {
		return (DateTagType)(object)PlcTag.Create(PlcDataType.Date, typeof(System.DateTime), address);
	}

	public static DateTagType Create58(PlcValue2 address, TrimmedName name) {
		return (DateTagType)(object)PlcTag.Create(PlcDataType.Date, typeof(System.DateTime), address, name);
	}

	public override ITyped GetTypeInfo() {
		return new DateTag(this);
	}
}
