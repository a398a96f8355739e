/*
 * Finds a ResourceManager for a type and caches it per type. A lookup first checks the cache, then
 * a manifest resource named after the type, then a static property or parameterless static method
 * of the type returning ResourceManager. Only successful finds are cached, so a type without a
 * manager is searched again on every call. The string overloads return null when no manager is
 * found; otherwise they forward to GetString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

internal static class ResourceManagerLocator
{
	/// <summary>
	/// Holds only non-null managers and is read and written under syncRoot.
	/// </summary>
	private static readonly Dictionary<Type, ResourceManager> managers = new Dictionary<Type, ResourceManager>();

	private static readonly object syncRoot = new object();

	public static ResourceManager GetResourceManager<T>() where T : class
	{
		return GetResourceManager(typeof(T));
	}

	public static ResourceManager GetResourceManager(Type type)
	{
		Guard.bqp(type, ResourceStrings2.GetString(-1955393077), false);
		TryGetResourceManager(type, out var manager);
		return manager;
	}

	public static string GetResourceManager(Type type, string name)
	{
		Guard.bqp(type, ResourceStrings2.GetString(-1955393077), false);
		Guard.bqp(name, ResourceStrings2.GetString(-1955393225), false);
		if (TryGetResourceManager(type, out var manager))
		{
			return manager.GetString(name);
		}
		return null;
	}

	public static string GetResourceManager(Type type, string name, CultureInfo culture)
	{
		Guard.bqp(type, ResourceStrings2.GetString(-1955393077), false);
		Guard.bqp(name, ResourceStrings2.GetString(-1955393225), false);
		if (TryGetResourceManager(type, out var manager))
		{
			return manager.GetString(name, culture);
		}
		return null;
	}

	private static bool TryGetResourceManager(Type type, out ResourceManager manager)
	{
		lock (syncRoot)
		{
			// The whole lookup, reflection included, runs inside the lock, so concurrent first
			// lookups are serialized. On a cache miss the manifest search runs before the member
			// search, and the result is added only when one of them succeeds.
			if (!managers.TryGetValue(type, out manager) && (TryGetFromManifest(type, out manager) || TryGetFromMembers(type, out manager)))
			{
				managers.Add(type, manager);
			}
		}
		return manager != null;
	}

	private static bool TryGetFromMembers(Type type, out ResourceManager manager)
	{
		manager = null;
		// Public and non-public statics are searched; instance members are excluded, which is why
		// values are read with a null target.
		BindingFlags bindingAttr = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.GetProperty;
		foreach (MemberInfo memberInfo in type.GetMembers(bindingAttr))
		{
			// Members are tried in the order GetMembers returns them, and the first that yields a
			// non-null manager wins.
			if (memberInfo is PropertyInfo propertyInfo && propertyInfo.PropertyType == typeof(ResourceManager))
			{
				manager = propertyInfo.GetValue(null) as ResourceManager;
			}
			else if (memberInfo is MethodInfo methodInfo && methodInfo.ReturnType == typeof(ResourceManager) && methodInfo.GetParameters().Length == 0 && !methodInfo.ContainsGenericParameters)
			{
				// Called with no arguments, so only a non-generic static method that takes no
				// parameters is tried.
				manager = methodInfo.Invoke(null, null) as ResourceManager;
			}
			// A member that returns null does not end the search; the loop moves on.
			if (manager != null)
			{
				break;
			}
		}
		return manager != null;
	}

	private static bool TryGetFromManifest(Type type, out ResourceManager manager)
	{
		manager = null;
		// The wanted name is the type's simple name followed by a fixed suffix.
		string text = type.Name + ResourceStrings2.GetString(-1955393248);
		foreach (string manifestResourceName in type.Assembly.GetManifestResourceNames())
		{
			// Case-insensitive match on either the bare name or any name ending in a dot plus it,
			// so a namespace-qualified resource for the type is found.
			if (manifestResourceName.Equals(text, StringComparison.OrdinalIgnoreCase) || manifestResourceName.EndsWith("." + text, StringComparison.OrdinalIgnoreCase))
			{
				// Stripping the text after the last dot gives the base name that ResourceManager
				// expects.
				string text2 = Path.GetFileNameWithoutExtension(manifestResourceName);
				manager = new ResourceManager(text2, type.Assembly);
				break;
			}
		}
		return manager != null;
	}
}
