/*
 * FieldAccessor, moved out of Implementations.cs.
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
/// フィールドを介して値を読み書きするデータアイテム
/// </summary>
internal sealed partial class FieldAccessor : DataItemBase
{
    private FieldInfo? field;

    public FieldAccessor(TrimmedName location, PlcTag type, FieldInfo field)
        : base(location, type)
    {
        this.field = field;
    }

    public FieldInfo GetField()
    {
        return field;
    }


    public override IPlcNode WithLocation(PlcValue2 newParent)
    {
        ArgumentGuard.ValidateNotNull(newParent, StringTable.Get(1156722583), false);

        if (GetDataType().IsDirectlyAddressable())
            return this;

        // Same rebinding rule as PropertyAccessor.WithLocation, sharing the same FieldInfo.
        return new FieldAccessor(GetLocation(), GetDataType().WithSource(newParent), field);
    }

    public override string ToString()
    {
        // Delegates to FieldInfo's text, which shows the field type and name.
        return field.ToString();
    }

    protected override object? ReadRaw(DynamicRecord owner)
    {
        // Reads the field directly from owner, with no getter code in between.
        return field.GetValue(owner);
    }

    protected override bool CheckAccess(DynamicRecord owner)
    {
        // Access is granted only to accessors found in the owner's Members collection.
        return owner.Members.Contains(this);
    }

    protected override DataItemBase Wrap(PlcAddress2 type)
    {
        // The child accessor shares this FieldInfo and takes its type from GetChild on the current
        // data type.
        return new FieldAccessor(GetLocation(), GetDataType().GetChild(type), field);
    }

    protected override void WriteRaw(DynamicRecord owner, object? value)
    {
        // Writes the field directly, and unlike PropertyAccessor.WriteRaw no property-changed
        // notification follows, so listeners on owner are not told of this change.
        field.SetValue(owner, value);
    }
}
