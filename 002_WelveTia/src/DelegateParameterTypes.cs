/*
 * Lists the parameter types of a delegate's method, looked up by a resource-string name, by
 * pairing each parameter with its type and keeping the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Provides access to the parameter types of delegates.
/// </summary>
internal static class DelegateParameterTypes
{
    private static IEnumerable<Type> GetParameterTypes<TDelegate>() where TDelegate : Delegate
    {
        return typeof(TDelegate).GetMethod(ResourceStrings2.GetString(-1955393518)).
            GetParameters().
            Select(e => new Pair<ParameterInfo, Type>(e, e.ParameterType)).
            Select(e => e.Second());
    }
}
