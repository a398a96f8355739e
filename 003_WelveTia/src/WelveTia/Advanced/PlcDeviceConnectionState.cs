namespace WelveTia.Advanced
{
    /// <summary>
    /// Connection lifecycle; Faulted and Disconnected sit beside the normal open/close path.
    /// </summary>
    public enum PlcDeviceConnectionState
    {
        Created,

        Opening,

        Opened,

        Connecting,

        Connected,

        Disconnected,

        Faulted,

        Closing,

        Closed
    }
}
