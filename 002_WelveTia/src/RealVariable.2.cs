/// <summary>
/// Describes an LReal PLC value mapped to double, with a default of 0. The parameterless
/// GetInstance creates one shared instance on first use, under a lock so it is built once. The
/// address overloads return whatever Address2.Create yields, with no caching here. GetSessionInfo
/// wraps this description in a DoubleTag.
/// </summary>
internal sealed class RealVariable : DeviceSessionBase
{
	internal RealVariable(ExpressionHost plcAddress) : base(plcAddress)
	{
	}

	public static RealVariable GetInstance()
	{
		lock (syncRoot)
		{
			if (instance == null)
			{
				instance = (RealVariable)Address2.Create(DataType.LReal, typeof(double));
			}
		}
		return instance;
	}

	public override object DefaultValue
	{
		get
		{
			return 0d;
		}
	}

	public static RealVariable GetInstance(Address address)
	{
		return (RealVariable)Address2.Create(DataType.LReal, typeof(double), address);
	}

	public static RealVariable GetInstance(Address address, CacheKey name)
	{
		return (RealVariable)Address2.Create(DataType.LReal, typeof(double), address, name);
	}

	public override IDescriptor GetSessionInfo()
	{
		return new DoubleTag(this);
	}

	private static RealVariable instance;

	private static object syncRoot = new object();
}
