/*
 * Creates ResourceManager instances for types marked with the attribute checked in each method,
 * reading resources from the type's own assembly. Component types use their full type name as base
 * name; other types use a name built from a root namespace, a scope and the type name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;

internal static class ResourceManagerFactory {
    /// <summary>
    /// T must carry the checked attribute, otherwise ArgumentException is thrown; the base name is
    /// typeof(T).FullName.
    /// </summary>
    public static ResourceManager CreateResourceManager<T>(string rootNamespace) where T : Component {
        if (!typeof(T).IsDefined(typeof(ObfuscationAttribute))) {
            throw new ArgumentException(StringResolver.GetString(1596900100));
        }

        rootNamespace = rootNamespace ?? NamespaceRoot.GetPrimaryText();

        return new ResourceManager(typeof(T).FullName, typeof(T).Assembly);
    }

    public static ResourceManager CreateScopedResourceManager<T>(string rootNamespace, string scope) where T : class {
        // Component types are rejected here and belong to CreateResourceManager; the attribute is
        // required as in that method.
        if (typeof(T).IsSubclassOf(typeof(Component))) {
            throw new ArgumentException(StringResolver.GetString(1596900161));
        }
        if (!typeof(T).IsDefined(typeof(ObfuscationAttribute))) {
            throw new ArgumentException(StringResolver.GetString(1596900100));
        }

        rootNamespace = rootNamespace ?? NamespaceRoot.GetPrimaryText();

        // With root namespace R, scope S and type name N, the base name is R, S and N joined by
        // the resolved separator; a null rootNamespace takes NamespaceRoot.GetPrimaryText(), and a
        // null scope adds nothing between the two separators.
        return new ResourceManager($"{rootNamespace}{StringResolver.GetString(1596910964)}{scope}{StringResolver.GetString(1596910964)}{typeof(T).Name}", typeof(T).Assembly);
    }
}
