/*
 * PropertyAccessor, moved out of Implementations.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrator.Advanced;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;

/// <summary>
/// プロパティを介して値を読み書きするデータアイテム
/// </summary>
internal sealed partial class PropertyAccessor : DataItemBase
{
    private PropertyInfo? property;

    public PropertyAccessor(TrimmedName location, PlcTag type, PropertyInfo property)
        : base(location, type)
    {
        this.property = property;
    }

    public PropertyInfo GetProperty()
    {
        return property;
    }


    /// <summary>
    /// A directly addressable type returns this same accessor. Otherwise a new accessor over the
    /// same PropertyInfo is built with the type rebound to newParent, and this one is left
    /// unchanged.
    /// </summary>
    public override IPlcNode WithLocation(PlcValue2 newParent)
    {
        ArgumentGuard.ValidateNotNull(newParent, StringTable.Get(1156722583), false);

        if (GetDataType().IsDirectlyAddressable())
            return this;

        return new PropertyAccessor(GetLocation(), GetDataType().WithSource(newParent), property);
    }

    public override string ToString()
    {
        // Delegates to PropertyInfo's text, which shows the property type and name.
        return property.ToString();
    }

    protected override object? ReadRaw(DynamicRecord owner)
    {
        // Invokes the getter on owner; the null index arguments mean a non-indexed property, so an
        // indexer property would throw here.
        return property.GetValue(owner, null);
    }

    protected override bool CheckAccess(DynamicRecord owner)
    {
        // Access is granted only to accessors found in the owner's Members collection by Contains.
        return owner.Members.Contains(this);
    }

    protected override DataItemBase Wrap(PlcAddress2 type)
    {
        // Like WithLocation, but the new type comes from GetChild(type) on the current data type,
        // still sharing the same PropertyInfo.
        return new PropertyAccessor(GetLocation(), GetDataType().GetChild(type), property);
    }

    protected override void WriteRaw(DynamicRecord owner, object? value)
    {
        // The value is stored before the notification is raised, so listeners that read the
        // property see the new value. If the setter throws, reflection passes the exception on and
        // no notification is raised.
        property.SetValue(owner, value, null);
        owner.RaisePropertyChanged(property.Name);
    }
}
