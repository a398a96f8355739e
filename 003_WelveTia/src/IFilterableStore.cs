using System.Reflection;
using System;
using System.Collections.Generic;

#pragma warning disable 1591

/// <summary>
/// String store whose bulk operations select entries with a caller predicate.
/// </summary>
[Preserve]
interface IFilterableStore
{
    void RemoveWhere( Func<string, bool> predicate );
    IEnumerable<string> FindAll( Func<string, bool> predicate );
    /// <summary>
    /// Acts only on entries matching the predicate, swapping oldValue for newValue.
    /// </summary>
    void ReplaceMatching( Func<string, bool> predicate, string oldValue, string newValue );
}
