/// <summary>
/// The folder part of the resource names of the licence Designer classes, as
/// ResourceManagers.GetNamedResourceManager joins it between the root namespace and the type name
/// (the same folders 001's Designer classes pass).
/// </summary>
internal static class ResourceNames
{
    internal const string Guard = "Lorvirix.GuardResources";

    internal const string LicenseExtensions = "Lorvirix.Licensing.LicenseExtensionsResources";

    internal const string LicenseValidator = "Lorvirix.Licensing.LicenseValidatorResources";
}
