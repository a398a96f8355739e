/*
 * ConfigurationSettings, moved out of Implementations.cs.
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
/// タグの情報を保持するクラス
/// </summary>
internal sealed class ConfigurationSettings : IPlcInfo
{
    /// <summary>
    /// 名前
    /// </summary>
    private string? name;

    /// <summary>
    /// 作成者
    /// </summary>
    private IPlcDevice2 device;

    /// <summary>
    /// Each string field is set by a setter with a different name: SetGroup sets comment,
    /// SetComment sets format, SetAlias sets unit, SetSource sets description, SetFormat sets
    /// typeName, SetLabel sets symbol and SetTooltip sets tooltip.
    /// </summary>
    private string? comment;

    private string? format;

    private string? unit;

    private string? description;

    private string? typeName;

    private string? symbol;

    private string? tooltip;

    /// <summary>
    /// タイムスタンプ
    /// </summary>
    private DateTime? timestamp;

    /// <summary>
    /// The device is required and fixed for the object's lifetime; every other value starts null,
    /// so all the Is and Has queries start false.
    /// </summary>
    public ConfigurationSettings(IPlcDevice2 plugin)
    {
        ArgumentGuard.ValidateNotNull(plugin, StringTable.Get(1156720309), false);
        device = plugin;
    }

    [SpecialName]
    public string? GetName()
    {
        return name;
    }

    public void SetUnit(string? value)
    {
        // SetUnit fills name, which GetName returns and IsReadOnly tests; what is stored is
        // whatever TrimOrNull returns for the input.
        name = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public IPlcDevice2 GetDevice()
    {
        return device;
    }

    [SpecialName]
    public bool IsReadOnly()
    {
        // Each flag is true exactly when its backing value is non-null: IsReadOnly tests name,
        // IsForced comment, IsOnline format, HasUnit unit, IsArray description, IsStatic typeName,
        // IsWritable symbol, IsVisible tooltip and IsEnabled timestamp.
        return name != null;
    }

    [SpecialName]
    public bool IsForced()
    {
        return comment != null;
    }

    [SpecialName]
    public bool IsOnline()
    {
        return format != null;
    }

    [SpecialName]
    public bool HasUnit()
    {
        return unit != null;
    }

    [SpecialName]
    public bool IsArray()
    {
        return description != null;
    }

    [SpecialName]
    public bool IsStatic()
    {
        return typeName != null;
    }

    [SpecialName]
    public bool IsWritable()
    {
        return symbol != null;
    }

    [SpecialName]
    public bool IsVisible()
    {
        return tooltip != null;
    }

    [SpecialName]
    public bool IsEnabled()
    {
        return timestamp.HasValue;
    }

    [SpecialName]
    public string? GetComment()
    {
        return comment;
    }

    public void SetGroup(string? value)
    {
        // Stores into comment, which GetComment returns and IsForced tests.
        comment = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetFormat()
    {
        return format;
    }

    public void SetComment(string? value)
    {
        // Stores into format, which GetFormat returns and IsOnline tests.
        format = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetUnit()
    {
        return unit;
    }

    public void SetAlias(string? value)
    {
        // Stores into unit, which GetUnit returns and HasUnit tests.
        unit = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetDescription()
    {
        return description;
    }

    public void SetSource(string? value)
    {
        // Stores into description, which GetDescription returns and IsArray tests.
        description = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetTypeName()
    {
        return typeName;
    }

    public void SetFormat(string? value)
    {
        // Stores into typeName, which GetTypeName returns and IsStatic tests.
        typeName = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetSymbol()
    {
        return symbol;
    }

    public void SetLabel(string? value)
    {
        // Stores into symbol, which GetSymbol returns, IsWritable tests and ToString shows.
        symbol = StringExtensions.TrimOrNull(value);
    }

    [SpecialName]
    public string? GetTooltip()
    {
        return tooltip;
    }

    public void SetTooltip(string? value)
    {
        // Stores into tooltip, which GetTooltip returns and IsVisible tests.
        tooltip = StringExtensions.TrimOrNull(value);
    }

    /// <summary>
    /// タイムスタンプの取得
    /// </summary>
    [SpecialName]
    public DateTime? GetTimestamp()
    {
        return timestamp;
    }

    /// <summary>
    /// タイムスタンプの設定
    /// </summary>
    public void SetExpiresAt(DateTime? value)
    {
        // DateTime.MinValue acts as a clear marker: SetExpiresAt(DateTime.MinValue) stores null
        // and IsEnabled turns false. Null also clears, and any other value is kept as given; the
        // comparison ignores Kind.
        if (value == DateTime.MinValue)
            timestamp = null;
        else
            timestamp = value;
    }

    public override string? ToString()
    {
        // Shows the symbol when one is set; otherwise it falls back to object's default text, the
        // type's full name.
        if (IsWritable())
            return symbol;
        return base.ToString();
    }
}
