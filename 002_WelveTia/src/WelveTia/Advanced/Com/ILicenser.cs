namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// A dual interface is reached both through its vtable and through IDispatch. Adding, removing
    /// or reordering members changes the layout that compiled clients rely on, so new members go
    /// only at the end or into a new interface with a new GUID.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.Guid("9360C4CD-79F0-4421-811C-0FB529D0EE7C")]
    public interface ILicenser
    {
        /// <summary>
        /// Specifies the license to be used by the framework.
        /// </summary>
        string LicenseKey { get; set; }
    }
}
