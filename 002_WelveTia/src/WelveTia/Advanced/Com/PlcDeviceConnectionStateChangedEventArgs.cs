/*
 * Carries a connection state change to COM clients. It holds the inner BoundsEventArgs and exposes
 * its old and new values cast to PlcDeviceConnectionState, while InnerStateChange gives code in
 * the same assembly the original object.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ClassInterface(ClassInterfaceType.None)]
[Description("Provides the data of the StateChanged event of a PlcDeviceConnection. It cannot be created with New.")]
[Guid("1CA99539-A91E-4A9D-ACD9-D29F9D33EF7E")]
[ProgId("IPS7Adv.PlcDeviceConnectionStateChangedEventArgs")]
[ComVisible(true)]
public class PlcDeviceConnectionStateChangedEventArgs : ComEventArgs, IPlcDeviceConnectionStateChangedEventArgs
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoundsEventArgs stateChange;

    /// <summary>
    /// Both casts are by numeric value, so the inner state values must match the members of
    /// PlcDeviceConnectionState.
    /// </summary>
    public PlcDeviceConnectionState NewState => (PlcDeviceConnectionState)stateChange.NewValue();

    public PlcDeviceConnectionState OldState => (PlcDeviceConnectionState)stateChange.OldValue();

    internal PlcDeviceConnectionStateChangedEventArgs(BoundsEventArgs innerStateChange)
    {
        ArgumentGuard.ValidateNotNull(innerStateChange, StringTable.GetString(1156720439), false);
        stateChange = innerStateChange;
    }

    internal BoundsEventArgs InnerStateChange()
    {
        return stateChange;
    }
}
