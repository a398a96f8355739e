/*
 * Exposes an inner IPlcInfo and its owning device to COM clients. Each string property reads
 * through one getter of info. Each setter casts info to ConfigurationSettings and calls one of its
 * setters, so writes work only when info is a ConfigurationSettings; otherwise the cast throws
 * InvalidCastException. The Has* flags come straight from info, and the constructor requires both
 * arguments to be non-null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ClassInterface(ClassInterfaceType.None)]
[Description("Represents the metadata of a programmable logic controller (PLC). It is returned by PlcDevice.GetInfo and cannot be created with New.")]
[Guid("EEA9B439-37EC-4716-AE14-CCB675DBE352")]
[ProgId("IPS7Adv.PlcDeviceInfo")]
[ComVisible(true)]
public class PlcDeviceInfo : IPlcDeviceInfo
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcDevice device;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcInfo info;

    public string? Copyright
    {
        get
        {
            return info.GetName();
        }
        // The cast runs on every assignment, so assigning to any property of a wrapper whose info
        // is not a ConfigurationSettings throws InvalidCastException.
        set
        {
            ((ConfigurationSettings)info).SetUnit(value);
        }
    }

    public IPlcDevice Device => device;

    /// <summary>
    /// Each flag is read from info on every access, and nothing is cached in the wrapper.
    /// </summary>
    public bool HasCopyright => info.IsReadOnly();

    public bool HasLocation => info.IsForced();

    public bool HasMemoryCardSerial => info.IsOnline();

    public bool HasModuleName => info.HasUnit();

    public bool HasModuleSerial => info.IsArray();

    public bool HasModuleType => info.IsStatic();

    public bool HasName => info.IsWritable();

    public bool HasPlantId => info.IsVisible();

    public bool HasTime => info.IsEnabled();

    public string? Location
    {
        get
        {
            return info.GetComment();
        }
        set
        {
            ((ConfigurationSettings)info).SetGroup(value);
        }
    }

    public string? MemoryCardSerial
    {
        get
        {
            return info.GetFormat();
        }
        set
        {
            ((ConfigurationSettings)info).SetComment(value);
        }
    }

    public string? ModuleName
    {
        get
        {
            return info.GetUnit();
        }
        set
        {
            ((ConfigurationSettings)info).SetAlias(value);
        }
    }

    public string? ModuleSerial
    {
        get
        {
            return info.GetDescription();
        }
        set
        {
            ((ConfigurationSettings)info).SetSource(value);
        }
    }

    public string? ModuleType
    {
        get
        {
            return info.GetTypeName();
        }
        set
        {
            ((ConfigurationSettings)info).SetFormat(value);
        }
    }

    public string? Name
    {
        get
        {
            return info.GetSymbol();
        }
        set
        {
            ((ConfigurationSettings)info).SetLabel(value);
        }
    }

    public string? PlantId
    {
        get
        {
            return info.GetTooltip();
        }
        set
        {
            ((ConfigurationSettings)info).SetTooltip(value);
        }
    }

    /// <summary>
    /// A missing timestamp reads as a value rather than failing: when info.GetTimestamp returns
    /// null, Time returns DateTime.MinValue, since a COM DateTime cannot be null.
    /// </summary>
    public DateTime Time
    {
        get
        {
            return info.GetTimestamp() ?? DateTime.MinValue;
        }
        set
        {
            ((ConfigurationSettings)info).SetExpiresAt(value);
        }
    }

    internal PlcDeviceInfo(IPlcInfo innerInfo, IPlcDevice plcDevice)
    {
        ArgumentGuard.ValidateNotNull(innerInfo, StringTable.GetString(1156720439), false);
        ArgumentGuard.ValidateNotNull(plcDevice, StringTable.GetString(1156720309), false);
        info = innerInfo;
        device = plcDevice;
    }

    /// <summary>
    /// Lets code in the same assembly reach the wrapped metadata without exposing it to COM.
    /// </summary>
    internal IPlcInfo InnerInfo()
    {
        return info;
    }

    /// <summary>
    /// The text comes from info, so COM clients see the inner metadata's own string form.
    /// </summary>
    public override string ToString()
    {
        return info.ToString();
    }
}
