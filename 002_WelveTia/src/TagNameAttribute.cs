using System;
using System.Diagnostics;

/// <summary>
/// Specifies a tag name for a field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class TagNameAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string value;

    public TagNameAttribute(string value)
    {
        this.value = value;
    }

    public string GetTagName()
    {
        return value;
    }
}
