namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Flags; Default clears all options.
    /// </summary>
    [Flags]
    public enum WelratorDeviceOptions
    {
        Default = 0,

        /// <summary>
        /// Bit 0 lowers PDU usage per request.
        /// </summary>
        UseReducedPduSizeUtilization = 0x1 << 0
    }

}
