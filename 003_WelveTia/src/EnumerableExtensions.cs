using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 提供将 <see cref="IEnumerable"/> 的实现转换为 <see cref="IEnumerable{T}"/> 的实现功能。
/// </summary>
internal static class EnumerableExtensions
{
	/// <summary>
	/// Items already of type T pass through unchanged; anything else goes through
	/// Convert.ChangeType, which throws for null or non-convertible items, and this only happens
	/// when the result is enumerated.
	/// </summary>
	public static IEnumerable<T> CastTo<T>(this IEnumerable source)
	{
		Type type = typeof(T);
		foreach (object item in source)
		{
			if (item is T)
			{
				yield return (T)item;
				continue;
			}
			// This uses the current thread culture, so string-to-number results depend on it.
			yield return (T)Convert.ChangeType(item, type);
		}
	}
}
