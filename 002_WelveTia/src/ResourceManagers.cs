/*
 * Builds ResourceManager instances over a type's assembly and refuses types that lack the
 * attribute checked in each method.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

internal static class ResourceManagers
{
  public static ResourceManager GetResourceManager<T>(string resourceName) where T : Component
  {
    if (!typeof (T).IsDefined(typeof (ObfuscationAttribute)))
      throw new ArgumentException(StringTable.Get(1156735058));
    resourceName = resourceName ?? StringResources.GetSecondText();
    // The base name is T's full name, looked up in T's assembly.
    return new ResourceManager(typeof (T).FullName, typeof (T).Assembly);
  }

  public static ResourceManager GetNamedResourceManager<T>(string resourceName, string suffix) where T : class
  {
    // Component types are refused here. The base name joins resourceName, suffix and the type's
    // short name with the same separator, and a null resourceName is replaced by
    // StringResources.GetSecondText().
    if (typeof (T).IsSubclassOf(typeof (Component)))
      throw new ArgumentException(StringTable.Get(1156735087));
    if (!typeof (T).IsDefined(typeof (ObfuscationAttribute)))
      throw new ArgumentException(StringTable.Get(1156735058));
    resourceName = resourceName ?? StringResources.GetSecondText();
    return new ResourceManager(resourceName + StringTable.Get(1156726158) + suffix + StringTable.Get(1156726158) + typeof (T).Name, typeof (T).Assembly);
  }
}
