/*
 * Lists, in declaration order, the parameter types of a method found by a resolved name on a
 * delegate type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class DelegateParameterTypes {
    private static IEnumerable<Type> GetParameterTypes<TDelegate>() where TDelegate : Delegate {
        // The reflection lookup runs when the method is called; only the projection to types is
        // deferred until enumeration.
        return from e in (from e in typeof(TDelegate).GetMethod(StringResolver.GetString(1496440198)).GetParameters()
                          select new Pair<ParameterInfo, Type>(e, e.ParameterType))
               select e.Second();
    }
}
