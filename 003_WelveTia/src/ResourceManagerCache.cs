/*
 * Finds and caches a ResourceManager per type, shared by all threads through one lock. A lookup
 * first tries a manifest resource of the type's assembly whose name ends with the type name plus a
 * resolved suffix, then a static property or parameterless method of the type that returns a
 * ResourceManager. Only successful lookups are cached, so a type without resources is searched
 * again on every call. The string helpers return null when no manager is found, and also when the
 * manager lacks the named entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;

internal static class ResourceManagerCache {
    /// <summary>
    /// Entries are only added, never removed, so a manager once found is kept for the life of the
    /// process.
    /// </summary>
    private static readonly Dictionary<Type, ResourceManager> cache = new Dictionary<Type, ResourceManager>();

    private static readonly object syncRoot = new object();

    public static ResourceManager GetResourceManagerOf<T>() where T : class {
        return GetResourceManager(typeof(T));
    }

    public static ResourceManager GetResourceManager(Type type) {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596900029), false);

        ResourceManager resourceManager;
        TryGetResourceManager(type, out resourceManager);
        // Null when neither manifest resources nor a static member supply a manager for the type.
        return resourceManager;
    }

    public static string GetStringResource(Type type, string name) {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596900029), false);
        ArgumentGuard.ValidateNotNull(name, StringResolver.GetString(1596900033), false);

        ResourceManager resourceManager;
        if (TryGetResourceManager(type, out resourceManager)) {
            return resourceManager.GetString(name);
        }

        return null;
    }

    public static string GetLocalizedString(Type type, string name, CultureInfo culture) {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596900029), false);
        ArgumentGuard.ValidateNotNull(name, StringResolver.GetString(1596900033), false);

        ResourceManager resourceManager;
        if (TryGetResourceManager(type, out resourceManager)) {
            // A null culture makes ResourceManager use the current UI culture.
            return resourceManager.GetString(name, culture);
        }

        return null;
    }

    private static bool TryGetResourceManager(Type type, out ResourceManager resourceManager) {
        // The whole find-and-add runs under the lock, including static member code invoked during
        // discovery, so two threads never add the same type twice and Dictionary.Add cannot throw
        // for a duplicate key.
        lock (ResourceManagerCache.syncRoot) {
            if (!ResourceManagerCache.cache.TryGetValue(type, out resourceManager)) {
                if (ResourceManagerCache.TryFindManifestResourceManager(type, out resourceManager) || ResourceManagerCache.TryFindResourceManagerMember(type, out resourceManager)) {
                    ResourceManagerCache.cache.Add(type, resourceManager);
                }
            }

            return resourceManager != null;
        }
    }

    private static bool TryFindResourceManagerMember(Type type, out ResourceManager resourceManager) {
        resourceManager = null;

        BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.InvokeMethod;

        // The first non-null ResourceManager wins; when several members qualify, the result
        // follows the order GetMembers returns, which is not guaranteed. Members that return null
        // are skipped and the scan continues.
        foreach (MemberInfo member in type.GetMembers(bindingFlags)) {
            PropertyInfo p = member as PropertyInfo;
            if (p != null && p.PropertyType == typeof(ResourceManager)) {
                resourceManager = p.GetValue(null) as ResourceManager;
            }
            else {
                MethodInfo m = member as MethodInfo;
                if (m != null && m.ReturnType == typeof(ResourceManager) && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) {
                    resourceManager = m.Invoke(null, null) as ResourceManager;
                }
            }

            if (resourceManager != null) { break; }
        }

        return resourceManager != null;
    }

    private static bool TryFindManifestResourceManager(Type type, out ResourceManager resourceManager) {
        resourceManager = null;

        string suffix = $"{type.Name}{StringResolver.GetString(1596900054)}";

        foreach (string manifestResource in type.Assembly.GetManifestResourceNames()) {
            // Matches the whole name or a name ending in a dot plus the suffix, ignoring case, so
            // a type whose name is only the tail of a longer name segment does not match.
            if (string.Equals(manifestResource, suffix, StringComparison.OrdinalIgnoreCase) || manifestResource.EndsWith("." + suffix, StringComparison.OrdinalIgnoreCase)) {
                // Drops the last dotted segment as if it were a file extension: a resource named
                // X.Y.Z yields base name X.Y, which ResourceManager then resolves in the type's
                // assembly.
                string baseName = Path.GetFileNameWithoutExtension(manifestResource);
                resourceManager = new ResourceManager(baseName, type.Assembly);
                break;
            }
        }

        return resourceManager != null;
    }
}
