/*
 * Marks a field with one label string, at most once per field, which GetLabel returns unchanged.
 */
using System;

[AttributeUsageAttribute(AttributeTargets.Field, AllowMultiple = false)]
sealed class LabelAttribute : Attribute
{
    readonly string value;

    public LabelAttribute(string value)
    {
        this.value = value;
    }

    public string GetLabel()
    {
        return value;
    }
}
