/// <summary>
/// 表示一个持有源对象和目标对象的组件的抽象类。
/// </summary>
internal abstract class ComponentBase
{
	private IDescriptor source;

	private ErrorStatus target;

	/// <summary>
	/// 以指定的源对象和目标对象对当前类型进行初始化。
	/// </summary>
	protected ComponentBase(IDescriptor 日期时间, ErrorStatus 数据端类型)
	{
		// Both arguments are checked before either is stored, so a failed check leaves no partial
		// state.
		Guard.bqp(日期时间, ResourceStrings2.GetString(-1955386134), false);
		Guard.bqp(数据端类型, ResourceStrings2.GetString(-1955386151), false);
		source = 日期时间;
		target = 数据端类型;
	}

	/// <summary>
	/// 获取源对象。
	/// </summary>
	/// <returns>构造时指定的源对象。</returns>
	public IDescriptor GetSource()
	{
		return source;
	}

	/// <summary>
	/// 获取目标对象。
	/// </summary>
	/// <returns>构造时指定的目标对象。</returns>
	public ErrorStatus GetTarget()
	{
		return target;
	}
}
