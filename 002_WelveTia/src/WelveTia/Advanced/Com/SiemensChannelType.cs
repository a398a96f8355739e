namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// COM clients store and pass these as integers: Default is 0 and Other is 3. New values go at
    /// the end, and the order must match the inner library's enum because the conversion is
    /// numeric.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("DD08E92F-A25D-4E5D-B1C7-30A8C7B4F4F9")]
    public enum SiemensChannelType
    {
        /// <summary>The default channel type.</summary>
        Default,

        /// <summary>The devices provided for operation.</summary>
        OperationPanel,

        /// <summary>The programmer device functions.</summary>
        ProgrammerDevice,

        /// <summary>The devices not listed above.</summary>
        Other,
    }
}
