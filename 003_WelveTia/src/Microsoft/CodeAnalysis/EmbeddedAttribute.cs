namespace Microsoft.CodeAnalysis
{
	/// <summary>
	/// Compiler generated attribute
	/// </summary>
#if !MANUAL_SOURCE_PACK_INCLUDE
	[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
#endif
	[global::System.AttributeUsage(global::System.AttributeTargets.Module | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}
