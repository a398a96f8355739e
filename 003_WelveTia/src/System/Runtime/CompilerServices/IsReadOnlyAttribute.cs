namespace System.Runtime.CompilerServices
{
#if !MANUAL_SOURCE_PACK_INCLUDE
	[global::Microsoft.CodeAnalysis.EmbeddedAttribute, global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
#endif
	[global::System.AttributeUsage(global::System.AttributeTargets.Struct | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	internal sealed class IsReadOnlyAttribute : global::System.Attribute
	{
		public IsReadOnlyAttribute()
		{

		}
	}
}
