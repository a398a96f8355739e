/*
 * Holds descriptive text for one PLC device. Each piece is stored through
 * StringExtensions.TrimToNull by a setter and exposed by a getter and by a boolean that is true
 * exactly when that piece is non-null. Each field is filled by a setter whose name differs from
 * it, as noted on the field. The last-updated time treats DateTime.MinValue as absent, and
 * ToString prefers the text set through SetAlias.
 */
#nullable disable
internal sealed class VariableDescriptor : IDeviceInfo
{
    /// <summary>
    /// Set by SetAddress; IsOnline reports whether it is non-null.
    /// </summary>
    private string deviceName;

    /// <summary>
    /// Required at construction and never replaced afterwards.
    /// </summary>
    private IPlcDevice device;

    /// <summary>
    /// Set by SetComment; IsReadOnly tracks it.
    /// </summary>
    private string firmwareVersion;

    /// <summary>
    /// Set by SetSymbol; IsEmulated tracks it.
    /// </summary>
    private string serialNumber;

    /// <summary>
    /// Set by SetUnits; HasFirmware tracks it.
    /// </summary>
    private string orderNumber;

    /// <summary>
    /// Set by SetDescription; IsProtected tracks it.
    /// </summary>
    private string manufacturer;

    /// <summary>
    /// Set by SetGroup; IsSimulated tracks it.
    /// </summary>
    private string model;

    /// <summary>
    /// Set by SetAlias; IsLicensed tracks it, and ToString returns it when present.
    /// </summary>
    private string descriptionText;

    /// <summary>
    /// Set by SetTag; IsSupported tracks it.
    /// </summary>
    private string location;

    /// <summary>
    /// Set by SetLastUpdated; IsBusy is true whenever it holds a value.
    /// </summary>
    private System.Nullable<System.DateTime> lastUpdated;

    public VariableDescriptor(IPlcDevice device)
    {
        ArgumentGuard.NotNull((object)device, StringResolver.GetString(1496446962), false);
        this.device = device;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDeviceName()
    {
        return deviceName;
    }

    public void SetAddress(string value)
    {
        deviceName = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IPlcDevice GetDevice()
    {
        return device;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsOnline()
    {
        return deviceName != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReadOnly()
    {
        return firmwareVersion != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmulated()
    {
        return serialNumber != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasFirmware()
    {
        return orderNumber != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsProtected()
    {
        return manufacturer != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSimulated()
    {
        return model != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLicensed()
    {
        return descriptionText != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSupported()
    {
        return location != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBusy()
    {
        return lastUpdated.HasValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetFirmwareVersion()
    {
        return firmwareVersion;
    }

    public void SetComment(string value)
    {
        firmwareVersion = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSerialNumber()
    {
        return serialNumber;
    }

    public void SetSymbol(string value)
    {
        serialNumber = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetOrderNumber()
    {
        return orderNumber;
    }

    public void SetUnits(string value)
    {
        orderNumber = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetManufacturer()
    {
        return manufacturer;
    }

    public void SetDescription(string value)
    {
        manufacturer = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetModel()
    {
        return model;
    }

    public void SetGroup(string value)
    {
        model = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDescriptionText()
    {
        return descriptionText;
    }

    public void SetAlias(string value)
    {
        descriptionText = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLocation()
    {
        return location;
    }

    public void SetTag(string value)
    {
        location = StringExtensions.TrimToNull(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<System.DateTime> GetLastUpdated()
    {
        return lastUpdated;
    }

    public void SetLastUpdated(System.Nullable<System.DateTime> value)
    {
        // DateTime.MinValue is stored as null, so passing it clears the time and turns IsBusy
        // false, just as passing null does.
        lastUpdated = value == System.DateTime.MinValue ? null : value;
    }

    public override string ToString()
    {
        if (IsLicensed())
        {
            return descriptionText;
        }

        // Without alias text this is Object.ToString, which gives the full type name.
        return base.ToString();
    }
}
#nullable restore
