namespace WelveTia;

/// <summary>
/// Gives access to the type information of a licence.
/// </summary>
[Preserve]
public interface ILicenseType
{
	/// <summary>
	/// Gets the name of the licence type.
	/// </summary>
	string Name { get; }

	/// <summary>
	/// Gets the human-readable description of the licence type.
	/// </summary>
	string Description { get; }
}
