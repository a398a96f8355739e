namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Used by the compiler to embed code.
    /// </summary>
    [global::System.AttributeUsageAttribute(
        global::System.AttributeTargets.Class |
        global::System.AttributeTargets.Method |
        global::System.AttributeTargets.Struct |
        global::System.AttributeTargets.Parameter |
        global::System.AttributeTargets.Property |
        global::System.AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed class IsReadOnlyAttribute : global::System.Attribute
    {
        /// <summary>
        /// Initializes an instance of the IsReadOnlyAttribute class.
        /// </summary>
        public IsReadOnlyAttribute()
        {
        }
    }
}
