namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Used by the compiler to embed code.
    /// </summary>
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        /// <summary>
        /// Initializes an instance of the EmbeddedAttribute class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
