using System;

/// <summary>
/// Describes a device.
/// </summary>
internal sealed class DeviceDescriptor : NativeDeviceInfo
{
    #region Fields

    private string _Identifier;
    private NativeDevice _Source;
    private string _Title;
    private string _Description;
    private string _Version;
    private string _Vendor;
    private string _Category;
    private string _DisplayName;
    private string _Owner;
    private DateTime? _Expiry;
    #endregion

    #region Behaviors

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceDescriptor"/> class.
    /// </summary>
    public DeviceDescriptor(NativeDevice source)
    {
        // The source device is required and cannot be changed after construction.
        Guard.bqp(source, ResourceStrings2.GetString(-1955382730), false);

        _Source = source;
    }
    #endregion

    #region Methods

    public string Identifier()
    {
        return _Identifier;
    }

    public void SetIdentifier(string value)
    {
        _Identifier = StringExtensions.TrimToNull(value);
    }

    /// <summary>
    /// Gets the source device.
    /// </summary>
    public NativeDevice Source()
    {
        return _Source;
    }

    /// <summary>
    /// Gets a value indicating whether the identifier has a non-default value.
    /// </summary>
    public bool HasIdentifier()
    {
        // Whitespace-only input was stored as null, so it counts as unset.
        return _Identifier != null;
    }

    /// <summary>
    /// Gets a value indicating whether the title has a non-default value.
    /// </summary>
    public bool HasTitle()
    {
        return _Title != null;
    }

    /// <summary>
    /// Gets a value indicating whether the description has a non-default value.
    /// </summary>
    public bool HasDescription()
    {
        return _Description != null;
    }

    /// <summary>
    /// Gets a value indicating whether the version has a non-default value.
    /// </summary>
    public bool HasVersion()
    {
        return _Version != null;
    }

    /// <summary>
    /// Gets a value indicating whether the vendor has a non-default value.
    /// </summary>
    public bool HasVendor()
    {
        return _Vendor != null;
    }

    /// <summary>
    /// Gets a value indicating whether the category has a non-default value.
    /// </summary>
    public bool HasCategory()
    {
        return _Category != null;
    }

    /// <summary>
    /// Gets a value indicating whether the display name has a non-default value.
    /// </summary>
    public bool HasDisplayName()
    {
        return _DisplayName != null;
    }

    /// <summary>
    /// Gets a value indicating whether the owner has a non-default value.
    /// </summary>
    public bool HasOwner()
    {
        return _Owner != null;
    }

    /// <summary>
    /// Gets a value indicating whether the expiry has a non-default value.
    /// </summary>
    public bool HasExpiry()
    {
        return _Expiry.HasValue;
    }

    public string Title()
    {
        return _Title;
    }

    public void SetTitle(string value)
    {
        _Title = StringExtensions.TrimToNull(value);
    }

    public string Description()
    {
        return _Description;
    }

    public void SetDescription(string value)
    {
        _Description = StringExtensions.TrimToNull(value);
    }

    public string Version()
    {
        return _Version;
    }

    public void SetVersion(string value)
    {
        _Version = StringExtensions.TrimToNull(value);
    }

    public string Vendor()
    {
        return _Vendor;
    }

    public void SetVendor(string value)
    {
        _Vendor = StringExtensions.TrimToNull(value);
    }

    public string Category()
    {
        return _Category;
    }

    public void SetCategory(string value)
    {
        _Category = StringExtensions.TrimToNull(value);
    }

    public string DisplayName()
    {
        return _DisplayName;
    }

    public void SetDisplayName(string value)
    {
        _DisplayName = StringExtensions.TrimToNull(value);
    }

    public string Owner()
    {
        return _Owner;
    }

    public void SetOwner(string value)
    {
        _Owner = StringExtensions.TrimToNull(value);
    }

    public DateTime? Expiry()
    {
        return _Expiry;
    }

    public void SetExpiry(DateTime? value)
    {
        // DateTime.MinValue is treated as "no expiry" and stored as null, so HasExpiry reports
        // false for it.
        _Expiry = value == DateTime.MinValue ? null : value;
    }

    public override string ToString()
    {
        // Falls back to the base text when the display name is unset or was set to blank text.
        return HasDisplayName() ? _DisplayName : base.ToString();
    }
    #endregion
}
