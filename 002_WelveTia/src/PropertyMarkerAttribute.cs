/*
 * Attribute that can be placed only on properties; it holds no data.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class PropertyMarkerAttribute: Attribute
{ }
