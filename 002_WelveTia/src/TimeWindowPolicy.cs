using System;

/// <summary>
/// 表示一个值为 <see cref="TimeSpan"/> 的类型记录节点。此类不可被继承。
/// </summary>
internal sealed class TimeWindowPolicy : ValueTag<TimeSpan>
{
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定记录类型。
	/// </summary>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	public TimeWindowPolicy(CacheKey 记录类型) : this(记录类型, TimeSpanVariable.ZeroSpan)
	{

	}
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定记录类型及时间跨度值。
	/// </summary>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	/// <param name="包数据长度">时间跨度值。</param>
	/// <exception cref="ArgumentOutOfRangeException"/>
	public TimeWindowPolicy(CacheKey 记录类型, TimeSpan 包数据长度) : this(TimeSpanVariable.GetInstance(), 记录类型, 包数据长度)
	{
	}
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定地址及记录类型。
	/// </summary>
	/// <param name="编码方式"><see cref="Address"/> 类型的对象。</param>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	public TimeWindowPolicy(Address 编码方式, CacheKey 记录类型) : this(TimeSpanVariable.Create(编码方式), 记录类型, TimeSpanVariable.ZeroSpan)
	{

	}
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定地址、记录类型及时间跨度值。
	/// </summary>
	/// <param name="编码方式"><see cref="Address"/> 类型的对象。</param>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	/// <param name="包数据长度">时间跨度值。</param>
	public TimeWindowPolicy(Address 编码方式, CacheKey 记录类型, TimeSpan 包数据长度) : this(TimeSpanVariable.Create(编码方式), 记录类型, 包数据长度)
	{

	}
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定变量及记录类型。
	/// </summary>
	/// <param name="编码方式"><see cref="TimeSpanVariable"/> 类型的对象。</param>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	public TimeWindowPolicy(TimeSpanVariable 编码方式, CacheKey 记录类型) : this(编码方式, 记录类型, TimeSpanVariable.ZeroSpan)
	{
	}
	/// <summary>
	/// 创建一个 <see cref="TimeWindowPolicy"/> 类型的实例并指定变量、记录类型及时间跨度值。
	/// </summary>
	/// <param name="编码方式"><see cref="TimeSpanVariable"/> 类型的对象。</param>
	/// <param name="记录类型"><see cref="CacheKey"/> 类型的值。</param>
	/// <param name="包数据长度">时间跨度值，不得小于 <see cref="TimeSpanVariable.ZeroSpan"/> 且不得大于 <see cref="TimeSpanVariable.MaxSpan"/>。</param>
	/// <exception cref="ArgumentOutOfRangeException"/>
	public TimeWindowPolicy(TimeSpanVariable 编码方式, CacheKey 记录类型, TimeSpan 包数据长度) : base((Address2)编码方式, 记录类型, 包数据长度)
	{
		// Every constructor ends here, so this is the single range check; ZeroSpan and MaxSpan
		// themselves are accepted, and anything outside throws after the base constructor has
		// already run.
		if (包数据长度 < TimeSpanVariable.ZeroSpan || 包数据长度 > TimeSpanVariable.MaxSpan)
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955388704));
	}
	/// <summary>
	/// 返回一个使用给定地址和当前实例的参数成员创建的节点副本。
	/// </summary>
	/// <param name="编码方式"><see cref="Address"/> 类型的对象。</param>
	/// <returns>新的节点，或无需重建时的当前实例。</returns>
	public override BoundNode Retarget(Address 编码方式)
	{
		// The address is checked before Tag() is read, so a null address fails without touching
		// the tag.
		Guard.bqp(编码方式, ResourceStrings2.GetString(-1955383936), false);
		// When deb() is true on the current tag the node is shared as is instead of being copied,
		// so callers must not assume a new instance.
		bool num = Tag().deb();
		if (num)
		{
			return this;
		}
		// The double cast through object compiles for any result type of ddw, so a result that is
		// not a TimeSpanVariable fails at run time with InvalidCastException.
		return new TimeWindowPolicy((TimeSpanVariable)(object)Tag().ddw(编码方式), TagName(), GetStoredValue());
	}
	/// <summary>
	/// 返回一个使用给定地址和当前实例的参数成员创建的节点副本。
	/// </summary>
	/// <param name="编码方式"><see cref="Address2"/> 类型的对象。</param>
	/// <returns>新的节点。</returns>
	protected override TagBase Wrap(Address2 编码方式)
	{
		// The copy keeps the current tag name and stored value; the stored value passed the range
		// check once, and the constructor checks it again.
		return new TimeWindowPolicy((TimeSpanVariable)(object)编码方式, TagName(), GetStoredValue());
	}
}
