/*
 * Builds ResourceManager instances for types in this library's assemblies. Component types get a
 * manager named after their full type name; other classes get one named from a root namespace, a
 * folder and the type's simple name. Both methods require T to carry the attribute tested with
 * IsDefined and throw ArgumentException otherwise. TextDefaults gives the default root namespace
 * (moved here from PlcAccess.cs).
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace PlcAccess
{
    internal static class ResourceManagerFactory
    {
        public static ResourceManager GetResourceManager<T>(string rootNamespace) where T : Component
        {
            if (!typeof(T).IsDefined(typeof(ObfuscationAttribute)))
            {
                throw new ArgumentException(StringResources.GetString(-1445202196));
            }
            rootNamespace = (rootNamespace ?? TextDefaults.GetAlternateText());
            return new ResourceManager(typeof(T).FullName, typeof(T).Assembly);
        }

        public static ResourceManager GetNamedResourceManager<T>(string rootNamespace, string folder) where T : class
        {
            // Component subclasses are refused here and must use GetResourceManager instead.
            if (typeof(T).IsSubclassOf(typeof(Component)))
            {
                throw new ArgumentException(StringResources.GetString(-1445202143));
            }
            if (!typeof(T).IsDefined(typeof(ObfuscationAttribute)))
            {
                throw new ArgumentException(StringResources.GetString(-1445202196));
            }
            rootNamespace = (rootNamespace ?? TextDefaults.GetAlternateText());
            // The base name is rootNamespace, separator, folder, separator, type name, with the
            // separator read from string resources; a null rootNamespace has already been replaced
            // by TextDefaults.GetAlternateText().
            return new ResourceManager(rootNamespace + StringResources.GetString(-1445220374) + folder + StringResources.GetString(-1445220374) + typeof(T).Name, typeof(T).Assembly);
        }
    }

    internal static class TextDefaults
    {
        public static string GetDefaultText() => StringResources.GetString(-1445220269);

        public static string GetAlternateText() => StringResources.GetString(-1445202529);
    }
}
