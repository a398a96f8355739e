using System.Reflection;
namespace WelveTia
{
    [Preserve]
    public interface ILicenseType
    {
        /// <summary>
        /// Display name and description of the license kind.
        /// </summary>
        string Name { get; }
        string Description { get; }
    }
}
