using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("B2E83E3E-12C1-4587-A83F-D48A62BD0C35")]
    [ComVisible(true)]
    public enum WelratorDeviceType
    {
        /// <summary>
        /// Values are implicit; S7300_400 is 2, the default in IWelratorDeviceFactory.Create.
        /// </summary>
        Logo,
        S7200,
        S7300_400,
        S71200,
        S71500
    }
}
