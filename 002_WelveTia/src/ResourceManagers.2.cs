using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

internal static class ResourceManagers
{
	public static ResourceManager CreateResourceManager<T>(string baseName) where T : Component
	{
		if(!typeof(T).IsDefined(typeof(ObfuscationAttribute)))
			throw new ArgumentException(ResourceStrings2.GetString(-1955393422));

		baseName = baseName ?? lp.cda();
		return new ResourceManager(typeof(T).FullName, typeof(T).Assembly);
	}

	public static ResourceManager CreateResourceManager<T>(string baseName, string resourceSet) where T : class
	{
		// Component types are refused here and must use the other overload.
		if(typeof(T).IsSubclassOf(typeof(Component)))
			throw new ArgumentException(ResourceStrings2.GetString(-1955393097));
		if(!typeof(T).IsDefined(typeof(ObfuscationAttribute)))
			throw new ArgumentException(ResourceStrings2.GetString(-1955393422));

		baseName = baseName ?? lp.cda();
		// The resource name joins the base name, the resource set and the type's short name with
		// the same separator string.
		return new ResourceManager(baseName + ResourceStrings2.GetString(-1955388502) + resourceSet + ResourceStrings2.GetString(-1955388502) + typeof(T).Name, typeof(T).Assembly);
	}
}
