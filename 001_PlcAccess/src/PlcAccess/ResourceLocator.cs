/*
 * Finds and caches one ResourceManager per type so callers can read localized strings by name.
 * Every public entry point checks its arguments and then calls TryGetManager. On a cache miss,
 * TryGetManager first looks in the type's assembly for a manifest resource whose name ends with
 * the type name plus a suffix. If none matches, it looks for a static member of the type that
 * yields a ResourceManager. Only successful lookups are cached, so a type without resources is
 * searched again on every call. When no manager is found, callers get null rather than an
 * exception.
 */
using System.Collections.Generic;
using System.Resources;

namespace PlcAccess
{
    internal static class ResourceLocator
    {
        /// <summary>
        /// Keyed by the requested type and holding only managers that were found, never null
        /// entries; every access happens under syncRoot.
        /// </summary>
        private static readonly Dictionary<System.Type, ResourceManager> managers =
            new Dictionary<System.Type, ResourceManager>();

        private static readonly object syncRoot =
            new object();

        public static ResourceManager ManagerOf<T>() where T : class
        {
            return ManagerOf(typeof(T));
        }

        /// <summary>
        /// Returns the out value of TryGetManager directly, so the result is null when neither
        /// search finds a manager.
        /// </summary>
        public static ResourceManager ManagerOf(System.Type type)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445202027), false);

            ResourceManager manager;
            TryGetManager(type, out manager);

            return manager;
        }

        /// <summary>
        /// Returns null both when the type has no manager and when the manager has no resource with
        /// this name; the current UI culture is used.
        /// </summary>
        public static string GetString(System.Type type, string name)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445202027), false);
            Guard2.EnsureNotNull(name, StringResources.GetString(-1445202015), false);

            ResourceManager manager;
            if (TryGetManager(type, out manager))
            {
                return manager.GetString(name);
            }

            return null;
        }

        /// <summary>
        /// Same as GetString but resolves the name in the given culture; ResourceManager falls back
        /// to the current UI culture when culture is null.
        /// </summary>
        public static string GetStringCulture(System.Type type, string name,
                               System.Globalization.CultureInfo culture)
        {
            Guard2.EnsureNotNull(type, StringResources.GetString(-1445202027), false);
            Guard2.EnsureNotNull(name, StringResources.GetString(-1445202015), false);

            ResourceManager manager;
            if (TryGetManager(type, out manager))
            {
                return manager.GetString(name, culture);
            }

            return null;
        }

        /// <summary>
        /// The cache check, the reflection search and the Add all run under one lock. Without it,
        /// two threads missing on the same type could both reach Add, and the second would throw on
        /// the duplicate key.
        /// </summary>
        private static bool TryGetManager(System.Type type, out ResourceManager manager)
        {
            lock (syncRoot)
            {
                if (!managers.TryGetValue(type, out manager))
                {
                    // The manifest search runs first and the accessor search only if it fails;
                    // when both fail, manager stays null and nothing is cached.
                    if (TryFindManifestResource(type, out manager) ||
                        TryFindAccessor(type, out manager))
                    {
                        managers.Add(type, manager);
                    }
                }

                return manager != null;
            }
        }

        /// <summary>
        /// Scans public and non-public static members and keeps the first non-null ResourceManager.
        /// It is read either from a property of that type or by invoking, with no arguments, a
        /// method that returns it.
        /// </summary>
        private static bool TryFindAccessor(System.Type
                                                             type, out ResourceManager manager)
        {
            manager = null;
            System.Reflection.BindingFlags
                flags =
                    System.Reflection.BindingFlags.Static |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.InvokeMethod |
                    System.Reflection.BindingFlags.GetProperty;

            foreach (var member
                in type.GetMembers(flags))
            {
                var property
                    = member as
                        System.Reflection.PropertyInfo;
                if (property != null
                    && property.PropertyType ==
                    typeof(ResourceManager))
                {
                    // A null target reads a static property.
                    manager = property.GetValue(null) as
                        ResourceManager;
                }
                else
                {
                    var method
                        = member as
                            System.Reflection.MethodInfo;
                    if (method != null
                        && method.ReturnType ==
                        typeof(ResourceManager)
                        && method.GetParameters().Length == 0
                        && !method.ContainsGenericParameters)
                    {
                        manager = method.Invoke(null, null) as
                            ResourceManager;
                    }
                }

                // A null result, whether from a non-matching member or an accessor that returned
                // null, moves the loop on to the next member.
                if (manager != null)
                {
                    break;
                }
            }

            return manager != null;
        }

        /// <summary>
        /// Takes the first manifest resource whose name, case-insensitively, is (or ends with a dot
        /// and) the type name plus the suffix. It builds a ResourceManager over that resource without checking
        /// the resource's contents.
        /// </summary>
        private static bool TryFindManifestResource(System.Type
                                                              type, out ResourceManager manager)
        {
            manager = null;
            string
                suffix =
                    type.Name + StringResources.GetString(-1445201998);
            foreach (var resourceName in
                type.Assembly.GetManifestResourceNames())
            {
                if (resourceName.Equals(suffix, System.StringComparison.OrdinalIgnoreCase) || resourceName.EndsWith(
                    "." + suffix,
                    System.StringComparison.OrdinalIgnoreCase)
                )
                {
                    // Dropping the part after the last dot gives the base name ResourceManager
                    // expects, for example "Ns.Foo.ext" becomes "Ns.Foo".
                    string
                        baseName =
                            System.IO.Path.GetFileNameWithoutExtension(
                                resourceName);

                    manager = new ResourceManager(baseName,
                                            type.Assembly);
                    break;
                }
            }

            return manager != null;
        }
    }
}
