/*
 * Builds typed delegates to methods found by reflection, matching public or non-public methods by
 * name and by the parameter types of the requested delegate type. Static and open-instance lookups
 * bind with no target through BindMethodDelegate, while instance lookups close over the given
 * object through CreateDelegate. Each lookup returns null when no method matches, so callers must
 * check the result before invoking it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static partial class DelegateFactory {
    public static TDelegate CreateStaticDelegate<TDelegate>(Type type, string methodName) where TDelegate : Delegate {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596900363), false);
        ArgumentGuard.ValidateNotEmpty(methodName, StringResolver.GetString(1596900379));
        BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;
        IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();

        // The parameter array has to match the delegate's parameter list; a method found here but
        // with an incompatible return type makes Delegate.CreateDelegate throw ArgumentException
        // rather than return null.
        MethodInfo method = type.GetMethod(methodName, bindingFlags, null, parameterTypes.ToArray(), null);
        if (method == null) { return null; }

        return DelegateFactory.BindMethodDelegate<TDelegate>(method);
    }

    public static TDelegate CreateInstanceDelegate<TDelegate>(object target, string methodName) where TDelegate : Delegate {
        ArgumentGuard.ValidateNotNull(target, StringResolver.GetString(1596915188), false);
        ArgumentGuard.ValidateNotEmpty(methodName, StringResolver.GetString(1596900379));
        BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();

        // Searches the runtime type of target, so a method declared on a derived class is found
        // even when target is passed as a base type.
        MethodInfo method = target.GetType().GetMethod(methodName, bindingFlags, null, parameterTypes.ToArray(), null);
        if (method == null) { return null; }

        return DelegateFactory.CreateDelegate<TDelegate>(target, method);
    }

    public static TDelegate CreateOpenInstanceDelegate<TDelegate>(string methodName) where TDelegate : Delegate {
        ArgumentGuard.ValidateNotEmpty(methodName, StringResolver.GetString(1596900379));
        BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        IEnumerable<Type> parameterTypes = GetParameterTypes<TDelegate>();

        // An open instance delegate needs its first parameter as the owner, so a parameterless
        // delegate type has no type to search and is rejected.
        if (!parameterTypes.Any()) { throw new ArgumentException(string.Format(StringResolver.GetString(1596900394), typeof(TDelegate)) + StringResolver.GetString(1596900439)); }

        // The first delegate parameter names the type to search and the rest form the method
        // signature; for delegate parameters (Foo, int), an instance method on Foo taking a single
        // int is sought.
        MethodInfo method = parameterTypes.First().GetMethod(methodName, bindingFlags, null, parameterTypes.Skip(1).ToArray(), null);
        if (method == null) { return null; }

        return DelegateFactory.BindMethodDelegate<TDelegate>(method);
    }

    /// <summary>
    /// Returns a <see cref="Delegate" /> based on the specified <see cref="MethodInfo" />.
    /// </summary>
    /// <typeparam name="TDelegate">The type of the delegate to be returned.</typeparam>
    /// <param name="method">The method for which a delegate is to be returned.</param>
    /// <returns>A <see cref="Delegate" /> based on the specified <see cref="MethodInfo" />.</returns>
    internal static TDelegate BindMethodDelegate<TDelegate>(MethodInfo method) where TDelegate : Delegate {
        ArgumentGuard.ValidateNotNull(method, StringResolver.GetString(1596900236), false);
        return DelegateFactory.CreateDelegate<TDelegate>(null, method);
    }

    /// <summary>
    /// A null target gives a static or open instance delegate.
    /// </summary>
    internal static TDelegate CreateDelegate<TDelegate>(object target, MethodInfo method) where TDelegate : Delegate {
        // The cast cannot fail at run time, because Delegate.CreateDelegate returns an instance of
        // the requested type or throws ArgumentException when the method cannot be bound.
        return (TDelegate) Delegate.CreateDelegate(typeof(TDelegate), target, method);
    }

    private static IEnumerable<Type> GetParameterTypes<TDelegate>() where TDelegate : Delegate {
        // Reads the parameter types of the method that the resolved name selects on the delegate
        // type; if no such method exists, GetMethod returns null and the chained call throws
        // NullReferenceException.
        return typeof(TDelegate).GetMethod(StringResolver.GetString(1596900324)).GetParameters().Select(p => new { p, p.ParameterType }).Select(entry => entry.ParameterType);
    }
}
