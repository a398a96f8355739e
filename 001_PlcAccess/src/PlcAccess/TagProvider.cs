using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    /// The validator TagProviderHolder hands out and the Licenser puts ahead of every other rule:
    /// it classifies the engine's licence state as the base validator does.
    /// </summary>
    [Preserve]
    internal sealed class TagProvider : LicenseValidator
    {
    }
}
