/// <summary>
/// Describes a DWord PLC value mapped to uint, with a default of 0. The parameterless GetInstance
/// creates one shared instance on first use, under a lock so that concurrent first calls build it
/// once. The address overloads return whatever Address2.Create yields, with no caching here.
/// GetSessionInfo wraps this description in a DWordTag.
/// </summary>
internal sealed class DWordVariable : DeviceSessionBase
{
	internal DWordVariable(ExpressionHost plcAddress) : base(plcAddress)
	{
	}

	public static DWordVariable GetInstance()
	{
		lock (syncRoot)
		{
			if (instance == null)
			{
				instance = (DWordVariable)Address2.Create(DataType.DWord, typeof(uint));
			}
		}
		return instance;
	}

	public override object DefaultValue
	{
		get
		{
			return 0u;
		}
	}

	public static DWordVariable GetInstance(Address address)
	{
		return (DWordVariable)Address2.Create(DataType.DWord, typeof(uint), address);
	}

	public static DWordVariable GetInstance(Address address, CacheKey name)
	{
		return (DWordVariable)Address2.Create(DataType.DWord, typeof(uint), address, name);
	}

	public override IDescriptor GetSessionInfo()
	{
		return new DWordTag(this);
	}

	private static DWordVariable instance;

	private static object syncRoot = new object();
}
