/*
 * Read-only name and description of a licence type.
 */
namespace WelveTia
{
    [Preserve]
    public interface ILicenseType
    {
        string Name { get; }

        string Description { get; }
    }
}
