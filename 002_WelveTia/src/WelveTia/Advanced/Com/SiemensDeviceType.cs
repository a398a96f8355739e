namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// The values run from Logo as 0 up to S71500 as 4, and S7300_400 as 2 is the factory default.
    /// Inserting a member shifts every later value for COM clients and breaks the numeric cast to
    /// the inner enum.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("72AD4F29-B239-4088-A39D-8CC6FC6856EE")]
    public enum SiemensDeviceType
    {
        /// <summary>Identifies the Siemens LOGO! family.</summary>
        Logo,

        /// <summary>Identifies the S7-200 family.</summary>
        S7200,

        /// <summary>Identifies the S7-300/400 family.</summary>
        S7300_400,

        /// <summary>Identifies the S7-1200 family.</summary>
        S71200,

        /// <summary>Identifies the S7-1500 family.</summary>
        S71500,
    }
}
